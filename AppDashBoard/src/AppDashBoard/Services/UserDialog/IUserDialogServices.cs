/*
 * Declares the dashboard's dialog contract: a loading indicator, toasts, confirmations, action
 * sheets and alerts, with both synchronous and awaitable alert variants.
 */
using System.Threading.Tasks;

namespace AppDashBoard.Services.UserDialog
{
    using Acr.UserDialogs;
    using AppDashBoard.Interfaces;

    public  interface IUserDialogServices
    {
      
        /// <summary>
        /// The mask defaults to MaskType.None here, while the module interfaces default it to
        /// MaskType.Black.
        /// </summary>
        void ShowLoading(string message = "Đang tải dữ liệu", MaskType mask = MaskType.None); 
        void HideLoading();
        void Toast(string message, int time, int viTri);
        void ToastScroll(string message, int time, int viTri, StyleToast style, string color = "#00C853");
        Task<bool> Confirm(string title, string message, string okText, string cancelText = "");
        Task<string> ActionSheet(string title, string cancelText, string destruction, string[] buttons);

        void Alert(string title, string message, string cancelText = "Đóng");

        Task AlertAsync(string title, string message, string cancelText = "Đóng");
    }
}
