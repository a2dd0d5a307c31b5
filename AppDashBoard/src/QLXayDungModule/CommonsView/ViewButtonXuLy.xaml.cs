/*
 * A content view that reports which of five processing actions was tapped: each handler passes its
 * LoaiXuLy value to the bound Command, then raises TappedView. Both notifications fire on every
 * tap, in that order, and either may be unset.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using QLXayDungModule.Models;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewButtonXuLy : ContentView
    {
        /// <summary>
        /// The event argument is the chosen action kind, and the sender slot holds CommandParameter
        /// rather than this view.
        /// </summary>
        public event EventHandler<LoaiXuLy> TappedView;
        /// <summary>
        /// Defaults to null, in which case a tap only raises TappedView.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(ViewButtonXuLy), null);
        /// <summary>
        /// Never passed to Command; it reaches listeners only as the sender of TappedView.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(ViewButtonXuLy), null);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
        public ViewButtonXuLy()
        {
            InitializeComponent();
        }

        

        private void LapBienBan_TappedView(object sender, EventArgs e)
        {
            // Command receives the action kind as its parameter, not CommandParameter.
            Command?.Execute(LoaiXuLy.LapBienBan);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.LapBienBan);
        }
        private void XuLyTaiCho_TappedView(object sender, EventArgs e)
        {
            Command?.Execute(LoaiXuLy.XuLyTaiCho);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.XuLyTaiCho);
        }
        private void PhanHoi_TappedView(object sender, EventArgs e)
        {
            Command?.Execute(LoaiXuLy.PhanHoi);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.PhanHoi);
        }
        private void TinRac_TappedView(object sender, EventArgs e)
        {
            Command?.Execute(LoaiXuLy.TinRac);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.TinRac);
        }
        private void ChuyenBienBan_TappedView(object sender, EventArgs e)
        {
            Command?.Execute(LoaiXuLy.ChuyenBienBan);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.ChuyenBienBan);
        }

    }
}
