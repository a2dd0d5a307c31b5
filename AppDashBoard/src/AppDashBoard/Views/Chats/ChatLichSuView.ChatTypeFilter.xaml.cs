/*
 * Shows a chat history page that loads a list of conversation types from ModuleGlobalChat, selects
 * the first one, and hides btnChatBot depending on the role's color scheme and a setting. The
 * parameterized constructor does this work at construction and also builds either a plain title or
 * a CustomTitleView. The parameterless constructor leaves the work to OnAppearing. OnAppearing
 * runs on every appearance with either constructor, so the list is reloaded each time the page is
 * shown.
 */
using AppDashBoard.Controls;
using AppDashBoard.Droid.Tools;
using AppDashBoard.Popups.Xpo;
using AppDashBoard.Repository;
using AppDashBoard.Repository.Model;
using AppDashBoard.Views.FileView;
using AppDashBoard.Views.FormsView;
using CommonDLL;
using CommonDLL.ConfigHelper;
using CommonDLL.Repository;
using DLL;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatLichSuView : SearchPage
    {
        public ChatLichSuView()
        {
            InitializeComponent();
            #region translate
            btnChatBot.Nums = AppResource.ChatBOT_HCS;
            #endregion

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            #region hiển thị panel loại thủ tục
            // Because this runs on each appearance, any earlier selection is reset to the first
            // entry; an empty list leaves SelectedLoaiHoiThoai as it was.
            ListLoaiHoiThoai = ModuleGlobalChat.GetDSHoiThoai();
            if (ListLoaiHoiThoai.Any())
                SelectedLoaiHoiThoai = ListLoaiHoiThoai[0];
            #endregion

            ColorScheme scheme = (ColorScheme)RoleME.ColorScheme;
            // Override is mapped to Cometchat, so it hides the button just like Cometchat and
            // App2019.
            if (scheme == ColorScheme.Override)
            {
                scheme = ColorScheme.Cometchat;
            }
            if (scheme == ColorScheme.App2019 || scheme == ColorScheme.Cometchat)
            {
                btnChatBot.IsVisible = false;
            }
            // Only the exact string "off" hides the button; any other value leaves the result of
            // the scheme check in place.
            if (!string.IsNullOrEmpty(GCSetting.Phienbaoff) && GCSetting.Phienbaoff == "off")
            {
                btnChatBot.IsVisible = false;
            }

        }
        string titleToolBar;
        public ChatLichSuView(string infoName, Color color, string title, string title2)
        {
            InitializeComponent();
            #region translate
            btnChatBot.Nums = AppResource.ChatBOT_HCS;
            #endregion
            titleToolBar = title;

            #region hiển thị panel loại thủ tục
            ListLoaiHoiThoai = ModuleGlobalChat.GetDSHoiThoai();
            if (ListLoaiHoiThoai.Any())
                SelectedLoaiHoiThoai = ListLoaiHoiThoai[0];

            #endregion
            ColorScheme scheme = (ColorScheme)RoleME.ColorScheme;
            // With Override, all title setup below is skipped and the page gets no Title or
            // TitleView from this constructor.
            if (scheme == ColorScheme.Override)
            {
                scheme = ColorScheme.Cometchat;
            }
            else
            {
                // A null or empty infoName gives a plain Title; otherwise a CustomTitleView
                // replaces the title bar.
                if (string.IsNullOrEmpty(infoName))
                {
                    Title = title;
                }
                else
                {
                    #region custom title
                    CustomTitleView customTitle = new CustomTitleView
                    {
                        titleDefault = title,
                        titleCustom = infoName,
                        color = color
                    };
                    customTitle.title2 = title2;
                    customTitle.OnClickRight = class_OnClickRight;
                    // The toolbar icon forwards taps to this particular customTitle instance,
                    // which the lambda captures.
                    ToolbarItems.Add(new ToolbarItem()
                    {
                        IconImageSource = "Icons/iconShow.png",
                        Order = ToolbarItemOrder.Primary,
                        Priority = 0,
                        Command = new Command(() =>
                        {
                            customTitle.TapCommand();
                        })
                    });
                    TitleView = customTitle;
                    #endregion
                }

            }


            // The Phienbaoff check is not applied here, but OnAppearing applies it when the page
            // is shown.
            if (scheme == ColorScheme.App2019 || scheme == ColorScheme.Cometchat)
            {
                btnChatBot.IsVisible = false;
            }

        }
        /// <summary>
        /// Serves as the custom title's OnClickRight callback and passes the view's color to
        /// App.ChangeColorSchemes.
        /// </summary>
        void class_OnClickRight(CustomTitleView obj)
        {
            App.ChangeColorSchemes(obj.color);
        }
    }
}
