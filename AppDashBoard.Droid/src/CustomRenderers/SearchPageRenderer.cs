/*
 * Places a search field and up to three image buttons in the activity's shared toolbar while a
 * SearchPage is shown. Typed queries go to the page's SearchText and SearchCommand, and button
 * taps go to its Toolbar1–Toolbar3 commands. The toolbar is rebuilt when the page is attached to
 * the window, and again after a navigation pop or a tab change lands on a SearchPage. _searchPage
 * then points at that page. Detaching removes the menu items and unhooks the handlers. Errors in
 * these steps are caught, so a failed step leaves the toolbar partly built instead of crashing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using AndroidX.AppCompat.Widget;
using AppDashBoard.Controls;
using AppDashBoard.Droid.CustomRenderers;
using AppDashBoard.Interfaces;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using Object = Java.Lang.Object;

[assembly: ExportRenderer(typeof(SearchPage), typeof(SearchPageRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class SearchPageRenderer : PageRenderer
    {
        /// <summary>
        /// Holds the SearchView from the most recent successful AddSearchToToolBar. It stays null
        /// if the menu had no search action view.
        /// </summary>
        private SearchView _searchView;
        /// <summary>
        /// The page whose icons, commands and search text the toolbar serves. A pop or tab change
        /// can point it at a page other than this renderer's Element.
        /// </summary>
        private SearchPage _searchPage;
        private global::Android.Widget.ImageButton _imageButton1;
        private global::Android.Widget.ImageButton _imageButton2;
        private global::Android.Widget.ImageButton _imageButton3;

        private AndroidX.AppCompat.Widget.Toolbar GetToolbar()
        {
            // Looks up the toolbar in whichever activity is current. It returns null when that
            // layout has no toolbar view with this id.
            return CrossCurrentActivity.Current.Activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        }

        /// <summary>
        /// Removes the search item and the three button items that AddSearchToToolBar inflates.
        /// </summary>
        private void RemoveSearchMenuItems(AndroidX.AppCompat.Widget.Toolbar tb)
        {
            tb.Menu?.RemoveItem(Resource.Id.search);
            tb.Menu?.RemoveItem(Resource.Id.toolbar1);
            tb.Menu?.RemoveItem(Resource.Id.toolbar2);
            tb.Menu?.RemoveItem(Resource.Id.toolbar3);
        }

        public SearchPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            base.OnElementChanged(e);

            try
            {
                // Only the first attachment of an element, with no old one, records _searchPage.
                // Element swaps after that leave it unchanged.
                if (e?.NewElement == null || e.OldElement != null)
                    return;

                _searchPage = Element as SearchPage;
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Replaces a button's icon when the matching icon property changes. Buttons that were
            // never built are skipped by the null checks.
            switch (e.PropertyName)
            {
                case nameof(SearchPage.IconToolbar1):
                    _imageButton1?.SetImageDrawable(GetDrawable(_searchPage.IconToolbar1));
                    break;

                case nameof(SearchPage.IconToolbar2):
                    _imageButton2?.SetImageDrawable(GetDrawable(_searchPage.IconToolbar2));
                    break;

                case nameof(SearchPage.IconToolbar3):
                    _imageButton3?.SetImageDrawable(GetDrawable(_searchPage.IconToolbar3));
                    break;
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Looks for a MasterDetailPage main page whose Detail is a NavigationPage. The else
            // branches belong to the TabbedPage test, and all of them sit inside the
            // NavigationPage test.
            var mainpage = Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;
            var currentDetail = Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;

            if (currentDetail?.Detail is NavigationPage navi)
                if (navi.CurrentPage is TabbedPage tabbedPage)
                {
                    // A search page inside tabs only subscribes here. The toolbar is built later,
                    // when a tab change or a pop lands on a SearchPage.
                    if (Element is SearchPage searchPage && searchPage.IsSearch)
                    {
                        navi.Popped -= NavigationPage_Popped;
                        navi.Popped += NavigationPage_Popped;
                        // Like Popped, this handler is removed first, so repeated attaches leave one.
                        tabbedPage.CurrentPageChanged -= TabbedPage_CurrentPageChanged;
                        tabbedPage.CurrentPageChanged += TabbedPage_CurrentPageChanged;
                    }
                }
                else if (navi.CurrentPage is SearchPage searchPage && searchPage.IsTab)
                {
                    navi.Popped -= NavigationPage_Popped;
                    navi.Popped += NavigationPage_Popped;
                    AddSearchToToolBar();
                }
                else if(navi.CurrentPage is SearchPage)
                {
                    AddSearchToToolBar();
                }
        }

        /// <summary>
        /// Runs when the selected tab changes. The tab's own title comes from AddSearchToToolBar,
        /// then the tabbed page's title is set after it and so replaces it.
        /// </summary>
        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            try
            {
                var tabbedPage = (TabbedPage)sender;
                var currentPage = tabbedPage?.CurrentPage as SearchPage;
                if (currentPage != null)
                {
                    _searchPage = currentPage;
                    AddSearchToToolBar();
                }

                if (GetToolbar() != null)
                {
                    GetToolbar().Title = tabbedPage?.Title;
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// After a pop, the toolbar is rebuilt if the revealed page is a SearchPage, or a tabbed
        /// page whose selected tab is a SearchPage.
        /// </summary>
        private void NavigationPage_Popped(object sender, NavigationEventArgs e)
        {
            try
            {
                var navi = sender as NavigationPage;
                if (navi != null)
                {
                    if (navi?.CurrentPage is SearchPage searchPage)
                    {
                        _searchPage = searchPage;
                        AddSearchToToolBar();
                    }
                    else if (navi.CurrentPage is TabbedPage tabbedPage)
                    {
                        var currentPage = tabbedPage.CurrentPage as SearchPage;
                        if (currentPage != null)
                        {
                            _searchPage = currentPage;
                            AddSearchToToolBar();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        protected override void OnDetachedFromWindow()
        {
            try
            {
                var tb = GetToolbar();
                if (tb != null && _searchView != null)
                {
                    // The buttons and menu are only cleared when a search view was created
                    // by a successful setup.
                    RemoveSearchMenuItems(tb);
                    _searchView.QueryTextChange -= searchView_QueryTextChange;
                    _searchView.QueryTextSubmit -= searchView_QueryTextSubmit;
                    if(_searchPage.Toolbar1 != null)
                    _imageButton1.Click -= _imageButton1_Click;
                    if(_searchPage.Toolbar2 != null)
                    _imageButton2.Click -= _imageButton2_Click;
                    if(_searchPage.Toolbar3 != null)
                    _imageButton3.Click -= _imageButton3_Click;
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
            }

            // Called outside the try, so base detach runs even when the cleanup throws.
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Rebuilds the toolbar for _searchPage. It inflates menu_main, sets up the SearchView,
        /// then shows and wires each button whose icon is set. The title comes from this renderer's
        /// Element, while the icons and commands come from _searchPage.
        /// </summary>
        private void AddSearchToToolBar()
        {
            try
            {
                var tb = GetToolbar();
                if (tb == null || Element == null)
                    return;
			
                tb.Title = Element.Title;
                // Items from an earlier setup are removed first, so inflating again does not
                // leave duplicate items in the toolbar.
                RemoveSearchMenuItems(tb);
                tb.InflateMenu(Resource.Menu.menu_main);
                tb.Menu?.FindItem(Resource.Id.search)?.SetIcon(GetDrawable(_searchPage.IconSearch));

                _searchView = tb.Menu?.FindItem(Resource.Id.search)?.ActionView?.JavaCast<SearchView>();

                // Without a search action view the method stops, and none of the buttons are set
                // up either.
                if (_searchView == null)
                    return;
                // Expands the search view right away, so the text field is open and not collapsed
                // to an icon.
                _searchView.OnActionViewExpanded();
                _searchView.QueryTextChange += searchView_QueryTextChange;
                _searchView.QueryTextSubmit += searchView_QueryTextSubmit;
                _searchView.SubmitButtonEnabled = true;
                _searchView.QueryHint = (Element as SearchPage)?.SearchPlaceHolderText;
                _searchView.ImeOptions = (int) Android.Views.InputMethods.ImeAction.Search;
                // Removes the width cap so the search field can take all free toolbar width.
                _searchView.MaxWidth = Int32.MaxValue;
                _searchView.SubmitButtonEnabled = false;
                _searchView.Iconified = false;
                _searchView.SetBackground(AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.outlineedit));
                // search_src_text and search_mag_icon are the inner text field and hint icon of
                // the AppCompat SearchView. They are restyled here directly.
                var searchTextView = (global::Android.Widget.EditText) _searchView.FindViewById(Resource.Id.search_src_text);
                searchTextView.SetTextColor(global::Android.Graphics.Color.Black);
                searchTextView.SetHintTextColor(global::Android.Graphics.Color.Gray);
                var _searchHintIcon = (global::Android.Widget.ImageView) _searchView.FindViewById(Resource.Id.search_mag_icon);
                _searchHintIcon.SetImageResource(Resource.Drawable.searchMaterial);

                // Each inflation creates new menu views, so the Click handlers are attached to
                // fresh buttons and not stacked on old ones.
                if (_searchPage.IconToolbar1 != null)
                {
                    tb.Menu.FindItem(Resource.Id.toolbar1).SetVisible(true);
                    _imageButton1 = tb.Menu?.FindItem(Resource.Id.toolbar1)?.ActionView?.JavaCast<global::Android.Widget.ImageButton>();
                    _imageButton1.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                    _imageButton1.SetImageDrawable(GetDrawable(_searchPage.IconToolbar1));
                    // Padding of 5 on the left and 10 on the right, with none above or below.
                    _imageButton1.SetPadding(5, 0, 10, 0);
                    _imageButton1.Click += _imageButton1_Click;
                }
                if(_searchPage.IconToolbar2 != null)
                {
                    tb.Menu.FindItem(Resource.Id.toolbar2).SetVisible(true);
                    _imageButton2 = tb.Menu?.FindItem(Resource.Id.toolbar2)?.ActionView?.JavaCast<global::Android.Widget.ImageButton>();
                    _imageButton2.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                    _imageButton2.SetImageDrawable(GetDrawable(_searchPage.IconToolbar2));
                    _imageButton2.SetPadding(5, 0, 10, 0);
                    _imageButton2.Click += _imageButton2_Click;
                }
                if(_searchPage.IconToolbar3 != null)
                {
                    tb.Menu.FindItem(Resource.Id.toolbar3).SetVisible(true);
                    _imageButton3 = tb.Menu?.FindItem(Resource.Id.toolbar3)?.ActionView?.JavaCast<global::Android.Widget.ImageButton>();
                    _imageButton3.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                    _imageButton3.SetImageDrawable(GetDrawable(_searchPage.IconToolbar3));
                    _imageButton3.SetPadding(5, 0, 10, 0);
                    _imageButton3.Click += _imageButton3_Click;
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private void _imageButton3_Click(object sender, EventArgs e)
        {
            _searchPage?.Toolbar3?.Execute(null);
        }

        private void _imageButton2_Click(object sender, EventArgs e)
        {
            _searchPage?.Toolbar2?.Execute(null);
        }

        private void _imageButton1_Click(object sender, EventArgs e)
        {
            _searchPage?.Toolbar1?.Execute(null);
            // Button 1 also calls the page's TappedToolbar1Invoke after its command. Buttons 2 and
            // 3 only run their commands.
            _searchPage.TappedToolbar1Invoke();
        }

        /// <summary>
        /// Resolves an image file name to a drawable resource by dropping everything from the first
        /// dot. For example, "search.png" becomes "search", and "a.b.png" becomes "a". It returns
        /// null for a null or empty name. It also returns null, through the catch, when no drawable
        /// has that name (the identifier is 0) or when the drawable is not a BitmapDrawable.
        /// </summary>
        private global::Android.Graphics.Drawables.BitmapDrawable GetDrawable(string imagePath)
        {
            try
            {
                if (string.IsNullOrEmpty(imagePath))
                    return null;

                imagePath = imagePath?.Split('.').FirstOrDefault();
                var res = Resources.GetIdentifier(imagePath, "drawable", Context.PackageName);

                var d = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, res);
                var bitmap = ((global::Android.Graphics.Drawables.BitmapDrawable)d).Bitmap;

                var bitmapDrawable = new global::Android.Graphics.Drawables.BitmapDrawable(Resources, bitmap);
                // Right gravity aligns the bitmap to the right edge of the bounds it is drawn
                // into.
                bitmapDrawable.Gravity = Android.Views.GravityFlags.Right;
                return bitmapDrawable;
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// On submit, the query goes into SearchText and then into SearchCommand. Marking the event
        /// handled and clearing focus ends the edit.
        /// </summary>
        private void searchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            try
            {
                if (e == null)
                    return;

                if (_searchPage == null)
                    return;

                _searchPage.SearchText = e.Query;
                _searchPage.SearchCommand?.Execute(e.Query);
                e.Handled = true;
                _searchView.ClearFocus();
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Typing does not search. Only when the text becomes empty, for example after it is
        /// cleared, does the empty value go to SearchText and SearchCommand, which resets the
        /// search.
        /// </summary>
        private void searchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(e?.NewText))
                {
                    if (_searchPage == null)
                        return;

                    _searchPage.SearchText = e?.NewText;
                    _searchPage.SearchCommand?.Execute(e.NewText);
                    e.Handled = true;
                    _searchView.ClearFocus();
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
