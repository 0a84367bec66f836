/*
 * Supported languages; Chinese, with value 0, is the only member.
 */
namespace TorroNia
{
    public enum LanguageType
    {
        Chinese = 0,//中文
    }
}
