namespace TorroNia
{
    /// <summary>
    /// The kind of a queued resource request (PLResourceRequest.type).
    /// </summary>
    public enum EResourceType
    {
        Resource = 0,
    }
}
