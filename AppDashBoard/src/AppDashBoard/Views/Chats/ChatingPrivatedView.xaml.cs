/*
 * Sets up a chat page: it fills the message template selector with one row template per sender
 * side and kind of content, and it shows a jump-to-bottom button while the reader is far from the
 * newest messages. The view model's GoBottom command is wired up when the page appears. Tapping
 * the list or a hide control closes the attachment panel and the keyboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppDashBoard.CustomCell;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Chats;
using AppDashBoard.ViewModels.Chats;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats {
    public partial class ChatingPrivatedView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage {
        private ChatingPrivatedViewModel viewmodel;
        private int _lastItemAppearedIdx;

        private sealed partial class OutgoingTextTemplate
        {
            /// <summary>The elements whose name scopes and resources the row builder looks in, nearest first.</summary>
            internal object[] parentValues;
        }

        /// <summary>Puts the message cells built in code into the page's template selector.</summary>
        private void LoadTemplates()
        {
            // The cast throws if the page's resources do not hold MessageTemplateSelector as a
            // ChatTemplateSelector.
            var selector = (ChatTemplateSelector)Resources["MessageTemplateSelector"];
            selector.incomingDataTemplate = new DataTemplate(() => LoadDataTemplate());
            // The outgoing text row gets this page as its only parent, so its name and resource
            // lookups search the page.
            selector.outgoingDataTemplate = new DataTemplate(() => new OutgoingTextTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            selector.incomingDataTemplate_img = CreateReceivedImageTemplate();
            selector.outgoingDataTemplate_img = new DataTemplate(() => LoadOwnImageMessageCell());
            selector.incomingDataTemplate_video = LoadIncomingVideoTemplate();
            selector.outgoingDataTemplate_video = CreateSentVideoTemplate();
            selector.incomingDataTemplate_file = CreateReceivedFileTemplate();
            selector.outgoingDataTemplate_file = CreateSentFileTemplate();
        }

        private void ScrollBottomLV(ListMessageDetail item)
        {
            if (item == null)
            {
                return;
            }
            // The scroll is queued on the main thread, so the command can be run from any thread,
            // and it jumps without animation.
            Device.BeginInvokeOnMainThread(() => LvViewChat.ScrollTo(item, ScrollToPosition.End, false));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewmodel = this.BindingContext as ChatingPrivatedViewModel;
            if (viewmodel != null)
            {
                // This runs on every appearance and replaces any earlier command; if the binding
                // context is not this view model, GoBottom is left unset.
                viewmodel.GoBottom = new Command<ListMessageDetail>(item => ScrollBottomLV(item));
            }
        }

        private void LvViewChat_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = (ListMessageDetail)e.Item;
            var ls = (LvViewChat?.ItemsSource as IEnumerable<ListMessageDetail>)?.ToList();
            if (ls != null)
            {
                // With 50 messages, index 36 or lower shows the button, and 47 or higher hides it
                // and resets the counter. Indexes 37–46 leave both as they are, so the button does
                // not flicker near the threshold.
                _lastItemAppearedIdx = ls.IndexOf(item);
                if (_lastItemAppearedIdx < ls.Count - 13)
                {
                    showScroll.IsVisible = true;
                }
                else if (_lastItemAppearedIdx >= ls.Count - 3)
                {
                    showScroll.IsVisible = false;
                    txtNumber.IsVisible = false;
                    txtNumber.Text = "0";
                }
            }
        }

        private void GoScrollBottom(object sender, EventArgs e)
        {
            var ls = (LvViewChat.ItemsSource as IEnumerable<ListMessageDetail>)?.ToList();
            if (ls?.Count > 0)
            {
                LvViewChat.ScrollTo(ls[ls.Count - 1], ScrollToPosition.End, false);
            }
            // The button and counter are reset even when the list is empty.
            showScroll.IsVisible = false;
            txtNumber.IsVisible = false;
            txtNumber.Text = "0";
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }

        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        private void LvViewChat_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Hide_KeyBoard(sender, e);
        }

        private void Hide_KeyBoard(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
            // If no IHideKeyboard implementation is registered, the keyboard is left open but the
            // panel still closes.
            DependencyService.Get<IHideKeyboard>()?.OnHide(true);
        }
    }
}
