/*
 * A Xamarin.Forms view whose close handler passes its sender and event arguments on to subscribers
 * of HideModalFile.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalTapTin_GiaoViec : ContentView
    {
        public event EventHandler HideModalFile;
        public ModalTapTin_GiaoViec()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Subscribers get the triggering control as sender, not this view.
        /// </summary>
        void ClosedFile(object sender, EventArgs e)
        {
            HideModalFile(sender, e);
        }

    }
}
