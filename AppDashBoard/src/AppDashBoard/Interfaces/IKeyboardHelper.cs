/*
 * Declares one parameterless call that hides the on-screen keyboard.
 */
namespace AppDashBoard.Interfaces
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
