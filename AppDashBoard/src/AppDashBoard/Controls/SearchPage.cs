/*
 * A page base class that carries the settings for a search bar and up to three toolbar buttons as
 * bindable properties, so XAML or view models can bind them. No member here reads these values
 * back or draws anything. The values are only stored for whatever layout or renderer displays the
 * page. Each toolbar slot pairs an ICommand with an icon string, and both default to null. A
 * separate TappedToolbar1 event lets code react to the first toolbar button without binding a
 * command.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.Controls
{
    public class SearchPage : ContentPage
    {
        /// <summary>
        /// Defaults to true, so the search bar counts as shown unless a page sets it to false.
        /// </summary>
        public static readonly BindableProperty IsSearchProperty = BindableProperty.Create("IsSearch", typeof(bool), typeof(SearchPage), true, BindingMode.OneWay);
        public bool IsSearch
        {
            get { return (bool)GetValue(SearchPage.IsSearchProperty); }
            set { SetValue(SearchPage.IsSearchProperty, value); }
        }
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly BindableProperty IsTabProperty = BindableProperty.Create("IsTab", typeof(bool), typeof(SearchPage), false, BindingMode.OneWay);
        public bool IsTab
        {
            get { return (bool)GetValue(SearchPage.IsTabProperty); }
            set { SetValue(SearchPage.IsTabProperty, value); }
        }
        /// <summary>
        /// Handlers get this page as sender and an empty EventArgs.
        /// </summary>
        public event EventHandler TappedToolbar1;
        /// <summary>
        /// Raises TappedToolbar1 for whoever calls it. The null-conditional invoke makes the call
        /// do nothing when no handler is attached.
        /// </summary>
        public void TappedToolbar1Invoke()
        {
            TappedToolbar1?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// The default placeholder applies to every page that does not set its own text.
        /// </summary>
        public static readonly BindableProperty SearchPlaceHolderTextProperty = BindableProperty.Create("SearchPlaceHolderText", typeof(string), typeof(SearchPage), "Nhập nội dung tìm kiếm", BindingMode.OneWay);
        public string SearchPlaceHolderText
        {
            get { return (string)GetValue(SearchPage.SearchPlaceHolderTextProperty); }
            set { SetValue(SearchPage.SearchPlaceHolderTextProperty, value); }
        }
        /// <summary>
        /// Only property here registered TwoWay, so text typed into a bound search field flows back
        /// to the view model's source property. It starts as an empty string, not null.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create("SearchText", typeof(string), typeof(SearchPage), string.Empty, BindingMode.TwoWay);
        public string SearchText
        {
            get { return (string)GetValue(SearchPage.SearchTextProperty); }
            set { SetValue(SearchPage.SearchTextProperty, value); }
        }
        /// <summary>
        /// Null by default, so nothing runs on search until a command is bound.
        /// </summary>
        public static readonly BindableProperty SearchCommandProperty = BindableProperty.Create("SearchCommand", typeof(ICommand), typeof(SearchPage), null, BindingMode.OneWay);
        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchPage.SearchCommandProperty); }
            set { SetValue(SearchPage.SearchCommandProperty, value); }
        }
        /// <summary>
        /// Commands for toolbar slots 1 to 3 sit beside their matching IconToolbarN properties. A
        /// slot whose command and icon stay null has nothing set for it.
        /// </summary>
        public static readonly BindableProperty Toolbar1Property = BindableProperty.Create("Toolbar1", typeof(ICommand), typeof(SearchPage), null, BindingMode.OneWay);
        public ICommand Toolbar1
        {
            get { return (ICommand)GetValue(SearchPage.Toolbar1Property); }
            set { SetValue(SearchPage.Toolbar1Property, value); }
        }
        public static readonly BindableProperty IconToolbar1Property = BindableProperty.Create("IconToolbar1", typeof(string), typeof(SearchPage), null, BindingMode.OneWay);
        public string IconToolbar1
        {
            get { return (string)GetValue(SearchPage.IconToolbar1Property); }
            set { SetValue(SearchPage.IconToolbar1Property, value); }
        }

        public static readonly BindableProperty Toolbar2Property = BindableProperty.Create("Toolbar2", typeof(ICommand), typeof(SearchPage), null, BindingMode.OneWay);
        public ICommand Toolbar2
        {
            get { return (ICommand)GetValue(SearchPage.Toolbar2Property); }
            set { SetValue(SearchPage.Toolbar2Property, value); }
        }
        public static readonly BindableProperty IconToolbar2Property = BindableProperty.Create("IconToolbar2", typeof(string), typeof(SearchPage), null, BindingMode.OneWay);
        public string IconToolbar2
        {
            get { return (string)GetValue(SearchPage.IconToolbar2Property); }
            set { SetValue(SearchPage.IconToolbar2Property, value); }
        }

        public static readonly BindableProperty Toolbar3Property = BindableProperty.Create("Toolbar3", typeof(ICommand), typeof(SearchPage), null, BindingMode.OneWay);
        public ICommand Toolbar3
        {
            get { return (ICommand)GetValue(SearchPage.Toolbar3Property); }
            set { SetValue(SearchPage.Toolbar3Property, value); }
        }
        public static readonly BindableProperty IconToolbar3Property = BindableProperty.Create("IconToolbar3", typeof(string), typeof(SearchPage), null, BindingMode.OneWay);
        public string IconToolbar3
        {
            get { return (string)GetValue(SearchPage.IconToolbar3Property); }
            set { SetValue(SearchPage.IconToolbar3Property, value); }
        }
        /// <summary>
        /// Icon for the search button, null unless set.
        /// </summary>
        public static readonly BindableProperty IconSearchProperty = BindableProperty.Create("IconSearch", typeof(string), typeof(SearchPage), null, BindingMode.OneWay);
        public string IconSearch
        {
            get { return (string)GetValue(SearchPage.IconSearchProperty); }
            set { SetValue(SearchPage.IconSearchProperty, value); }
        }
    }
}
