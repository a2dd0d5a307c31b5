/*
 * Chooses the DataTemplate for each chat list item from a ListMessageDetail's IsIncoming flag and
 * MessageType string, returning one of eight settable template properties grouped as a plain pair
 * and _img, _file and _video pairs.
 */
using AppDashBoard.Models.Chats;
using Xamarin.Forms;

namespace AppDashBoard.CustomCell
{
    class ChatTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The item is cast directly, so a non-ListMessageDetail item throws InvalidCastException,
        /// and a null item throws on the first property read. The branches are tried in order, and
        /// if the matching property was never set, null is returned.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var messageVm = (ListMessageDetail)item;

            // In every branch, including the fallback, IsIncoming true maps to an outgoing*
            // template and false to an incoming* one; e.g. IsIncoming true with MessageType "1"
            // returns outgoingDataTemplate_img.
            if (messageVm.IsIncoming && messageVm.MessageType == "0")
            {
                return outgoingDataTemplate;
            }
            else if (!messageVm.IsIncoming && messageVm.MessageType == "0")
            {
                return incomingDataTemplate;
            }
            else if (messageVm.IsIncoming && messageVm.MessageType == "1")
            {
                return outgoingDataTemplate_img;
            }
            else if (!messageVm.IsIncoming && messageVm.MessageType == "1")
            {
                return incomingDataTemplate_img;
            }
            else if (!messageVm.IsIncoming && messageVm.MessageType == "4")
            {
                return incomingDataTemplate_file;
            }
            else if (messageVm.IsIncoming && messageVm.MessageType == "4")
            {
                return outgoingDataTemplate_file;
            }
            else if (!messageVm.IsIncoming && messageVm.MessageType == "2")
            {
                return incomingDataTemplate_video;
            }
            else if (messageVm.IsIncoming && messageVm.MessageType == "2")
            {
                return outgoingDataTemplate_video;
            }

            // Any MessageType other than "0", "1", "2" or "4", including null, falls through to
            // here and uses the plain pair, just as "0" does.
            if (messageVm.IsIncoming)
                return outgoingDataTemplate;
            else
                return incomingDataTemplate;
        }

        public DataTemplate incomingDataTemplate { get; set; }
        public DataTemplate outgoingDataTemplate { get; set; }

        public DataTemplate incomingDataTemplate_img { get; set; }
        public DataTemplate outgoingDataTemplate_img { get; set; }

        public DataTemplate incomingDataTemplate_file { get; set; }
        public DataTemplate outgoingDataTemplate_file { get; set; }

        public DataTemplate incomingDataTemplate_video { get; set; }
        public DataTemplate outgoingDataTemplate_video { get; set; }
    }
}
