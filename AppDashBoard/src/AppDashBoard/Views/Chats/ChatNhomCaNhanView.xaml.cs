/*
 * Code-behind for a chat page that returns a built cell for each of its eight message template
 * kinds, scrolls the list to a message when the view model runs GoBottom, and shows or hides a
 * jump-to-bottom button and counter based on which rows appear. Two slide-up panels, the file
 * panel and the viewer frame, are opened and closed by animated toggles that read the current
 * visibility to pick a direction. The view model is picked up in OnAppearing, so GoBottom is wired
 * only after the page appears with a ChatNhomCaNhanViewModel binding context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Chats;
using AppDashBoard.ViewModels.Chats;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : KeyboardResizingAwareContentPage
    {
        private ChatNhomCaNhanViewModel viewmodel;
        /// <summary>
        /// Index in the current list of the row that appeared most recently, recomputed on each
        /// ItemAppearing.
        /// </summary>
        private int _lastItemAppearedIdx;
        private const int _animationTime = 30;


        private sealed partial class OutgoingTextTemplate { internal ChatNhomCaNhanView root; }
        private sealed partial class IncomingImageTemplate { internal ChatNhomCaNhanView root; }
        private sealed partial class IncomingVideoTemplate { internal ChatNhomCaNhanView root; }
        private sealed partial class OutgoingVideoTemplate
        {
            internal ChatNhomCaNhanView root;
            /// <summary>The elements whose name scopes and resources the row builder looks in, nearest first.</summary>
            internal object[] parentValues;
        }

        // The message cells built in code, one per template key that InitializeComponent registers.
        private object LoadChatIncomingTemplate() => LoadDataTemplate().CreateContent();
        private object LoadChatOutgoingTemplate() => new OutgoingTextTemplate { root = this }.LoadDataTemplate();
        private object LoadChatIncomingImageTemplate() => new IncomingImageTemplate { root = this }.LoadDataTemplate();
        private object LoadChatOutgoingImageTemplate() => CreateOwnImageMessageTemplate().CreateContent();
        private object LoadChatIncomingVideoTemplate() => new IncomingVideoTemplate { root = this }.LoadDataTemplate();
        /// <summary>
        /// Only the outgoing video row gets parentValues, with the page as its single lookup scope.
        /// </summary>
        private object LoadChatOutgoingVideoTemplate() => new OutgoingVideoTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate();
        private object LoadChatIncomingFileTemplate() => LoadFileMessageTemplate();
        private object LoadChatOutgoingFileTemplate() => BuildFileRightCell();

        /// <summary>
        /// A null item is ignored. Either branch queues a non-animated ScrollTo on the main thread,
        /// so the command can be run from any thread, and the received-message flag does not change
        /// the result.
        /// </summary>
        private void ScrollBottomLV(ListMessageDetail item)
        {
            if (item == null)
            {
                return;
            }
            if (item.FlagReceiMessage)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    LvViewChat.ScrollTo(item, ScrollToPosition.End, false);
                });
            }
            else
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    LvViewChat.ScrollTo(item, ScrollToPosition.End, false);
                });
            }

        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewmodel = this.BindingContext as ChatNhomCaNhanViewModel;
            if (viewmodel != null)
            {
                // Rebuilt on every appearance, and the command keeps a reference to this page so
                // the view model scrolls this list through it.
                viewmodel.GoBottom = new Command<ListMessageDetail>(item => ScrollBottomLV(item));
            }
        }

        private void LvViewChat_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = (ListMessageDetail)e.Item;
            if (LvViewChat?.ItemsSource != null)
            {
                // Copies the source into a list each time a row appears, so the index below
                // matches the messages currently bound.
                var ls = (LvViewChat.ItemsSource as IEnumerable<ListMessageDetail>)?.ToList();
                _lastItemAppearedIdx = ls.IndexOf(item);
                // With 50 messages, an index below 37 shows the button, an index of 47 or more
                // hides the button and counter and resets the counter to "0", and indices 37 to 46
                // leave both unchanged.
                if (_lastItemAppearedIdx < ls.Count - 13)
                {
                    scrolBottom.IsVisible = true;
                }
                else
                {
                    if (_lastItemAppearedIdx >= ls.Count - 3)
                    {
                        scrolBottom.IsVisible = false;
                        txtNumber.IsVisible = false;
                        txtNumber.Text = "0";
                    }
                }
            }
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            OnAnimationView_TapTin();
        }

        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        private void eventShowListUser(object sender, EventArgs e)
        {
            OnAnimationViewFilterState();
        }

        private void closedModal(object sender, EventArgs e)
        {
            stackContainFilter.IsVisible = false;
            frameViewer.IsVisible = false;
        }

        private void GoScrollBottom(object sender, EventArgs e)
        {
            var ls = (LvViewChat.ItemsSource as IEnumerable<ListMessageDetail>)?.ToList();
            // Jumps to the last message without animation, then clears the button and counter the
            // same way ItemAppearing does near the bottom.
            LvViewChat.ScrollTo(ls[ls.Count - 1], ScrollToPosition.End, false);
            scrolBottom.IsVisible = false;
            txtNumber.IsVisible = false;
            txtNumber.Text = "0";
        }

        private void LvViewChat_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            mdl_taptin.IsVisible = false;
            // Closes the file panel and asks the platform service to dismiss the keyboard;
            // Hide_KeyBoard does the same for its own event.
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        private void Hide_KeyBoard(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        private void closedModalViewer(object sender, EventArgs e)
        {
            OnAnimationViewFilterState();
        }

        private async void OnAnimationViewFilterState(uint timeHidden = 250)
        {
            // The container height sets the hidden offset. For example, with a 600-high container
            // the frame starts 500 down and slides to 0 over timeHidden ms, 250 by default.
            var heightStack = stackContainFilter.Height;
            if (!frameViewer.IsVisible)
            {
                frameViewer.IsVisible = true;
                // A zero-length move places the frame at its hidden offset before the container is
                // shown, so it slides in from there.
                await frameViewer.TranslateTo(0, heightStack - 100, 0);
                stackContainFilter.IsVisible = true;
                await frameViewer.TranslateTo(0, 0, (uint)timeHidden, Easing.SinIn);
            }
            else
            {
                // Closing slides the frame down first and hides the container and frame only after
                // the animation finishes.
                await frameViewer.TranslateTo(0, heightStack - 100, (uint)timeHidden, Easing.SinOut);
                stackContainFilter.IsVisible = false;
                frameViewer.IsVisible = false;
            }
        }

        private async void OnAnimationView_TapTin(uint timeHidden = 250)
        {
            // Same toggle as above but for the file panel, still measured against the filter
            // container's height with an offset of 300; for example, a height of 600 starts the
            // panel 300 down.
            var heightStack = stackContainFilter.Height;
            if (!mdl_taptin.IsVisible)
            {
                mdl_taptin.IsVisible = true;
                await mdl_taptin.TranslateTo(0, heightStack - 300, 0);
                await mdl_taptin.TranslateTo(0, 0, (uint)timeHidden, Easing.SinIn);
            }
            else
            {
                await mdl_taptin.TranslateTo(0, heightStack - 300, (uint)timeHidden, Easing.SinOut);
                mdl_taptin.IsVisible = false;
            }
        }

    }
}
