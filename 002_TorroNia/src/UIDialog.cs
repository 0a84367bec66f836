/*
 * Unity component holding references to a dialog's image, default button and text, and selection
 * buttons.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UIDialog : MonoBehaviour
{
    public Image mHead;
    public Button mDefulatClick;
    public Text mDefulatTx;
    public Button[] mSelectTx;
   
    void Start()
    {
       

    }

    void Update()
    {
        
    }
}
