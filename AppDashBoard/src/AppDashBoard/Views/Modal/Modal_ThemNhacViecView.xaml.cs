using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Modal
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Modal_ThemNhacViecView : ContentPage
    {     
        public Modal_ThemNhacViecView()
        {
            InitializeComponent();
        } 

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedIndex = (sender as Picker).SelectedItem;
            // Sends the selected item object, not an index, as the message sender. Subscribers to
            // "ThoiGianNhacNho" must cast it to the picker's item type; nothing is sent when
            // the selection is cleared.
            if (selectedIndex == null)
                return;
            MessagingCenter.Send<object>(selectedIndex, "ThoiGianNhacNho");
        }

        private void Picker_ItemRecurringSelected(object sender, EventArgs e)
        {
            var selectedIndex = (sender as Picker).SelectedItem;
            if (selectedIndex == null)
                return;
            MessagingCenter.Send<object>(selectedIndex, "Recurring");
        }

        private async void btnCapNhat_Clicked(object sender, EventArgs e)
        {
            // Scales down, then back up, for press feedback. The bound ThemCommand runs
            // separately, so this animation does not delay it.
            await btnCapNhat.ScaleTo(0.95, 50, Easing.CubicOut);
            await btnCapNhat.ScaleTo(1, 50, Easing.CubicIn);
        }
    }
}
