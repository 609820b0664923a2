/*
 * Declares a two-value direction enum, with Up as 0 and Down as 1.
 */
namespace FimFictionConverter.UI
{
    public enum UpDownAction
    {
        Up = 0,
        Down = 1
    }
}
