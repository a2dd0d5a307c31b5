/*
 * Code-behind for a page that lists directive-approval records and lets the user act on each one.
 * The Appearing command loads the list through ThongKePheDuyetViewService and keeps the paging
 * state and the list itself on ThongKePheDuyetViewModel. The row template from
 * CreateThongKeChiDaoCell binds its buttons and tap effect to the page's command properties
 * through the "list" element's BindingContext. That BindingContext is set to the page only at the
 * end of a load, so the load must run before any row command can resolve. Most actions are refused
 * unless IdVanBanGoc equals IdVanBanXuLy, and ending or transferring also needs TrangThai to be 2.
 */
using System;
using System.Threading.Tasks;
using AppDashBoard.Common;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.Models;
using AppDashBoard.Resources;
using AppDashBoard.ViewModels;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeChiDaoListView : ContentPage
    {
        /// <summary>
        /// Hides the inherited Appearing member with a command, and each read of the property
        /// builds a new DelegateCommand. It fetches again only when the stored islast flag is true
        /// or no list has been loaded yet, so otherwise the current list is kept. Any exception
        /// ends the command without a message.
        /// </summary>
        public new DelegateCommand Appearing => new DelegateCommand(async () =>
        {
            try
            {
                // nếu islast == true thì m mới goi service
                // nếu là lần load đầu tiên thì m cũng gọi service
                if (ThongKePheDuyetViewModel.islast || ThongKePheDuyetViewModel.thongKePheDuyets == null)
                {
                    var result = await ThongKePheDuyetViewService.LayDanhSachChiDao(2);

                    if (result.Succeeded)
                    {
                        // The null-conditional handles the first load, when no list exists yet. On
                        // later loads the old list instance is emptied before its reference is
                        // replaced.
                        ThongKePheDuyetViewModel.thongKePheDuyets?.Clear();
                        ThongKePheDuyetViewModel.TotalPage = result.Model.TotalPage;
                        ThongKePheDuyetViewModel.islast = result.Model.IsLast;
                        // Stores the next page to request, not the page just received: a response
                        // with CurrentPage 1 leaves CurrentPage at 2.
                        ThongKePheDuyetViewModel.CurrentPage = result.Model.CurrentPage + 1;


                        // Replaces the list reference outright rather than adding items to it.
                        // When the call fails, the else branch puts an empty list in its place so
                        // the bindings never see null.
                        ThongKePheDuyetViewModel.thongKePheDuyets = result.Model.Data;
                    }
                    else
                        ThongKePheDuyetViewModel.thongKePheDuyets = new System.Collections.Generic.List<ThongKePheDuyetModel>();

                    // Assigning the same object again would not re-evaluate the bindings, so the
                    // context is nulled first. Setting it back to the page makes the layout read
                    // the new list, and it also lets the rows' "BindingContext.X" command paths
                    // resolve to this page's commands.
                    var listLayout = this.FindByName<StackLayout>("list");
                    listLayout.BindingContext = null;
                    listLayout.BindingContext = this;

                }



            }
            catch (Exception ex)
            {

            }
        });

        /// <summary>
        /// Only the record whose original and processing ids match can open chat; for any other
        /// record this returns without any message to the user.
        /// </summary>
        public DelegateCommand<ThongKePheDuyetModel> GoChat => new DelegateCommand<ThongKePheDuyetModel>(async (item) =>
        {
            // kiểm tra điều kiện nếu nó là văn bản gốc không thì mới cho phép chat
            if (item.IdVanBanGoc != item.IdVanBanXuLy) return;
            try
            {
                await Navigation.PushModalAsync(new ChatMessageDetailView(item));
            }
            catch (Exception ex)
            {

            }
        });

        /// <summary>
        /// A fresh view model is built on each call, so the submit handler below is attached
        /// exactly once per opened modal.
        /// </summary>
        public DelegateCommand<ThongKePheDuyetModel> goNhapNoiDungXL => new DelegateCommand<ThongKePheDuyetModel>(async (item) =>
        {
            // kiểm tra điều kiện nếu nó là văn bản gốc không thì mới cho phép xử lý
            if (item.IdVanBanGoc != item.IdVanBanXuLy)
            {
                await HelperControl.DialogErrorAsync("Lỗi", "Văn bản xử lý không có trách nhiệm", "Ok");
                return;
            }

            var vm = new NhapNoiDungXuLyViewModel(item);

            await Navigation.PushModalAsync(new NhapNoiDungXuLyModal(vm));

            // The handler is attached after PushModalAsync completes, which is once the modal is
            // on screen. It runs each time the modal raises SubmitCommand.
            vm.SubmitCommand += async (sender, e) =>
            {
                try
                {
                    var result = await ThongKePheDuyetViewModel.ThemNoiDungXuLy(e);
                    // Both 200 and 201 count as success; any other code shows the server message
                    // and leaves the modal open.
                    if (result.Code == 200 || result.Code == 201)
                    {
                        // Publishes the new content over MessagingCenter for any subscribers and
                        // also records it in the shared NguoiDungCommon.NoiDungXLViews list.
                        MessagingCenter.Send(new AddNoiDungXLModel { NoiDung = e.Model.NoiDung, IdVBXL = item.IdVanBanXuLy }, AddNoiDungXLModel.TAG);
                        NguoiDungCommon.NoiDungXLViews.Add(new NoiDungXLView { NoiDung = e.Model.NoiDung, IdVBXL = item.IdVanBanXuLy });

                        // Updates the row's item in place so the list shows the latest content and
                        // time without reloading.
                        item.LastContent = e.Model.NoiDung;
                        item.LastTime = DateTime.Now;

                        // The modal is closed only on success; on error the user stays in it and
                        // can submit again.
                        await Navigation.PopModalAsync();
                    }
                    else
                        HelperControl.DialogError("Lỗi", result.Message, "OK");
                }
                catch (Exception ex)
                {
                    // Sets the error flag for one second before showing the exception's innermost
                    // message.
                    vm.HasError = true;

                    await Task.Delay(1000);

                    vm.HasError = false;
                    await DisplayAlert("Lỗi", ex.GetBaseException().Message, "OK");
                }
                finally
                {
                    // Clears the busy flag on every path, including success, a server error and an
                    // exception.
                    vm.IsBusy = false;
                }
            };
        });

        /// <summary>
        /// Checks the status before ownership, so a record that fails both checks reports the
        /// invalid status message.
        /// </summary>
        public DelegateCommand<ThongKePheDuyetModel> goChuyenVanBan => new DelegateCommand<ThongKePheDuyetModel>(async (item) =>
        {
            if (item.TrangThai != 2)
            {
                await HelperControl.DialogErrorAsync("Lỗi", "Trạng thái không hợp lệ", "Ok");
                return;
            }

            // kiểm tra điều kiện nếu nó là văn bản gốc không thì mới cho phép xử lý
            if (item.IdVanBanGoc != item.IdVanBanXuLy)
            {
                await HelperControl.DialogErrorAsync("Lỗi", "Văn bản xử lý không có trách nhiệm", "Ok");
                return;
            }

            try
            {
                await Navigation.PushModalAsync(new ChuyenQuyTrinhXuLyView(item));
            }
            catch (Exception ex)
            {

            }
        });

        /// <summary>
        /// Requires status 2 and ownership as above, then asks for confirmation; declining returns
        /// without calling the server.
        /// </summary>
        public DelegateCommand<ThongKePheDuyetModel> goXuLyKetThuc => new DelegateCommand<ThongKePheDuyetModel>(async (item) =>
        {
            if (item.TrangThai != 2)
            {
                await HelperControl.DialogErrorAsync("Thông báo", "Chưa đạt điều kiện kết thúc", "OK");
                return;
            }
            if (item.IdVanBanGoc != item.IdVanBanXuLy)
            {
                await HelperControl.DialogErrorAsync("Lỗi", "Văn bản xử lý không có trách nhiệm", "Ok");
                return;
            }

            var confirm = await DisplayAlert("Xác nhận", "Quý thầy/cô thực sự muốn kết thúc văn bản?", "Có", "Không");
            // nếu nhấn true là có thì thực hiện
            if (!confirm) return;


            try
            {
                // Builds the query string by concatenation. If XacThuc is null, the
                // null-conditional yields null, which concatenates as an empty value. The body is
                // an empty JSON-typed string.
                var result = await JssBaseService.PostAsync("QuyTrinhXuLy/KetThucXuLy?idvbxuly="
                + item.IdVanBanXuLy + "&idnguoitao=" + NguoiDungCommon.XacThuc?.IdNguoiDung + "&idcoquan=" + NguoiDungCommon.XacThuc?.IdCoQuanNhanVien,
                new System.Net.Http.StringContent("", System.Text.Encoding.UTF8, "application/json"));

                if (result.Succeeded)
                {
                    // Setting the status to 3 locally means later end or transfer attempts on this
                    // item fail the TrangThai == 2 check.
                    item.TrangThai = 3;

                    await DisplayAlert("Hoàn tất", "Bạn đã kết thúc văn bản thành công!", "OK");
                }
                else

                    await DisplayAlert("Thông báo", result.Message, "OK");

            }
            catch (Exception ex)
            {

            }
        });

        /// <summary>
        /// Bound to the tap effect on the number line of each row and opens the detail modal for
        /// that row's item.
        /// </summary>
        public DelegateCommand<ThongKePheDuyetModel> ClickOpenModalCopy => new DelegateCommand<ThongKePheDuyetModel>(async (item) =>
        {
            try
            {
                await Navigation.PushModalAsync(new ChiTietThongKePheDuyetView(item));
            }
            catch (Exception ex)
            {

            }
        });

        // mẫu hiển thị một văn bản chỉ đạo trong danh sách
        private ViewCell CreateThongKeChiDaoCell()
        {
            // Used as the binding source for every command in the row. Paths start with
            // "BindingContext.", so they resolve against whatever the list's context is when the
            // binding evaluates.
            var listRef = this.FindByName<object>("list");

            var grid = new Grid { RowSpacing = 5 };
            // Eight auto-sized rows for the text fields and attachments, then a ninth fixed
            // 45-unit row at index 8 for the action bar.
            for (int row = 0; row < 8; row++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

            // số văn bản và ngày đến
            var lblSoDen = new Label { Margin = new Thickness(10, 5, 10, 0) };
            // Tapping the number line opens the detail modal through the effect's command, passing
            // the cell's own item as the parameter.
            lblSoDen.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listRef));
            // "." binds the parameter to the row's own item, so the command receives the record
            // shown in this cell.
            lblSoDen.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            var spanSoDenTitle = CreateBoldSpan("Số văn bản: ");
            spanSoDenTitle.TextColor = GetResource<Color>("ColorRed");
            var spanSoDen = new Span { TextColor = GetResource<Color>("ColorRed") };
            spanSoDen.SetBinding(Span.TextProperty, "SoDen");
            var spanNgayDen = new Span { TextColor = GetResource<Color>("ColorRed") };
            // The format adds a " - " prefix so the date reads as a continuation of the number
            // span.
            spanNgayDen.SetBinding(Span.TextProperty, new Binding("NgayDen", stringFormat: " - {0: dd/MM/yyyy}"));
            var fsSoDen = new FormattedString();
            fsSoDen.Spans.Add(spanSoDenTitle);
            fsSoDen.Spans.Add(spanSoDen);
            fsSoDen.Spans.Add(spanNgayDen);
            lblSoDen.FormattedText = fsSoDen;
            lblSoDen.Effects.Add(new TappedAndLongTappedEffect());
            grid.Children.Add(lblSoDen);

            // trích yếu
            var lblNoiDung = new Label { Margin = new Thickness(10, 0) };
            Grid.SetRow(lblNoiDung, 1);
            var spanNoiDung = new Span();
            spanNoiDung.SetBinding(Span.TextProperty, "NoiDung");
            var fsNoiDung = new FormattedString();
            fsNoiDung.Spans.Add(CreateBoldSpan("Trích yếu: "));
            fsNoiDung.Spans.Add(spanNoiDung);
            lblNoiDung.FormattedText = fsNoiDung;
            lblNoiDung.Effects.Add(new TappedAndLongTappedEffect());
            grid.Children.Add(lblNoiDung);

            // nơi phát hành
            var lblNoiPhatHanh = new Label { Margin = new Thickness(10, 0) };
            lblNoiPhatHanh.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiPhatHanh", converter: new CheckNullConverter()));
            Grid.SetRow(lblNoiPhatHanh, 2);
            var spanNoiPhatHanh = new Span();
            spanNoiPhatHanh.SetBinding(Span.TextProperty, "NoiPhatHanh");
            var fsNoiPhatHanh = new FormattedString();
            fsNoiPhatHanh.Spans.Add(CreateBoldSpan("Nơi phát hành: "));
            fsNoiPhatHanh.Spans.Add(spanNoiPhatHanh);
            lblNoiPhatHanh.FormattedText = fsNoiPhatHanh;
            lblNoiPhatHanh.Effects.Add(new TappedAndLongTappedEffect());
            grid.Children.Add(lblNoiPhatHanh);

            // bút phê
            var lblButPhe = new Label();
            lblButPhe.SetBinding(VisualElement.IsVisibleProperty, new Binding("ButPhe", converter: new CheckNullConverter()));
            lblButPhe.Margin = new Thickness(10, 0);
            Grid.SetRow(lblButPhe, 3);
            var spanButPhe = new Span();
            spanButPhe.SetBinding(Span.TextProperty, "ButPhe");
            var fsButPhe = new FormattedString();
            fsButPhe.Spans.Add(CreateBoldSpan("Bút phê: "));
            fsButPhe.Spans.Add(spanButPhe);
            lblButPhe.FormattedText = fsButPhe;
            lblButPhe.Effects.Add(new TappedAndLongTappedEffect());
            grid.Children.Add(lblButPhe);

            // hạn xử lý
            var lblHanXuLy = new Label();
            lblHanXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
            lblHanXuLy.Margin = new Thickness(10, 0);
            Grid.SetRow(lblHanXuLy, 4);
            var spanHanXuLy = new Span();
            spanHanXuLy.SetBinding(Span.TextProperty, new Binding("HanXuLy", stringFormat: "{0: dd/MM/yyyy}"));
            // Uses a dynamic resource, so this colour follows later changes to "ColorRed", while
            // the spans above copy the colour once through GetResource.
            spanHanXuLy.SetDynamicResource(Span.TextColorProperty, "ColorRed");
            var fsHanXuLy = new FormattedString();
            fsHanXuLy.Spans.Add(CreateBoldSpan("Hạn xử lý: "));
            fsHanXuLy.Spans.Add(spanHanXuLy);
            lblHanXuLy.FormattedText = fsHanXuLy;
            lblHanXuLy.Effects.Add(new TappedAndLongTappedEffect());
            grid.Children.Add(lblHanXuLy);

            // tình trạng
            var lblTrangThai = new Label { Margin = new Thickness(10, 0) };
            lblTrangThai.SetBinding(VisualElement.IsVisibleProperty, new Binding("TrangThai", converter: new CheckNullConverter()));
            Grid.SetRow(lblTrangThai, 5);
            var spanTrangThai = new Span();
            spanTrangThai.SetBinding(Span.TextProperty, "TrangThai");
            var fsTrangThai = new FormattedString();
            fsTrangThai.Spans.Add(CreateBoldSpan("Tình trạng: "));
            fsTrangThai.Spans.Add(spanTrangThai);
            lblTrangThai.FormattedText = fsTrangThai;
            grid.Children.Add(lblTrangThai);

            // file đính kèm
            var fileDinhKem = new StackLayout
            {
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#EEEEEE")
            };
            // Repeats the CreateFileDinhKemView template once per entry in the item's
            // Lst_FileDinhKem.
            fileDinhKem.SetBinding(BindableLayout.ItemsSourceProperty, "Lst_FileDinhKem");
            Grid.SetRow(fileDinhKem, 7);
            BindableLayout.SetItemTemplate(fileDinhKem, new DataTemplate(CreateFileDinhKemView));
            grid.Children.Add(fileDinhKem);

            // thanh chức năng
            var actionFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#81C784")
            };
            Grid.SetRow(actionFrame, 8);

            var actionGrid = new Grid { RowSpacing = 0 };
            // The star column at index 0 takes the leftover width and pushes the five 45-unit
            // button columns (indexes 1 to 5) to the right edge.
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int column = 0; column < 5; column++)
                actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });

            // The icon texts are glyph codes; they render correctly only with the font family that
            // the resource key resolves to.
            var btnKetThuc = CreateActionButton(1, "\uE5CA", "MaterialIcons", "BindingContext.goXuLyKetThuc", listRef);
            btnKetThuc.StyleId = "btnKetThuc";
            btnKetThuc.WidthRequest = 45;
            btnKetThuc.VerticalOptions = LayoutOptions.FillAndExpand;
            actionGrid.Children.Add(btnKetThuc);

            var btnCapNhat = CreateActionButton(2, "\uE254", "MaterialIcons", "BindingContext.goNhapNoiDungXL", listRef);
            btnCapNhat.StyleId = "btnCapNhat";
            btnCapNhat.WidthRequest = 45;
            btnCapNhat.VerticalOptions = LayoutOptions.FillAndExpand;
            actionGrid.Children.Add(btnCapNhat);

            var btnXuLy = CreateActionButton(3, "\uF378", "IonIcons", "BindingContext.goChuyenVanBan", listRef);
            btnXuLy.StyleId = "btnXuLy";
            btnXuLy.WidthRequest = 45;
            btnXuLy.VerticalOptions = LayoutOptions.FillAndExpand;
            actionGrid.Children.Add(btnXuLy);

            var btnChat = CreateActionButton(4, "\uF2B6", "IonIcons", "BindingContext.GoChat", listRef);
            btnChat.VerticalOptions = LayoutOptions.FillAndExpand;
            actionGrid.Children.Add(btnChat);

            // Unlike the other buttons, this one keeps the default alignment and width from
            // CreateActionButton.
            var btnChiTiet = CreateActionButton(5, "\uE873", "MaterialIcons", "BindingContext.GoChiTiet", listRef);
            actionGrid.Children.Add(btnChiTiet);

            actionFrame.Content = actionGrid;
            grid.Children.Add(actionFrame);

            // Wraps the grid in a frame styled by the "BoxStyle" resource, which gives every row
            // the same card appearance.
            var frame = new Frame { Style = GetResource<Style>("BoxStyle"), Content = grid };

            return new ViewCell { View = frame };
        }

        /// <summary>
        /// Returns a span whose style is "SpanBold", used here for the field captions.
        /// </summary>
        private Span CreateBoldSpan(string text)
        {
            return new Span { Text = text, Style = GetResource<Style>("SpanBold") };
        }

        /// <summary>
        /// Places the button in the given column and binds its command to commandPath on source.
        /// Its parameter is bound to the current item, so every button passes the row's record to
        /// its command.
        /// </summary>
        private Button CreateActionButton(int column, string icon, string fontKey, string commandPath, object source)
        {
            var button = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                Text = icon,
                FontFamily = GetResource<string>(fontKey),
                FontSize = 24,
                TextColor = Color.FromHex("#757575"),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromHex("#E0E0E0")
            };
            Grid.SetColumn(button, column);
            button.SetBinding(Button.CommandProperty, new Binding(commandPath, source: source));
            button.SetBinding(Button.CommandParameterProperty, ".");
            return button;
        }

        /// <summary>
        /// Looks in the page's resources first, then the application's. A missing key in both gives
        /// default(T), which is null for Style and string. A value of another type throws on the
        /// cast.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            return default(T);
        }
    }
}
