namespace TorroNia
{
    /// <summary>
    /// Game server opcodes; they travel as ushort.
    /// </summary>
    public enum GSOpCode
    {
        Error = 0,
        Login = 1,
    }
}
