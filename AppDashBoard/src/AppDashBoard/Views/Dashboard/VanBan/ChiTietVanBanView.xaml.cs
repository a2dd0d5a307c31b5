/*
 * Builds a document detail page in code and uses the page as its own binding context. The
 * constructor builds the views, starts Initialization and then creates the commands.
 * Initialization reads the detail and its attachment records from Realm on a worker thread and
 * starts the history request. It then clears IsLoadingInit and attaches BindingContext on the main
 * thread. The tabs, spinner and no-result view follow LoaiChiTiet, IsLoadingInit and IsHaveData.
 * Long taps open a copy overlay, and for attachments also a file viewer. The page's properties are
 * plain auto-properties that raise no change notification.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.CustomCell.QuaTrinh;
using AppDashBoard.CustomCell.Utils;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.Models;
using AppDashBoard.Services;
using AppDashBoard.Utils;
using AppDashBoard.Utils.Database;
using AppDashBoard.Views.Dashboard.QuaTrinh;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVanBanView : ContentPage
    {
        /// <summary>
        /// Assigned in InitializeComponent. The constructor then gives it this page as its
        /// BindingContext.
        /// </summary>
        private StackLayout ListFile;
        private ListView listQuaTrinh;

        public ICommand GoHomeCommand { get; private set; }
        public ResultInfo ChiTiet { get; set; }

        /// <summary>
        /// Replaced as a whole by GetApi_GetQuaTrinh_List_ByDocumID. listQuaTrinh binds to it by
        /// name.
        /// </summary>
        public ObservableCollection<QuaTrinhVanBenModel> Quatrinh { get; set; }
        /// <summary>
        /// Filled by Initialization from the Realm records whose DocID equals the page's ID string.
        /// </summary>
        public ObservableCollection<ManageFile.File> FileDetail { get; set; }
        public bool IsHaveData { get; set; } = false;
        /// <summary>
        /// Starts true, so the spinner shows and both tabs stay hidden until the load continuation
        /// clears it.
        /// </summary>
        public bool IsLoadingInit { get; set; } = true;
        public bool IsModalCopy { get; set; } = false;
        /// <summary>
        /// "1" selects the detail tab first, and "2" shows the history list.
        /// </summary>
        public string LoaiChiTiet { get; set; } = "1";
        public ICommand ClickOpenModalCopy { get; }
        public ICommand ClickCloseModalCopy { get; }
        public ICommand GoChat { get; }
        public ChiTietVanBanView(String id)
        {
            InitializeComponent();
            // The continuation posts to the main thread. When the page is built there, it cannot
            // run before this constructor returns, so the commands below exist before
            // BindingContext is attached.
            Initialization(id);
            // Going home also replaces the main page instead of popping back.
            GoHomeCommand = new Command(() => App.Current.MainPage = AppShell.Instance);
            // The string comes from the label's CommandParameter, which is ChiTiet.SoVanBan for
            // the document number.
            ClickOpenModalCopy = new Command<string>((tempID) => ClickOpenModalCopyHandler(tempID));
            ClickCloseModalCopy = new Command(ClickCloseModalCopyHandler);
            // The attachment list gets this page as its context straight away, before the
            // page-wide BindingContext is set after loading.
            ListFile.BindingContext = this;
            // ChiTiet is read when the command runs, not when the command is created, so it picks
            // up the loaded detail.
            GoChat = new Command(() => GoToChat(ChiTiet.ID));
            listQuaTrinh.ItemSelected += DanhSachQuaTrinh_ItemSelected;
        }

        /// <summary>
        /// mainGrid row 1 holds the no-result view, the spinner and the detail scroll, and row 2
        /// holds the history list. The detail grid has eight auto rows for the fields and a 45-unit
        /// row at index 8 for the action bar. The resource lookups are hard casts, so GridVPTT,
        /// BoxStyle, ColorRed, SpanBold and IonIcons must exist in application resources.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Chi tiết";

            var homeItem = new ToolbarItem { IconImageSource = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var mainGrid = new Grid
            {
                RowSpacing = 0,
                Style = (Style)Application.Current.Resources["GridVPTT"]
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Tabs
            var tabbedView = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabbedView.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabbedView.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiChiTiet");
            tabbedView.SetBinding(TabbedView.TapActiveProperty, "LoaiChiTiet");
            mainGrid.Children.Add(tabbedView);

            var khongCoKetQua = new KhongCoKetQuaView();
            Grid.SetRow(khongCoKetQua, 1);
            khongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            mainGrid.Children.Add(khongCoKetQua);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(activityView);

            // Chi tiết
            var chiTietScroll = new ScrollView { IsVisible = false };
            Grid.SetRow(chiTietScroll, 1);
            var chiTietTrigger = new MultiTrigger(typeof(ScrollView));
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "1" });
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            chiTietTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            chiTietScroll.Triggers.Add(chiTietTrigger);

            var chiTietFrame = new Frame { Style = (Style)Application.Current.Resources["BoxStyle"] };
            var chiTietGrid = new Grid { RowSpacing = 5 };
            for (int i = 0; i < 8; i++)
            {
                chiTietGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            chiTietGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

            // Số văn bản
            var soVanBanLabel = new Label { Margin = new Thickness(10, 5, 10, 0) };
            soVanBanLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, "ClickOpenModalCopy");
            soVanBanLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "ChiTiet.SoVanBan");
            var soVanBanText = new FormattedString();
            soVanBanText.Spans.Add(new Span
            {
                Text = "Số văn bản: ",
                TextColor = (Color)Application.Current.Resources["ColorRed"],
                Style = (Style)Application.Current.Resources["SpanBold"]
            });
            var soVanBanSpan = new Span { TextColor = (Color)Application.Current.Resources["ColorRed"] };
            soVanBanSpan.SetBinding(Span.TextProperty, "ChiTiet.SoVanBan");
            soVanBanText.Spans.Add(soVanBanSpan);
            var ngayVanBanSpan = new Span { TextColor = (Color)Application.Current.Resources["ColorRed"] };
            ngayVanBanSpan.SetBinding(Span.TextProperty, new Binding("ChiTiet.NgayVanBan", stringFormat: " - {0: dd/MM/yyyy}"));
            soVanBanText.Spans.Add(ngayVanBanSpan);
            soVanBanLabel.FormattedText = soVanBanText;
            soVanBanLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(soVanBanLabel);

            // Hạn xử lý
            var hanXuLyLabel = new Label { Margin = new Thickness(10, 0) };
            Grid.SetRow(hanXuLyLabel, 1);
            var hanXuLyText = new FormattedString();
            hanXuLyText.Spans.Add(new Span
            {
                Text = "Hạn xử lý: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            });
            var hanXuLySpan = new Span();
            hanXuLySpan.SetBinding(Span.TextProperty, "ChiTiet.HanXuLy");
            hanXuLyText.Spans.Add(hanXuLySpan);
            hanXuLyLabel.FormattedText = hanXuLyText;
            hanXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(hanXuLyLabel);

            // Nơi phát hành
            var noiPhatHanhLabel = new Label { Margin = new Thickness(10, 0) };
            noiPhatHanhLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet.TenDonViPhatHanh", converter: new CheckNullConverter()));
            Grid.SetRow(noiPhatHanhLabel, 2);
            var noiPhatHanhText = new FormattedString();
            noiPhatHanhText.Spans.Add(new Span
            {
                Text = "Nơi phát hành: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            });
            var noiPhatHanhSpan = new Span { TextColor = Color.CornflowerBlue };
            noiPhatHanhSpan.SetBinding(Span.TextProperty, "ChiTiet.TenDonViPhatHanh");
            noiPhatHanhText.Spans.Add(noiPhatHanhSpan);
            noiPhatHanhLabel.FormattedText = noiPhatHanhText;
            noiPhatHanhLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(noiPhatHanhLabel);

            // Nơi nhận
            var noiNhanLabel = new Label { Margin = new Thickness(10, 0) };
            noiNhanLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet.TenNoiNhan", converter: new CheckNullConverter()));
            Grid.SetRow(noiNhanLabel, 3);
            var noiNhanText = new FormattedString();
            noiNhanText.Spans.Add(new Span
            {
                Text = "Nơi nhận: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            });
            var noiNhanSpan = new Span { TextColor = Color.CornflowerBlue };
            noiNhanSpan.SetBinding(Span.TextProperty, "ChiTiet.TenNoiNhan");
            noiNhanText.Spans.Add(noiNhanSpan);
            noiNhanLabel.FormattedText = noiNhanText;
            noiNhanLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(noiNhanLabel);

            // Ghi chú
            var ghiChuLabel = new Label { Margin = new Thickness(10, 0) };
            ghiChuLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet.GhiChu", converter: new CheckNullConverter()));
            Grid.SetRow(ghiChuLabel, 4);
            var ghiChuText = new FormattedString();
            ghiChuText.Spans.Add(new Span
            {
                Text = "Ghi chú: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            });
            var ghiChuSpan = new Span();
            ghiChuSpan.SetBinding(Span.TextProperty, "ChiTiet.GhiChu");
            ghiChuSpan.SetDynamicResource(Span.TextColorProperty, "ColorRed");
            ghiChuText.Spans.Add(ghiChuSpan);
            ghiChuLabel.FormattedText = ghiChuText;
            ghiChuLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(ghiChuLabel);

            // Nội dung xử lý
            var noiDungXuLyLabel = new Label { Margin = new Thickness(10, 0) };
            noiDungXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet.NoiDungXuLy", converter: new CheckNullConverter()));
            Grid.SetRow(noiDungXuLyLabel, 5);
            var noiDungXuLyText = new FormattedString();
            noiDungXuLyText.Spans.Add(new Span
            {
                Text = "Nội dung xử lý: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            });
            var noiDungXuLySpan = new Span();
            noiDungXuLySpan.SetBinding(Span.TextProperty, "ChiTiet.NoiDungXuLy");
            noiDungXuLyText.Spans.Add(noiDungXuLySpan);
            noiDungXuLyLabel.FormattedText = noiDungXuLyText;
            noiDungXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(noiDungXuLyLabel);

            // Trích yếu
            var trichYeuLabel = new Label { Margin = new Thickness(10, 0) };
            trichYeuLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet.TrichYeu", converter: new CheckNullConverter()));
            Grid.SetRow(trichYeuLabel, 6);
            var trichYeuText = new FormattedString();
            trichYeuText.Spans.Add(new Span
            {
                Text = "Trích yếu: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            });
            var trichYeuSpan = new Span();
            trichYeuSpan.SetBinding(Span.TextProperty, "ChiTiet.TrichYeu");
            trichYeuSpan.SetDynamicResource(Span.TextColorProperty, "ColorRed");
            trichYeuText.Spans.Add(trichYeuSpan);
            trichYeuLabel.FormattedText = trichYeuText;
            trichYeuLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(trichYeuLabel);

            // File đính kèm
            ListFile = new StackLayout
            {
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#EEEEEE")
            };
            ListFile.SetBinding(BindableLayout.ItemsSourceProperty, "ChiTiet_QuaTrinh.fileVB");
            Grid.SetRow(ListFile, 7);
            BindableLayout.SetItemTemplate(ListFile, new DataTemplate(new FileItemTemplate { root = this }.LoadDataTemplate));
            chiTietGrid.Children.Add(ListFile);

            // Thanh chức năng
            var actionFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#81C784")
            };
            Grid.SetRow(actionFrame, 8);
            var actionGrid = new Grid { RowSpacing = 0 };
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            var chatButton = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                Text = "\uF2B6",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = (string)Application.Current.Resources["IonIcons"],
                FontSize = 24,
                TextColor = Color.FromHex("#757575"),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromHex("#E0E0E0")
            };
            Grid.SetColumn(chatButton, 3);
            chatButton.SetBinding(Button.CommandProperty, "GoChat");
            actionGrid.Children.Add(chatButton);
            actionFrame.Content = actionGrid;
            chiTietGrid.Children.Add(actionFrame);

            chiTietFrame.Content = chiTietGrid;
            chiTietScroll.Content = chiTietFrame;
            mainGrid.Children.Add(chiTietScroll);

            // Quá trình
            listQuaTrinh = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                Margin = new Thickness(0),
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.SetBinding(ListView.ItemsSourceProperty, "Quatrinh");
            listQuaTrinh.ItemTemplate = new DataTemplate(new QuaTrinhItemTemplate { root = this }.LoadDataTemplate);
            var quaTrinhTrigger = new MultiTrigger(typeof(ListView));
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "2" });
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            quaTrinhTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            listQuaTrinh.Triggers.Add(quaTrinhTrigger);
            mainGrid.Children.Add(listQuaTrinh);

            // Modal copy
            var modalCopy = new ModalCopy { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);

            var rootLayout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);
            rootLayout.Children.Add(mainGrid);
            rootLayout.Children.Add(modalCopy);
            Content = rootLayout;
        }

        private async void DanhSachQuaTrinh_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        #region Download file

        /**
         * Download file
         * Created date: 09/03/2021
        **/

        void ClickOpenModalCopyHandler(string id)
        {
            // A long tap on the document number passes ChiTiet.SoVanBan here. It shows the copy
            // overlay, and opens an attachment with extra actions enabled only when one has that ID.
            this.IsModalCopy = true;
            // IDs are compared as strings, so "12" matches ID 12. Nothing opens while FileDetail
            // is still null.
            if (FileDetail?.Any(f => f.ID.ToString() == id) == true)
                ClickOpenFileCV(id,true);
        }

        void ClickCloseModalCopyHandler()
        {
            this.IsModalCopy = false;
        }

        /**
         * Lấy các item được check trong danh sách
         * Created date: 23/12/2020
        **/
        public static ObservableCollection<ManageFile.File> ListItemSubCheck(ObservableCollection<ManageFile.File> lstBefore)
        {
            // Returns a new collection, but it holds the same File objects as the input, so later
            // changes to them show in both.
            ObservableCollection<ManageFile.File> tempList = lstBefore;
            ObservableCollection<ManageFile.File> lstAfter = new ObservableCollection<ManageFile.File>();
            foreach (ManageFile.File item in tempList)
            {
                // ClickOpenFileCV sets IsSelect on every match before calling this, so all of its
                // matches are kept.
                if (item.IsSelect)
                {
                    lstAfter.Add(item);
                }
            }
            return lstAfter;
        }

        /*
         * Kiem tra co file đã được download chưa?
         */
        bool ktFileDownload(ObservableCollection<ManageFile.File> fileds)
        {
            // Returns true as soon as any one file is marked downloaded, and false for an empty
            // collection.
            int index = 0;
            foreach (var item in fileds)
            {
                if (item.IsDownload)
                {
                    index = index + 1;
                    break;
                }
            }
            if (index == 0)
                return false;
            else
                return true;
        }

        /*
         * Get file tu host api
         */
        public async Task GetAPI_GetFilePath_ByFileID(ObservableCollection<ManageFile.File> fileds)
        {
            var dulieutruyenvao = new JObject();
            dulieutruyenvao.Add("", "");
            var api = new APIService();
            // ketqua is walked with foreach. An empty result leaves fileds unchanged.
            var ketqua = await api.GET_ItemPath(dulieutruyenvao.ToString());
            int index = 0;
            // Results are written onto fileds by position. They must come back in the same order
            // as fileds, and there must be no more results than files.
            foreach (var item in ketqua)
            {
                fileds[index].DocVersionId = fileds[index].ID;
                // Backslashes in the server path become forward slashes and the host is put in
                // front, so "docs\a.pdf" becomes the host followed by "docs/a.pdf".
                fileds[index].FilePath = Setting.DefaultHostAddress + item.Path1.Replace("\\", "/");
                fileds[index].Name = item.FileName1;

                // PDFs always get the fixed "application/pdf" type. Any other extension gets a
                // type looked up from the server's Type1.
                if (fileds[index].Extends != ".pdf")
                    fileds[index].DocType = FileUtils.getMimeType(item.Type1);
                else
                    fileds[index].DocType = "application/pdf";
                index = index + 1;
            }

        }

        /*
         *Mở chi tiết file bằng cách click vào file tại ViewCell
         */
        async void ClickOpenFileCV(string tempID, bool IsMoreAction)
        {
            try
            {
                // FileDetail is null until Initialization fills it. A null list throws in the loop
                // and ends in the alert.
                ObservableCollection<ManageFile.File> lstTemp = this.FileDetail;
                ObservableCollection<ManageFile.File> lstFilePath = new ObservableCollection<ManageFile.File>();
                foreach (var item in lstTemp)
                {
                    // A non-numeric tempID throws here and ends in the connection alert below.
                    // Every file with a matching ID is marked selected and opened together.
                    if (item.ID == Convert.ToInt32(tempID))
                    {
                        item.IsSelect = true;
                        lstFilePath.Add(item);
                    }
                }
                // Every entry was just marked selected, so the filter keeps all matches.
                ObservableCollection<ManageFile.File> lst = ListItemSubCheck(lstFilePath);
                // Pushes onto the current navigation stack and passes IsMoreAction on to
                // FileDinhKem.
                await Navigation.PushAsync(new FileDinhKem(lst, IsMoreAction));

            }
            catch (Exception)
            {
                await App.Current.MainPage.DisplayAlert("Connection", "Có lỗi xảy ra khi mở file. Hãy kiểm tra lại mạng và thử lại.", "OK");
                return;
            }
        }
        #endregion

        void Initialization(string ID)
        {
            // Loads from Realm on a worker thread and opens its own Realm instance there. The
            // page's BindingContext is assigned only in the continuation, after ChiTiet and
            // FileDetail are filled. The bindings therefore read the loaded values when the
            // context is attached.
            Task.Run(() =>
            {
                // A Realm instance belongs to the thread that opened it, so the task opens its
                // own.
                Realms.Realm realm = Realms.Realm.GetInstance();
                // ID is parsed with Convert.ToInt32, so a non-numeric ID throws here.
                ChiTiet = realm.All<ResultInfoRealm>().FirstOrDefault(m => m.ID == Convert.ToInt32(ID)).MapToReal();
                // DocID is matched against the raw ID string here, while the detail lookup uses
                // the parsed number.
                var getFileDetail = realm.All<ManageFile.FileRealm>().Where(f => f.DocID == ID).ToList();
                List<ManageFile.File> file = new List<ManageFile.File>();
                foreach (var item in getFileDetail)
                {
                    file.Add(item.MapToReal());
                }
                FileDetail = new ObservableCollection<ManageFile.File>(file);
                // This call is not awaited. The history list and IsHaveData may be set after the
                // continuation has already attached the BindingContext.
                GetApi_GetQuaTrinh_List_ByDocumID(ID);
                // Locally edited records that are not yet queued for upload take priority over the
                // stored detail. When several share the DocID, the last one in the list wins.
                var getOffLineData = realm.All<ResultInfoRealm>().Where(r => r.IsChange == true && r.WaitForUpdate == false).ToList();
                if (getOffLineData.Any())
                {
                    foreach (var item in getOffLineData)
                    {
                        var resultTemp = item.MapToReal();
                        if (resultTemp.DocID == this.ChiTiet.DocID)
                        {
                            this.ChiTiet = resultTemp;
                        }
                    }
                }
            }).ContinueWith(_ =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.IsLoadingInit = false;
                    BindingContext = this;
                    // If no detail record was found, loading starts again from scratch. It keeps
                    // repeating until a record with this ID is in Realm.
                    if(ChiTiet==null)
                        Initialization(ID);
                });

            });
        }

        /*
         * Get thong tin tu host api
         */
        public async void GetApi_GetQuaTrinh_List_ByDocumID(string temp)
        {
            // IsHaveData is false while the request runs, which keeps both tabs hidden and shows
            // the no-result view.
            IsHaveData = false;
            // Builds the request body, e.g. ID "42" gives {"DocumentID": 42, "Version": 0,
            // "IntDoctype": -1}. A non-numeric temp throws before any request is sent.
            var dulieutruyenvao = new JObject();
            dulieutruyenvao.Add("DocumentID", Convert.ToInt32(temp));
            dulieutruyenvao.Add("Version", 0);
            dulieutruyenvao.Add("IntDoctype", -1);
            var api = new APIService();
            var ketqua = await api.GetQuaTrinhXuLy(dulieutruyenvao.ToString());
            // A new collection replaces Quatrinh rather than filling the old one.
            Quatrinh = new ObservableCollection<QuaTrinhVanBenModel>(ketqua);
            this.IsHaveData = true;
        }

        private void GoToChat(int ID)
        {
            Realms.Realm realm = Realms.Realm.GetInstance();
            // The record is read again from Realm by numeric ID on the calling thread, instead of
            // reusing ChiTiet.
            var getChiTiet = realm.All<ResultInfoRealm>().FirstOrDefault(m => m.ID == ID).MapToReal();
            // Replaces the whole main page, so the current navigation stack is discarded rather
            // than pushed onto.
            App.Current.MainPage = new NavigationPage(new ChatInDocument(getChiTiet, "Chi tiết " + getChiTiet.SoVanBan));
        }
    }
}
