/*
 * Kinds of GUI control: text field, label and button.
 */
namespace TorroNia
{
    public enum GUIType
    {
        TextField = 0,
        Label = 1,
        Button = 2,
    }
}
