/*
 * Shows alerts, confirmations, action sheets, loading indicators and toasts. Most dialogs go
 * through Acr.UserDialogs, while ActionSheet uses the Xamarin.Forms main page and the toasts use a
 * platform IMessageToast from DependencyService. The loading indicator is one static dialog shared
 * by all instances, so ShowLoading and HideLoading pair up across the app.
 */
using Acr.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using AppDashBoard.Interfaces;
using Microsoft.AppCenter.Crashes;

namespace AppDashBoard.Services.UserDialog
{
    public class UserDialogServices : IUserDialogServices
    {
        public async Task<string> ActionSheet(string title, string cancelText, string destruction, string[] buttons)
        {
            // Needs Application.Current.MainPage to be set.
            return await Application.Current.MainPage.DisplayActionSheet(title, cancelText, destruction, buttons);
        }

        public async Task<bool> Confirm(string title, string message, string okText, string cancelText)
        {
            try
            {
                // UserDialogs takes the message before the title, the reverse of this method's
                // parameters.
                return await UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // A failure to show the dialog is reported and treated as confirmed, so callers
                // carry on as if OK was pressed.
                return true;
            }
        }

        public void Alert(string title, string message, string cancelText)
        {
            UserDialogs.Instance.Alert(message, title, cancelText);
        }

        public async Task AlertAsync(string title, string message, string cancelText)
        {
            await UserDialogs.Instance.AlertAsync(message, title, cancelText);
        }

        /// <summary>
        /// Holds the current loading dialog; null means no dialog is tracked.
        /// </summary>
        public static IProgressDialog LoadingDialog;

        public void HideLoading()
        {
            if (LoadingDialog == null) LoadingDialog = UserDialogs.Instance.Loading();
            LoadingDialog.Hide();
            if (LoadingDialog != null && LoadingDialog.IsShowing == true) { HideLoading(); }
            LoadingDialog = null;
        }

        public void ShowLoading(string message, MaskType mask)
        {
            // Only one dialog is tracked at a time. A call made while one is tracked keeps it and
            // ignores the new message and mask.
            if (LoadingDialog == null)
            {
                LoadingDialog = UserDialogs.Instance.Loading(message: message, maskType: mask);
            }
        }

        public void Toast(string message, int time, int viTri)
        {
            // Uses a fixed custom style and grey colour; viTri is passed through unchanged.
            DependencyService.Get<IMessageToast>().ShowToast(message, time, viTri, StyleToast.CUSTOM, "#bdbdbd");
        }

        public void ToastScroll(string message, int time, int viTri, StyleToast style, string color)
        {
            DependencyService.Get<IMessageToast>().ShowToast(message, time, viTri, style, color);
        }
    }
}
