/*
 * Logging sink that writes a single line of text.
 */
namespace TorroNia
{
    public interface PrintLog
    {
        void WriteLine(string text);
    }
}
