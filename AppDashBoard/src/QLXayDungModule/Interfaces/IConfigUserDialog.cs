/*
 * Declares the dialog operations the construction module relies on. IConfigUtils repeats each of
 * them, with a params button list on ActionSheet.
 */
using Acr.UserDialogs;
using AppDashBoard.Interfaces;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace QLXayDungModule.Interfaces
{
    public interface IConfigUserDialog
    {
        void ShowLoading(string message = null, MaskType mask = MaskType.Black);

        void HideLoading();

        void Alert(string title, string message, string cancelText);

        void ToastScroll(string message, int time, int viTri, StyleToast style, string color = "#00C853");
        /// <summary>
        /// Unlike IUserDialogServices.Toast, this overload adds optional style and background
        /// strings.
        /// </summary>
        void Toast(string message, int time, int viTri, string style = "", string background = "");

        Task<string> ActionSheet(string title, string cancelText, string destruction, string[] buttons);

        Task<bool> Confirm(string title, string message, string okText, string cancelText);
    }
}
