/*
 * A reusable view that passes the sender and arguments it gets in ClosedFile, unchanged, to
 * HideModalFile subscribers.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalTapTin : ContentView
    {
        public ModalTapTin()
        {
            // Builds the child controls declared in the paired XAML file.
            InitializeComponent();

        }

        void ClosedFile(System.Object sender, System.EventArgs e) => HideModalFile.Invoke(sender, e);

        public event EventHandler HideModalFile;
    }
}
