/*
 * Declares toast style values and a toast contract with long and short alerts, plus two ShowToast
 * overloads: one takes a StyleToast value and the other a free style string.
 */
namespace AppDashBoard.Interfaces
{
    public enum StyleToast
    {
        DEFAULT,
        SUCCESS,
        FAIL,
        WARNING,
        INFO,
        CUSTOM
    }
    public interface IMessageToast
    {
        void LongAlert(string message, int time, int vitri);
        void ShortAlert(string message, int time, int vitri);
        void ShowToast(string message, int duration, int gravity, StyleToast style, string backgroundcolor);
        void ShowToast(string message, int duration, int gravity, string style, string backgroundcolor);

    }
}
