/*
 * Declares one void call taking a bool that says whether to hide.
 */
namespace AppDashBoard.Interfaces
{
    public interface IHideKeyboard
    {
        void OnHide(bool hide);
    }
}
