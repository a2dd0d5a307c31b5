// Stand-in for the Acr.UserDialogs package: the dialogs 002 and the Android head call
// (Alert, AlertAsync, ConfirmAsync, Loading, ShowLoading/HideLoading) behind UserDialogs.Instance.
// On a phone the head's UserDialogs.Init(activity) gives the instance a screen; here the device
// stand-in sets Instance to one that shows on its text screen. Until then the default instance
// keeps loading dialogs in memory and refuses dialogs that need an answer, as there is no screen.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        IProgressDialog Loading(string message = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string message = null, MaskType? maskType = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UnattachedUserDialogs();
    }

    /// <summary>A loading dialog that only remembers whether it shows; a screen may watch Changed.</summary>
    public class ProgressDialog : IProgressDialog
    {
        public event EventHandler Changed;
        public string Title { get; set; }
        public MaskType? MaskType { get; set; }
        public bool IsShowing { get; private set; }

        public void Show()
        {
            IsShowing = true;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Hide()
        {
            IsShowing = false;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose() => Hide();
    }

    /// <summary>The instance before a screen is attached (before the head's UserDialogs.Init).</summary>
    class UnattachedUserDialogs : IUserDialogs
    {
        ProgressDialog shared;

        static InvalidOperationException NoScreen() =>
            new InvalidOperationException("UserDialogs has no screen: set UserDialogs.Instance first (the head's UserDialogs.Init).");

        public IDisposable Alert(string message, string title = null, string okText = null) => throw NoScreen();
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) => throw NoScreen();
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) => throw NoScreen();
        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null) => throw NoScreen();

        public IProgressDialog Loading(string message = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog { Title = message, MaskType = maskType };
            if (show) dialog.Show();
            return dialog;
        }

        public void ShowLoading(string message = null, MaskType? maskType = null)
        {
            shared?.Hide();
            shared = (ProgressDialog)Loading(message, null, null, true, maskType);
        }

        public void HideLoading() => shared?.Hide();
    }
}
