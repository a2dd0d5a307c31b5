/*
 * Shows a list of file paths as tappable items and hands the tapped item's parameter to a bound
 * command. Setting ListFileSource turns each path into a TapTinModel and gives that list to the
 * colec_listFile layout. The view starts hidden. Its close control raises CloseViewer for the host
 * to handle.
 */
namespace QLXayDungModule.CommonsView
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using ShareXayDung.Models;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Template_ListFile : ContentView
    {
        public static BindableProperty ListFileSourceProperty =
            BindableProperty.Create("ListFileSource", typeof(List<string>), typeof(Template_ListFile), null,
                BindingMode.OneWay, null, ListFileSourcePropertyChanged);
        private static void ListFileSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_ListFile)bindable;
            // A null value or one that is not a List<string> leaves the previous items in place.
            if (newValue != null)
            {
                if(newValue is List<string> lstFiles)
                {
                    var lstFileModel = new List<TapTinModel>();
                    foreach(var itemFile in lstFiles)
                    {
                        // The display name is the text after the last '/', so "docs/a/report.pdf"
                        // gives "report.pdf". A path with no '/' keeps its whole text, and a
                        // trailing '/' gives an empty name.
                        lstFileModel.Add(new TapTinModel() { 
                            NameFile = itemFile.Split('/').Last(),
                            UrlFile = itemFile
                        });
                    }
                    BindableLayout.SetItemsSource(control.colec_listFile, lstFileModel);
                }
            }
        }

        public List<string> ListFileSource
        {
            get
            {
                return (List<string>)GetValue(ListFileSourceProperty);
            }
            set
            {
                SetValue(ListFileSourceProperty, value);
            }
        }
        public static BindableProperty XemFileCommandProperty =
            BindableProperty.Create("XemFileCommand", typeof(System.Windows.Input.ICommand), typeof(Template_ListFile), null,
                BindingMode.TwoWay);
        public System.Windows.Input.ICommand XemFileCommand
        {
            get
            {
                return (System.Windows.Input.ICommand)GetValue(XemFileCommandProperty);
            }
            set
            {
                SetValue(XemFileCommandProperty, value);
            }
        }
        public Template_ListFile()
        {
            InitializeComponent();
            // The view starts hidden, and no member of this class sets IsVisible back to true.
            this.IsVisible = false;
        }
        private void ItemClick_Tapped(object sender, EventArgs e)
        {
            // A direct cast throws if the tap arrives with any other event args type.
            TappedEventArgs eventArg = (TappedEventArgs)e;
            object parameter = eventArg.Parameter;
            // Nothing happens when no command is bound.
            XemFileCommand?.Execute(parameter);
        }

        public event EventHandler CloseViewer;
        private void Close_Clicked(object sender, EventArgs e)
        {
            CloseViewer?.Invoke(sender, e);
        }
    }
}
