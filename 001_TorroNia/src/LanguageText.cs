/*
 * Fills the Text component on the same GameObject with the string that Language.Lang returns for
 * LanguageID, once in Awake. Changing ID later does not refresh by itself; call RefreshText.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class LanguageText : BaseMono
    {
        [SerializeField]
        protected int LanguageID = 0;

        public int ID { get => LanguageID; set => LanguageID = value; }

        protected void Awake()
        {
            RefreshText();
        }

        public void RefreshText()
        {
            string str = Language.Lang(LanguageID);

            if (gameObject.GetComponent<Text>() == null)
            {
                Debug.Log("缺少UILabel组件");
                return;
            }
            Text text = gameObject.GetComponent<Text>();
            text.text = str;
        }
    }
}
