/*
 * Drives a lookup list page's overlay panels: an action list, a detail panel and a file list, all
 * shown over a shared stackContainFilter container, plus a search bar and a filter pane toggled
 * from the toolbar. An item tap stores the tapped record in ItemTemp and then either opens the
 * action list or runs the view model's XuLyCommand at once, depending on the view model's
 * ScreenXuLy; a later action choice reuses ItemTemp. Each overlay panel has its own bool flag, so
 * a request for the state it already has returns early. The view model is read from BindingContext
 * in OnAppearing, so handlers that use it depend on that having run.
 */
using AppDashBoard.ViewModels;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTraCuuView : ContentPage
    {
        /// <summary>
        /// Visible-state flags; each overlay's show or hide method compares against its flag and
        /// returns early when nothing would change. isShowFilter tracks only the toolbar filter
        /// pane.
        /// </summary>
        bool isShowDetail = false;
        bool isShowXuLy = false;
        bool isShowFilter = false;
        bool isShowFiles = false;
        DanhSachTraCuuViewModel viewModel;
        /// <summary>
        /// Record stored by TappedXuLy_TappedView; ViewButtonXuLy_TappedView reads it to build its
        /// parameter, and closing the panels resets it to null.
        /// </summary>
        public PhanAnhVPXD_TraCuu_Result ItemTemp;
        public DanhSachTraCuuView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The as cast yields null for any other binding context type; TappedXuLy_TappedView
            // returns early in that case.
            viewModel = BindingContext as DanhSachTraCuuViewModel;
        }

        /// <summary>
        /// Shows or hides the action list listXuLy. It is guarded by isShowXuLy rather than
        /// isShowFilter, so the toolbar filter toggle and this panel keep separate state.
        /// </summary>
        void OnAnimationViewFilterState(bool isShow)
        {
            if (isShowXuLy == isShow)
            {
                return;
            }
            // Used as the starting vertical offset, not as a duration: the list slides in from 500
            // units left and 220 units down.
            long AnimationDuration = 220;
            if (isShow)
            {
                listXuLy.IsVisible = true;
                stackContainFilter.IsVisible = true;

                listXuLy.TranslationX = -500;
                listXuLy.TranslationY = AnimationDuration;

                var animationContainer = new Animation();
                Animation animationScale = new Animation(
                    v => listXuLy.Scale = v,
                    0, 1);
                Animation animationTranslationX = new Animation(
                    x => listXuLy.TranslationX = x,
                    -500,
                    0);
                Animation animationTranslationY = new Animation(
                    y => listXuLy.TranslationY = y,
                    AnimationDuration,
                    0);
                // Both translations span the whole run, but the scale starts only at 25% of it.
                // Over 250 ms, the list moves for about 62 ms before it starts growing from 0 to
                // 1.
                animationContainer.Add(0, 1, animationTranslationX);
                animationContainer.Add(0, 1, animationTranslationY);
                animationContainer.Add(0.25, 1, animationScale);
                // Runs at a 16 ms frame rate for 250 ms, with no easing or completion callback.
                animationContainer.Commit(this,
                    "listXuLyViewAnimation", 16, 250, null, null);
            }
            else
            {
                listXuLy.TranslationX = 0;
                listXuLy.TranslationY = 0;
                // ScaleTo is not awaited, so the list and the shared container are hidden at once.
                // The show path animates Scale up from 0 again.
                listXuLy.ScaleTo(0, 250);
                listXuLy.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowXuLy = isShow;
        }

        private void TappedXuLy_TappedView(object sender, EventArgs e)
        {
            if (viewModel == null) return;
            // The handler expects the tapped record as the sender; any other sender ends it here.
            ItemTemp = sender as PhanAnhVPXD_TraCuu_Result;
            if (ItemTemp == null) return;
            // ScreenXuLy picks the flow. The general screen opens the action list so the user can
            // choose, while the two decision screens skip the list and run XuLyCommand
            // immediately.
            switch (viewModel.ScreenXuLy)
            {
                case QLXayDungModule.Models.LoaiScreenXuLy.XuLy:
                    OnAnimationViewFilterState(true);
                    break;
                case QLXayDungModule.Models.LoaiScreenXuLy.LapQuyetDinh:
                    var paramLap = new QLXayDungModule.Models.XuLyParam
                    {
                        ID = ItemTemp.ID,
                        MaLoaiViPham = ItemTemp.MaLoaiViPham,
                        LoaiXL = QLXayDungModule.Models.LoaiXuLy.LapQuyetDinh,
                    };
                    viewModel.XuLyCommand?.Execute(paramLap);
                    break;
                case QLXayDungModule.Models.LoaiScreenXuLy.ThiHanhQuyetDinh:
                    // Executing a decision also carries the decision's data from the list row.
                    // QuyetDinhID and NgayLapQD are read with .Value, so the row must have both
                    // set or an InvalidOperationException is thrown.
                    var paramThiHanh = new QLXayDungModule.Models.XuLyParam
                    {
                        ID = ItemTemp.ID,
                        MaLoaiViPham = ItemTemp.MaLoaiViPham,
                        LoaiXL = QLXayDungModule.Models.LoaiXuLy.ThiHanhQuyetDinh,
                        QuyetDinhID = ItemTemp.QuyetDinhID.Value,
                        QuyetDinhItem = new PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result
                        {
                            SoQD = ItemTemp.SoQD,
                            SufixSoQD = ItemTemp.SufixSoQD,
                            NoiDungXuLyQD = ItemTemp.NoiDungXuLyQD,
                            NgayLapQD = ItemTemp.NgayLapQD.Value,
                            FileQD = ItemTemp.FileQD,
                            LoaiQD = ItemTemp.LoaiQD,
                        }
                    };
                    viewModel.XuLyCommand?.Execute(paramThiHanh);
                    break;
            }
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            // Clearing ItemTemp means a later ViewButtonXuLy_TappedView needs a fresh item tap.
            // All three panels are closed; each call returns early if its panel is already hidden.
            ItemTemp = null;
            OnAnimationViewFilterState(false);
            OnAnimationViewDetail(false);
            OnAnimationViewFilesState(false);
        }
        /// <summary>
        /// Called with the action chosen in the action list. It pairs that action with the ID and
        /// violation code of ItemTemp, so it relies on TappedXuLy_TappedView having stored an item,
        /// and then closes the list.
        /// </summary>
        private void ViewButtonXuLy_TappedView(object sender, QLXayDungModule.Models.LoaiXuLy e)
        {
            var param = new QLXayDungModule.Models.XuLyParam
            {
                ID = ItemTemp.ID,
                MaLoaiViPham = ItemTemp.MaLoaiViPham,
                LoaiXL = e,
            };
            viewModel.XuLyCommand?.Execute(param);
            OnAnimationViewFilterState(false);
        }
        /// <summary>
        /// Scales the detail panel in or out over 250 ms. The flag is set only after the awaited
        /// scale, so a call arriving during the animation still sees the old state. Hiding clears
        /// the shared container only after the scale-down.
        /// </summary>
        async void OnAnimationViewDetail(bool isShow)
        {
            if (isShowDetail == isShow)
            {
                return;
            }
            if (isShow)
            {
                detailXuLy.IsVisible = true;
                stackContainFilter.IsVisible = true;
                await detailXuLy.ScaleTo(1, 250);
            }
            else
            {
                await detailXuLy.ScaleTo(0, 250);
                detailXuLy.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowDetail = isShow;
        }

        /// <summary>
        /// Fills the detail panel for the tapped record and the given kind of step. The on-site
        /// handling and report views are filled from the record's own fields, while the decision
        /// view is loaded from the database. A kind with no case keeps the previous title and
        /// content but still opens the panel.
        /// </summary>
        async void ItemPhanAnhVPXD_TappedShowDetailEventHandler(object sender, QLXayDungModule.Models.LoaiXuLy loaiXL)
        {
            var itemThongTin = sender as PhanAnhVPXD_TraCuu_Result;
            switch (loaiXL)
            {
                case QLXayDungModule.Models.LoaiXuLy.XuLyTaiCho:
                    titleDetail.Text = "Thông tin xử lý tại chổ";
                    var viewXLTC = new QLXayDungModule.CommonsView.ViewThongTinLapXuLyTaiCho();
                    viewXLTC.XemTapTinCommand = viewModel.XemTapTinAlfrescoCommand;
                    contentViewDetail.Content = viewXLTC;

                    viewXLTC.ItemView = new QLXayDungModule.Models.ThongTinXuLyPhanAnh
                    {
                        NoiDungXLTaiCho = itemThongTin.NoiDungXLTaiCho,
                        NguoiXLTaiCho = itemThongTin.NguoiXLTaiCho,
                        NgayXLTaiCho = itemThongTin.NgayXLTaiCho,
                        FileXLTaiCho = itemThongTin.FileXLTaiCho
                    };
                    break;
                case QLXayDungModule.Models.LoaiXuLy.LapBienBan:
                    titleDetail.Text = "Thông tin lập biên bản";
                    var viewBB = new QLXayDungModule.CommonsView.ViewThongTinLapBienBan();
                    viewBB.XemTapTinCommand = viewModel.XemTapTinAlfrescoCommand;
                    contentViewDetail.Content = viewBB;
                    viewBB.ItemView = new QLXayDungModule.Models.ThongTinXuLyPhanAnh
                    {
                        SoBB = itemThongTin.SoBB,
                        SufixSoBB = itemThongTin.SufixSoBB,
                        NoiDungXuLyBB = itemThongTin.NoiDungXuLyBB,
                        NguoiXuLyBB = itemThongTin.NguoiXuLyBB,
                        NgayLapBB = itemThongTin.NgayLapBB,
                        FileBB = itemThongTin.FileBB
                    };
                    break;
                case QLXayDungModule.Models.LoaiXuLy.LapQuyetDinh:
                    titleDetail.Text = "Thông tin lập quyết định";
                    var viewQD = new QLXayDungModule.CommonsView.ViewThongTinLapQuyetDinh();

                    // The lookup key is the record ID plus the unit code, unit ID and user ID read
                    // from the view model's configuration.
                    var param = new PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Param
                    {
                        PhanAnhID = itemThongTin.ID,
                        MaDonVi = viewModel.ConfigUtils.GetMaDonVi(),
                        DonViID = viewModel.ConfigUtils.GetDonViID(),
                        UserID = viewModel.ConfigUtils.GetUserID(),
                    };
                    viewQD.XemTapTinCommand = viewModel.XemTapTinAlfrescoCommand;
                    // The decision view is placed and marked loading before the lookup, so the
                    // panel shows a loading state while the query runs; if the query throws,
                    // IsLoading is cleared and the panel does not open.
                    contentViewDetail.Content = viewQD;
                    viewQD.IsLoading = true;
                    try
                    {
                        viewQD.ItemView = await viewModel.TraCuuPhanAnhVPXDDb.PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID(param);
                    }
                    catch (Exception)
                    {
                        viewQD.IsLoading = false;
                        return;
                    }
                    viewQD.IsLoading = false;
                    break;
            }
            // The search bar is hidden before the panel opens. If the detail panel is already
            // open, OnAnimationViewDetail returns early and only the content changes.
            _searchView.IsVisible = false;
            OnAnimationViewDetail(true);
        }

        /// <summary>
        /// Each click flips the filter pane and swaps the toolbar icon: a white glyph from the
        /// MaterialIcons font resource while the pane is open, and the filled.png image once it is
        /// closed.
        /// </summary>
        void closeFilter_Clicked(System.Object sender, System.EventArgs e)
        {
            isShowFilter = !isShowFilter;
            filterview.IsVisible = isShowFilter;
            if (isShowFilter)
            {
                FontImageSource imageSourceFilter = new FontImageSource();
                imageSourceFilter.Glyph = "\uE14C";
                imageSourceFilter.Color = Color.White;
                // The resource is cast to OnPlatform<string>, so it must be declared with that
                // type; the implicit conversion yields the current platform's font family.
                imageSourceFilter.FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"];
                toolbar.IconImageSource = imageSourceFilter;
            }
            else
            {
                toolbar.IconImageSource = "filled.png";
            }
        }

        void ShowSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            // Toggles the search bar and closes every overlay panel, whatever the new search state
            // is.
            _searchView.IsVisible = !_searchView.IsVisible;

            OnAnimationViewFilterState(false);
            OnAnimationViewDetail(false);
            OnAnimationViewFilesState(false);
        }
        void CancelSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            // Only toggles the search bar; any open panel stays as it is.
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        /// <summary>
        /// Receives a record's list of file strings as event data and shows it in the file panel
        /// after hiding search. The action list and the detail panel are closed after the file
        /// panel starts opening.
        /// </summary>
        void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            _searchView.IsVisible = false;
            OnAnimationViewFilesState(true);
            OnAnimationViewFilterState(false);
            OnAnimationViewDetail(false);
        }

        void TappedCloseFile_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        /// <summary>
        /// Follows the same pattern as the detail panel, for _lstFile. The panel is made visible
        /// before scaling up, hidden together with the shared container only after scaling down,
        /// and the flag is updated at the end.
        /// </summary>
        async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
            {
                return;
            }
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
