/*
 * Code-behind for a list item view with two event handlers that, on iOS only, make the ListView
 * cell holding the sender re-measure its height; elsewhere they do nothing.
 */
using AppDashBoard.CustomCell;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.DashBoard.GiaoViecVM;
using AppDashBoard.ViewModels.DashBoard.GiaoViecVM.CustomChildrenVM;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.CustomCell.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_ListView_Item : ContentView
    {
        public VPTT_ListView_Item()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gọi lại vẽ lại view
        /// </summary>
        void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // Precondition: the sender is a Grid whose parent's parent is the ViewCell;
                // otherwise the cast yields null and the next call throws.
                ViewCell viewCell = ((sender as Grid).Parent.Parent) as ViewCell;
                // ForceUpdateSize makes the ListView recompute this row's height from the cell's
                // current content.
                viewCell.ForceUpdateSize();
            }
        }

        /// <summary>
        /// Gọi lại vẽ lại view
        /// </summary>
        void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // Same two-level parent precondition as the grid handler, with a Label as the
                // sender.
                ViewCell viewCell = ((sender as Label).Parent.Parent) as ViewCell;
                viewCell.ForceUpdateSize();
            }
        }
    }
}
