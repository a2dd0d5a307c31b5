// Stand-in for the phone's dialogs: Android's AlertDialog behind Page.DisplayAlert /
// DisplayActionSheet / DisplayPromptAsync (which Xamarin.Forms sends as MessagingCenter messages
// for the platform to show), Acr.UserDialogs' alerts, confirms and loading spinners, and toasts.
// Each shows on the device's text screen; those that want an answer wait for a tap.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    /// <summary>An open dialog: what it shows, its buttons, and what a tap on each answers.</summary>
    public sealed class Dialog
    {
        public string Kind { get; init; }
        public string Title { get; init; }
        public string Message { get; init; }
        public string Placeholder { get; init; }
        public string Text { get; set; }
        public List<(string Text, Action Answer)> Buttons { get; } = new();
        /// <summary>What back (or a tap outside) answers.</summary>
        public Action Dismiss { get; set; }
    }

    sealed class ScreenDialogs : IUserDialogs
    {
        readonly Phone phone;
        readonly List<ProgressDialog> loadings = new();
        ProgressDialog shared;

        public ScreenDialogs(Phone phone)
        {
            this.phone = phone;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, a) => PageAlert(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, a) => PageActionSheet(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (_, a) => PagePrompt(a));
        }

        void PageAlert(AlertArguments a)
        {
            var dialog = new Dialog { Kind = "alert", Title = a.Title, Message = a.Message };
            if (a.Accept != null) dialog.Buttons.Add((a.Accept, () => a.SetResult(true)));
            if (a.Cancel != null) dialog.Buttons.Add((a.Cancel, () => a.SetResult(false)));
            dialog.Dismiss = () => a.SetResult(false);
            phone.Open(dialog);
        }

        void PageActionSheet(ActionSheetArguments a)
        {
            var dialog = new Dialog { Kind = "action sheet", Title = a.Title };
            if (a.Destruction != null) dialog.Buttons.Add((a.Destruction, () => a.SetResult(a.Destruction)));
            foreach (var button in a.Buttons ?? Enumerable.Empty<string>())
                if (button != null) dialog.Buttons.Add((button, () => a.SetResult(button)));
            if (a.Cancel != null) dialog.Buttons.Add((a.Cancel, () => a.SetResult(a.Cancel)));
            dialog.Dismiss = () => a.SetResult(a.Cancel);
            phone.Open(dialog);
        }

        void PagePrompt(PromptArguments a)
        {
            var dialog = new Dialog { Kind = "prompt", Title = a.Title, Message = a.Message, Placeholder = a.Placeholder, Text = a.InitialValue };
            dialog.Buttons.Add((a.Accept ?? "OK", () => a.SetResult(dialog.Text ?? "")));
            dialog.Buttons.Add((a.Cancel ?? "Cancel", () => a.SetResult(null)));
            dialog.Dismiss = () => a.SetResult(null);
            phone.Open(dialog);
        }

        Task<bool> Ask(string kind, string message, string title, string okText, string cancelText)
        {
            var answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var dialog = new Dialog { Kind = kind, Title = title, Message = message };
            dialog.Buttons.Add((okText ?? "Ok", () => answer.TrySetResult(true)));
            if (cancelText != null) dialog.Buttons.Add((cancelText, () => answer.TrySetResult(false)));
            dialog.Dismiss = () => answer.TrySetResult(false);
            phone.Open(dialog);
            return answer.Task;
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            var dialog = new Dialog { Kind = "alert", Title = title, Message = message };
            dialog.Buttons.Add((okText ?? "Ok", () => { }));
            dialog.Dismiss = () => { };
            phone.Open(dialog);
            return new Closer(() => phone.Close(dialog));
        }

        /// <summary>
        /// The cancelToken is ignored here, as in both ConfirmAsync overloads below, unlike
        /// Acr.UserDialogs, where cancelling the token dismisses the dialog and cancels the task;
        /// here the task ends only on a button tap or on Dismiss.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) =>
            Ask("alert", message, title, okText, null);

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
            Ask("confirm", message, title, okText ?? "Ok", cancelText ?? "Cancel");

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null) =>
            Ask("confirm", config.Message, config.Title, config.OkText, config.CancelText);

        /// <summary>
        /// onCancel and cancelText are ignored, so the spinner gets no cancel button, unlike
        /// Acr.UserDialogs, which adds one that calls onCancel when onCancel is given.
        /// </summary>
        public IProgressDialog Loading(string message = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog { Title = message, MaskType = maskType };
            lock (loadings) loadings.Add(dialog);
            if (show) dialog.Show();
            return dialog;
        }

        public void ShowLoading(string message = null, MaskType? maskType = null)
        {
            shared?.Hide();
            shared = (ProgressDialog)Loading(message, null, null, true, maskType);
        }

        public void HideLoading() => shared?.Hide();

        /// <summary>The loading spinners showing now.</summary>
        public List<string> Showing()
        {
            lock (loadings)
            {
                loadings.RemoveAll(d => !d.IsShowing);
                return loadings.Select(d => d.Title ?? "").ToList();
            }
        }

        sealed class Closer : IDisposable
        {
            readonly Action close;
            public Closer(Action close) => this.close = close;
            public void Dispose() => close();
        }
    }
}
