namespace TorroNia
{
    /// <summary>
    /// Plain data base class held by BaseDataMB.
    /// </summary>
    [System.Serializable]
    public class BaseDataPOD
    {
    }
}
