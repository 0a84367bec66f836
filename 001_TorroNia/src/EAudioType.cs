namespace TorroNia
{
    public enum EAudioType
    {
        Common = 0,

        SFX = 1,  //音效
        BGM = 2,   //bgm
        TK = 3,   //语音
        /// <summary>
        /// Theme is implicitly 4, just before the explicit All = 5.
        /// </summary>
        Theme,     //说话
        All =5
    }
}
