/*
 * Caps the chat message entry's height at 100 units as text grows and resets it when the text is
 * emptied; the file button raises ChooseFile and focusing the entry raises HideModalFile.
 */
using AppDashBoard.CustomRenderers;
using Xamarin.Forms;

namespace AppDashBoard.CustomCell.Partial
{
    public partial class ChatInputBarView : ContentView
    {
        public event System.EventHandler ChooseFile;
        public event System.EventHandler HideModalFile;

        public ChatInputBarView()
        {
            InitializeComponent();
            TextMessage.TextChanged += TextMessage_TextChanged;
            // Height is also checked on every property change, so a layout pass that pushes it
            // past 100 gets capped too.
            TextMessage.PropertyChanged += TextMessage_PropertyChanged;
            TextMessage.Focused += TextMessage_Focused;
        }

        void TextMessage_Focused(object sender, FocusEventArgs e)
        {
            HideModalFile.Invoke(sender, e);
        }
        void TextMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Changes with a null old or new text are skipped, so the lengths below never come
            // from null.
            if (e.OldTextValue == null || e.NewTextValue == null) return;

            int OldValue = e.OldTextValue.Length;
            int NewValue = e.NewTextValue.Length;

            if (string.IsNullOrEmpty(TextMessage.Text))
            {
                // -1 clears the request so the entry sizes itself again.
                TextMessage.HeightRequest = -1;
            }
            else
            {
                // Height is the rendered size; once past 100 the request pins it at 100.
                if (TextMessage.Height > 100)
                {
                    TextMessage.HeightRequest = 100;
                    return;
                }
                else
                {
                    if (TextMessage.Height == 100 && NewValue > OldValue)
                        TextMessage.HeightRequest = 100;
                }
            }
        }
        void TextMessage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (TextMessage.Height > 100)
            {
                TextMessage.HeightRequest = 100;
            }
        }
        void btnChonfile_Clicked(object sender, System.EventArgs e)
        {
            ChooseFile.Invoke(sender, e);
        }
    }
}
