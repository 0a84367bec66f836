using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Texts by id in the current language, read from the Resources text asset
    /// "Language_" + language, one "id=text" a line.
    /// </summary>
    public static class Language
    {
        public static LanguageType languageType = LanguageType.Chinese;

        private static string[] mLines;
        private static LanguageType mLoaded;

        public static string Lang(int id)
        {
            if (mLines == null || mLoaded != languageType)
            {
                TextAsset asset = Resources.Load<TextAsset>("Language_" + languageType);
                if (asset == null)
                {
                    Debug.LogError("Language table missing: " + languageType);
                    return string.Empty;
                }
                mLines = asset.text.Replace("\r", "").Split('\n');
                mLoaded = languageType;
            }
            return StringTool.LineByKeyPair(id + "=", mLines, '=');
        }
    }
}
