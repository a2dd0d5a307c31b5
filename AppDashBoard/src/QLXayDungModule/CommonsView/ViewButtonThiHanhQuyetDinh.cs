using System;
using QLXayDungModule.Models;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView
{
    /// <summary>
    /// Action panel of the decision-enforcement list: one button that raises TappedView with
    /// LoaiXuLy.ThiHanhQuyetDinh, the way ViewButtonXuLy does for the handling actions.
    /// </summary>
    public class ViewButtonThiHanhQuyetDinh : ContentView
    {
        public event EventHandler<LoaiXuLy> TappedView;

        public ViewButtonThiHanhQuyetDinh()
        {
            var button = new Button { Text = "Thi hành quyết định", TextColor = Color.White, BackgroundColor = (Color)Application.Current.Resources["ColorGreen"] };
            button.Clicked += (s, e) => TappedView?.Invoke(this, LoaiXuLy.ThiHanhQuyetDinh);
            Content = button;
        }
    }
}
