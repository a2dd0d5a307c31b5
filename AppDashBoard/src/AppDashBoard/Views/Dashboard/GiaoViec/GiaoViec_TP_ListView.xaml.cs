/*
 * Code-behind for a list page whose event handlers, on iOS only, climb from a sender view to its
 * enclosing ViewCell and make that cell recompute its size.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TP_ListView : ContentPage
    {
        public GiaoViec_TP_ListView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The five-step Parent hop assumes the Grid sits exactly five levels below the ViewCell in
        /// the XAML template.
        /// </summary>
        private void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }

        /// <summary>
        /// Same climb for a Label, but a null-conditional call skips ancestors that are not a
        /// ViewCell.
        /// </summary>
        private void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Label).Parent.Parent.Parent.Parent.Parent as ViewCell)?.ForceUpdateSize();
            }
        }
    }
}
