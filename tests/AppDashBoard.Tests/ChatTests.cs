/*
 * Drives the chat feature end to end through the phone's screen text and taps, then checks the
 * server's store and request log. Each test shares one TheApp through the xunit collection "app"
 * and resets it in the constructor, so every test starts from the same seeded users, groups and
 * messages. The tests log in, move through pages, and wait with See and Until instead of fixed
 * sleeps, because the app loads and sends asynchronously. PeerSends, Payload and the
 * HubConnections to the realtime service play the other users' phones: they post to the portal's
 * chat API, connect and disconnect users, and send read notices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DeviceStandIn;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>Chat: conversations, private, group and work-group chats, pushes.</summary>
    [Collection("app")]
    public class ChatTests
    {
        /// <summary>
        /// Shared through the collection fixture; tests in one xunit collection run one after
        /// another, so the Reset in the constructor gives each test a fresh phone and server state.
        /// </summary>
        readonly TheApp app;
        public ChatTests(TheApp app) { this.app = app; app.Reset(); }

        /// <summary>The peer's phone sends a private message, as its chat page does.</summary>
        void PeerSends(long from, long to, string text, bool push = true)
        {
            // Makes the two requests a peer's chat page makes. The first gets or makes the private
            // group of the two users in unit 1 and returns its groupId. The second stores the text
            // in that group and, when push is true, hands the server a push body to deliver. With
            // push false the message is stored but no notification goes out, which keeps bulk
            // sends quiet.
            using var http = new HttpClient();
            var g = JObject.Parse(http.PostAsync("http://office-portal.example/App.Portal/ServiceAPI/api/Chat_Insert_GroupPrivate",
                new FormUrlEncodedContent(new Dictionary<string, string> { ["userID"] = from.ToString(), ["toUserID"] = to.ToString(), ["donviID"] = "1" })).Result.Content.ReadAsStringAsync().Result);
            // The sender's FullName from the seeded users table becomes the notification title and
            // the payload's fullName, so the receiving phone shows a real name.
            var name = (string)app.Server.Store.Find("users", u => (long)u["UserID"] == from)["FullName"];
            // Code "6" is the code the tests expect for private conversations (see
            // ContactOpensANewPrivateChat); a private group has no name, hence the empty
            // groupName.
            var payload = Payload(from, name, text, (string)g["groupId"], "6", "");
            http.PostAsync("http://office-portal.example/App.Portal/ServiceAPI/api/Chat_InsertMessages", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["userID"] = from.ToString(), ["toUserID"] = to.ToString(), ["message"] = text, ["imgFlag"] = "0", ["groupId"] = (string)g["groupId"], ["classFirebase"] = push ? payload.ToString() : "" })).Result.EnsureSuccessStatusCode();
        }

        /// <summary>The push payload that a peer's chat page sends with its text message.</summary>
        static JObject Payload(long from, string name, string text, string groupId, string groupCode, string groupName) => new JObject
        {
            ["notification"] = new JObject { ["title"] = name, ["body"] = text, ["sound"] = "default" },
            ["data"] = new JObject { ["text"] = text, ["key"] = "", ["userID"] = from.ToString(), ["imgFlag"] = "0", ["avatar"] = "", ["fullName"] = name, ["groupId"] = groupId, ["groupCode"] = groupCode, ["groupName"] = groupName, ["flagGroup"] = "0", ["messageId"] = "", ["isReplay"] = "0", ["logout"] = "No", ["receiver_sender"] = "" },
        };

        /// <summary>
        /// Appends six hex digits of a fresh GUID, e.g. "Họp lúc 15h" becomes "Họp lúc 15h 3f9a1c".
        /// The text then matches only this test's message, in the store and on screen, and never a
        /// seeded one with the same words.
        /// </summary>
        static string Unique(string text) => text + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Waits for group 1's name as the sign that the conversation list has loaded, so the next
        /// tap finds its row.
        /// </summary>
        void OpenChats()
        {
            app.Phone.Tap("Trao đổi");
            app.See("Lãnh đạo Quận");
        }

        /// <summary>
        /// A live hub connection as user 3 is what makes that user appear online to the app.
        /// </summary>
        [Fact]
        public void ConversationListShowsPrivateChatsByThePersonAndGroupsByName()
        {
            // Lê Văn Cường's phone is connected to the realtime service, so he is online.
            var peer = new HubConnection("http://vptt.example/App/ServiceRealtime", new Dictionary<string, string> { ["UserID"] = "3", ["Token"] = "" });
            // The SignalR client subscribes only to hubs whose proxies exist before Start, so the
            // proxy is made first even though nothing is invoked on it.
            peer.CreateHubProxy("chat");
            // Wait returns false when TheApp.Wait runs out, which fails the test instead of
            // letting it hang.
            Assert.True(peer.Start().Wait(TheApp.Wait));
            try
            {
                // Logs in as user 1, whose seeded conversations include private group 2 with user
                // 3 and group 1.
                app.LogIn("chutich", "0901000001");
                OpenChats();
                // The private conversation with chuyenvien (group 2, no name of its own) is listed under his name,
                // with its last message and unread count.
                var screen = app.See("- Lê Văn Cường | ");
                // A row reads "- name | last message | unread count": here the seeded message from
                // user 3 with one unread.
                Assert.Contains("| Anh xem giúp em báo cáo kiểm tra vỉa hè. | 1", screen);
                Assert.Contains("- Lãnh đạo Quận | ", screen);
                // The search filters the list as it is typed; Until polls the screen until the
                // non-matching private row is gone.
                app.Phone.Type("Tìm kiếm trò chuyện", "Lãnh đạo");
                app.Until(() => !app.Phone.Show().Contains("- Lê Văn Cường | "), "the search should leave only the matching conversations");
                app.See("- Lãnh đạo Quận | ");
                app.Phone.Tap("Online");
                var online = app.See("Đang hoạt động (");
                // Rows are trimmed and compared whole, so a longer name that merely contains the
                // peer's name would not pass.
                Assert.Contains("- Lê Văn Cường", online.Split('\n').Select(l => l.Trim()));
                // Trần Thị Bình's phone connects, then leaves: each time the open list is asked again
                // (other sessions of hers may still be online, so her leaving is seen as the new request).
                int Asked() => app.Server.Log.Lines.Count(l => l.Contains("/api/Chat_GetListUserOnline") && l.Contains(" -> "));
                // Only log lines carrying " -> " are counted, and the count is taken before each
                // connect or disconnect so any later rise is caused by it.
                var asked = Asked();
                // A second user (2) connects, which should make the open online list ask the
                // server again.
                var second = new HubConnection("http://vptt.example/App/ServiceRealtime", new Dictionary<string, string> { ["UserID"] = "2", ["Token"] = "" });
                second.CreateHubProxy("chat");
                Assert.True(second.Start().Wait(TheApp.Wait));
                // Both conditions are needed: a new request and the user's row in its result.
                app.Until(() => Asked() > asked && app.Phone.Show().Split('\n').Any(l => l.Trim() == "- Trần Thị Bình"), "Trần Thị Bình came online");
                asked = Asked();
                // After the disconnect only a fresh request is awaited, not the row's removal.
                second.Stop();
                app.Until(() => Asked() > asked, "the online list should be asked again when she leaves");
            }
            finally { peer.Stop(); }
        }

        [Fact]
        public void PrivateChatSendsATextThatThePeerSeesInHisConversations()
        {
            // Unique text lets the store and screen checks find exactly this message.
            var text = Unique("Anh đã xem báo cáo");
            app.LogIn("chutich", "0901000001");
            OpenChats();
            app.Phone.Tap("Lê Văn Cường");
            app.See("Nhập tin nhắn...");
            app.See("Anh xem giúp em báo cáo kiểm tra vỉa hè.");
            app.Phone.Type("Nhập tin nhắn...", text);
            app.Phone.Tap("\uE163");
            app.See(text);
            // Group 2 is the private group of users 1 and 3; checking senderID and groupId proves
            // the send went to that conversation and not only onto the screen.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text && (long)m["senderID"] == 1 && (long)m["groupId"] == 2), "the message should be stored in the private group 2");

            // Logging in as chuyenvien switches the same phone to user 3, the receiver.
            app.LogIn("chuyenvien", "0901000003");
            OpenChats();
            // The receiver's list shows the conversation under the sender, user 1.
            app.See("- Nguyễn Văn An | ");
            app.Phone.Tap("Nguyễn Văn An");
            app.See("Nhập tin nhắn...");
            // Seeing the text in the opened chat is what marks it read for the sender.
            app.See(text);

            // He has opened it, so the sender sees it marked as read.
            app.LogIn("chutich", "0901000001");
            OpenChats();
            app.Phone.Tap("Lê Văn Cường");
            // The read marker is appended to the sender's own line once the peer has opened the
            // chat.
            app.See(text + " | đã xem");
        }

        [Fact]
        public void TheOpenChatShowsTheReadReceiptWhenThePeerReadsIt()
        {
            // Sent from an already loaded chat, so the read notice below reaches a page that is
            // listening.
            var text = Unique("Anh gửi lịch họp");
            app.LogIn("chutich", "0901000001");
            OpenPrivateChat();                          // the chat has loaded before he types
            Send(text);
            // The read update must come after the message exists, or it would mark nothing.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text), "the message should be stored");
            // The peer's phone opens the chat: it marks the group read and tells the others, as its chat page does.
            using (var http = new HttpClient())
                http.PostAsync("http://office-portal.example/App.Portal/ServiceAPI/api/Chat_UpdateMessageUnRead", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["userID"] = "3", ["donviID"] = "1", ["groupId"] = "2" })).Result.EnsureSuccessStatusCode();
            // User 3's hub connection, used only to send the realtime notice that the open chat
            // reacts to.
            var peer = new HubConnection("http://vptt.example/App/ServiceRealtime", new Dictionary<string, string> { ["UserID"] = "3", ["Token"] = "" });
            var proxy = peer.CreateHubProxy("chat");
            Assert.True(peer.Start().Wait(TheApp.Wait));
            try
            {
                // The notice names group 2 and reader 3 with loai "CHAT"; the chat then shows the
                // read marker without being reopened.
                Assert.True(proxy.Invoke("realTimeData", new { loai = "CHAT", Id = 0, groupId = 2, userId = 3 }).Wait(TheApp.Wait));
                app.See(text + " | đã xem");
            }
            finally { peer.Stop(); }
        }

        [Fact]
        public void MessageFromThePeerArrivesOnceInTheOpenChat()
        {
            // Unique text so the single-line count below counts only this message.
            var text = Unique("Em gửi anh bản mới");
            app.LogIn("chutich", "0901000001");
            OpenChats();
            app.Phone.Tap("Lê Văn Cường");
            app.See("Nhập tin nhắn...");
            // Sent with a push while the chat is open, so the message may reach the page more than
            // one way.
            PeerSends(3, 1, text);
            var screen = app.See(text);
            // Whichever way it arrives, the open chat must show it on exactly one line.
            Assert.Single(screen.Split('\n'), l => l.Contains(text));
            // No snackbar is expected, since the chat the message belongs to is already on screen.
            Assert.DoesNotContain("snackbar", screen);
        }

        [Fact]
        public void MessageArrivingOnAnotherPageShowsANotificationThatOpensTheChat()
        {
            // User 1 stays on the home page, so the message arrives while no chat is open.
            var text = Unique("Báo cáo tuần đã xong");
            app.LogIn("chutich", "0901000001");
            // User 2 has no seeded private conversation with user 1, so PeerSends makes one.
            PeerSends(2, 1, text);
            // The snackbar shows the sender's name and text; tapping its text opens the chat.
            app.See("(snackbar: Trần Thị Bình: " + text + ")");
            app.Phone.Tap(text);
            app.See("Nhập tin nhắn...");
            var chat = app.See(text + " | Trần Thị Bình");
            // A private chat's first line is its title, "# " and the peer's name.
            Assert.Equal("# Trần Thị Bình", chat.Split('\n')[0].Trim());
            // Once the chat is open the snackbar must be gone.
            Assert.DoesNotContain("(snackbar:", chat);
            // The conversation list has taken the new conversation with its last message.
            app.Phone.Back();
            // Back returns to the conversation list, which should now hold the new conversation
            // with its latest text.
            app.Until(() => app.Phone.Show().Split('\n').Any(l => l.StartsWith("- Trần Thị Bình | ") && l.Contains(text)), "the conversation list should show the new message");
        }

        [Fact]
        public void GroupChatShowsWhoHasSeenAndSendsToTheGroup()
        {
            // Unique text so the group-1 store check below matches only this send.
            var text = Unique("Họp lúc 15h");
            app.LogIn("chutich", "0901000001");
            // The chat finds its members in the contact book that the contacts tab keeps on the phone.
            app.Phone.Tap("Danh bạ");
            // Waiting for a contact means the contact book has loaded and been kept before the
            // chat is opened.
            app.See("Trần Thị Bình");
            OpenChats();
            app.Phone.Tap("Lãnh đạo Quận");
            app.See("Nhập tin nhắn...");
            // The title gives the member count; each message of the group says how many have seen it, and a tap lists them.
            var screen = app.See("Đã nhận, thưa anh. | Trần Thị Bình");
            // The title line carries the member count; the seed puts three members in group 1.
            Assert.Contains("3 thành viên", screen.Split('\n')[0]);
            // A tap on the title lists the members.
            app.Phone.Tap("3 thành viên");
            // The member list is trimmed line by line so StartsWith can match a row that carries
            // more after the name.
            var members = app.See("Danh sách thành viên").Split('\n').Select(l => l.Trim()).ToList();
            Assert.Contains(members, l => l.StartsWith("- Trần Thị Bình"));
            // The seen count varies, so the label is taken from the screen with a regex rather
            // than written out, and that exact label is tapped.
            app.Phone.Tap(System.Text.RegularExpressions.Regex.Match(screen, @"\d+ người đã xem").Value);
            Assert.Contains("- Trần Thị Bình", app.See("Thành viên đã xem").Split('\n').Select(l => l.Trim()));
            app.Phone.Type("Nhập tin nhắn...", text);
            app.Phone.Tap("\uE163");
            app.See(text);
            // Group 1 and sender 1 prove the message went to the group and not to a private chat.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text && (long)m["groupId"] == 1 && (long)m["senderID"] == 1), "the message should be stored in group 1");

            // A history kept on the phone stays its account's: user 1's group 3 is not shown to user 3 in group 1.
            app.Phone.Back();
            // Opening group 3 as user 1 keeps its history on the phone.
            app.Phone.Tap("Tổ kiểm tra vỉa hè");
            app.See("Sáng mai kiểm tra tuyến Nguyễn Huệ.");
            app.Phone.Back();
            // Logs out through the side menu, answering its question with "Không" before signing
            // in as user 3.
            app.Phone.Tap("☰");
            app.Phone.Tap("Đăng xuất");
            app.See("Không");
            app.Phone.Tap("Không");
            // SignIn, not LogIn, is used here because the sign-in page is already on screen after
            // the logout.
            app.SignIn("chuyenvien", "0901000003");
            OpenChats();
            // With the network off the chat can only show what the phone has kept, so this checks
            // that user 1's kept group-3 history does not appear in user 3's group 1.
            app.Offline(() =>
            {
                app.Phone.Tap("Lãnh đạo Quận");
                app.See("Nhập tin nhắn...");
                // Settle lets pending page work finish before the screen is read, or the check
                // could pass too early.
                app.Phone.Settle();
                Assert.DoesNotContain("Sáng mai kiểm tra tuyến Nguyễn Huệ.", app.Phone.Show());
            });
        }

        /// <summary>
        /// True when the chatmembers table has a row for that group and user; used both to wait for
        /// a join and to prove a leave.
        /// </summary>
        static bool Member(TheApp app, long group, long user) =>
            app.Server.Store.Rows("chatmembers").Any(m => (long)m["groupId"] == group && (long)m["userID"] == user);

        /// <summary>
        /// Opens a group's chat and its menu; the given message proves the chat has loaded, and the
        /// leave row proves the menu is open.
        /// </summary>
        void OpenGroupMenu(string group, string message)
        {
            app.Phone.Tap("Trao đổi");
            app.See(group);
            app.Phone.Tap(group);
            app.See(message);
            // The menu is opened by the image name the screen shows for it.
            app.Phone.Tap("ic_moremenu_white.png");
            app.See("Rời khỏi nhóm");
        }

        [Fact]
        public void EditingAGroupSavesTheChosenMembers()
        {
            // User 1 made group 1, which is why the edit row shows for him.
            app.LogIn("chutich", "0901000001");
            // Group 1 is his own (he made it).
            OpenGroupMenu("Lãnh đạo Quận", "Đã nhận, thưa anh.");
            // The edit row appears only for the group's own maker.
            app.See("Chỉnh sửa nhóm");
            app.Phone.Tap("Chỉnh sửa nhóm");
            app.See("Phạm Thị Dung");
            // Tapping a contact selects user 4 as a new member.
            app.Phone.Tap("Phạm Thị Dung");
            var name = Unique("Lãnh đạo");
            app.Phone.Type("Nhập tên nhóm", name);
            // The image tapped here confirms the edit and saves the members and the name.
            app.Phone.Tap("dongy.png");
            // Until polls the store because the save is asynchronous.
            app.Until(() => Member(app, 1, 4), "Phạm Thị Dung (user 4) should be a member of group 1");
            // The members it had stay.
            Assert.True(Member(app, 1, 1) && Member(app, 1, 2) && Member(app, 1, 3));
            // The unique name proves the rename was saved, not just shown.
            app.Until(() => (string)app.Server.Store.Find("chatgroups", g => (long)g["groupId"] == 1)["groupName"] == name, "group 1 should be renamed");
        }

        [Fact]
        public void LeavingAGroupRemovesTheUserAndItsConversation()
        {
            app.LogIn("chutich", "0901000001");
            // Group 5; the message proves its chat has loaded.
            OpenGroupMenu("Tổ tuyên truyền", "Gửi anh kế hoạch tuyên truyền tháng 4.");
            app.Phone.Tap("Rời khỏi nhóm");
            app.See("Bạn muốn rời khỏi nhóm này?");
            app.Phone.Tap("Đồng ý");
            // The membership row for user 1 in group 5 must be gone from the store.
            app.Until(() => !Member(app, 5, 1), "chutich (user 1) should have left group 5");
            // Leaving returns to the conversation list.
            app.See("Lãnh đạo Quận");
            // The left group must drop out of the list, not just out of the store.
            app.Until(() => !app.Phone.Show().Contains("Tổ tuyên truyền"), "the conversation list should no longer show the group");
        }

        [Fact]
        public void ImageAndFileAreUploadedSentAndServedBack()
        {
            // The phone's camera and file picker hand the shipped samples (stubs/samples, beside the start).
            var photo = System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "samples", "hien-truong.jpg"));
            // The image and the file are both sent in user 1's private chat with user 3.
            app.LogIn("chutich", "0901000001");
            OpenChats();
            app.Phone.Tap("Lê Văn Cường");
            app.See("Anh xem giúp em báo cáo kiểm tra vỉa hè.");
            // Rows are appended, so Skip(before) gives only the messages this test sends.
            var before = app.Server.Store.Rows("messages").Count;

            // The glyph opens the attachment choices; "Chụp hình" takes a photo from the phone's
            // camera.
            app.Phone.Tap("\uE61A");
            app.Phone.Tap("Chụp hình");
            // MessageType "1" marks an image; its Message holds the upload path.
            app.Until(() => app.Server.Store.Rows("messages").Skip(before).Any(m => (string)m["MessageType"] == "1"), "an image message (type 1) should be stored");
            var image = app.Server.Store.Rows("messages").Skip(before).First(m => (string)m["MessageType"] == "1");
            // Image paths start with a slash, e.g. "/Upload/ChatImg_…", so they join the website
            // root directly.
            Assert.StartsWith("/Upload/ChatImg_", (string)image["Message"]);
            // A tap on the image opens the viewer.
            app.Phone.Tap(System.Text.RegularExpressions.Regex.Match(app.See(".jpg]"), @"\[([^\]]*\.jpg)\]").Groups[1].Value);
            // The viewer titles itself with the position, here 1 of 1 attachments.
            app.See("# Đính kèm 1/1");
            app.Phone.Back();
            // Back from the viewer returns to the chat, shown by the seeded incoming message.
            app.See(Incoming);
            // The chat shows it from the portal's website root, where the upload is served back.
            using (var http = new HttpClient())
                Assert.Equal(photo, http.GetByteArrayAsync("http://portal.example/website" + (string)image["Message"]).Result);

            // The same glyph again, this time picking "Tập tin" to send a file.
            app.Phone.Tap("\uE61A");
            app.Phone.Tap("Tập tin");
            app.See("bao-cao.pdf");
            // MessageType "4" marks a file.
            app.Until(() => app.Server.Store.Rows("messages").Skip(before).Any(m => (string)m["MessageType"] == "4"), "a file message (type 4) should be stored");
            // File paths have no leading slash, unlike image paths.
            Assert.StartsWith("Upload/bao-cao", (string)app.Server.Store.Rows("messages").Skip(before).First(m => (string)m["MessageType"] == "4")["Message"]);
            // A tap downloads it and hands it to the phone's document viewer.
            app.Until(() => { app.Phone.Tap("bao-cao.pdf"); app.Phone.Settle(); return app.Phone.ToastHistory.Any(t => t.StartsWith("document bao-cao")); }, "the file should open in the document viewer");
        }

        [Fact]
        public void WorkGroupChatShowsItsRecordAndSendsToTheRecordsGroup()
        {
            // Unique text so the group-6 store check matches only this send.
            var text = Unique("Đề nghị xử lý dứt điểm");
            app.LogIn("chutich", "0901000001");
            app.Phone.Tap("Trao đổi");
            // The work group sits in the conversation list like any other group.
            app.See("Tổ công tác vỉa hè Lê Lợi");
            app.Phone.Tap("Tổ công tác vỉa hè Lê Lợi");
            // A seeded message with its sender proves the work-group chat has loaded.
            app.See("Đã phân công tổ kiểm tra. | Trần Thị Bình");
            // The task's detail panel (task 3 of the sample).
            app.See("Kiểm tra hiện trạng vỉa hè đường Lê Lợi");
            app.Phone.Type("Nhập tin nhắn...", text);
            app.Phone.Tap("\uE163");
            app.See(text);
            // Group 6 is the task's group, so the message lands with its record.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text && (long)m["groupId"] == 6), "the message should be stored in the task's group (6)");
        }

        [Fact]
        public void AFailedImageInAWorkGroupIsUploadedWhenResent()
        {
            // Same failed-image path as the private chat, run in a work group.
            app.LogIn("chutich", "0901000001");
            app.Phone.Tap("Trao đổi");
            app.See("Tổ công tác vỉa hè Lê Lợi");
            app.Phone.Tap("Tổ công tác vỉa hè Lê Lợi");
            app.See("Đã phân công tổ kiểm tra. | Trần Thị Bình");
            // The resent image must be stored in group 6, not in a private group.
            Assert.Equal(6, (long)ResendAFailedImage()["groupId"]);   // the task's group
        }

        /// <summary>The search tab's document "Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026", then its chat button.</summary>
        void OpenDocumentChat()
        {
            // Opens the search tab and its sample document.
            app.SearchDocuments();
            // The glyph is the document's chat button.
            app.Phone.Tap("\uF2B6");
            // The chat page has opened once its input shows.
            app.See("Nhập tin nhắn...");
        }

        [Fact]
        public void ChatFromADocumentGoesToItsWorkGroupAndTheFirstSendJoinsIt()
        {
            // User 1 opens the document chat first, which makes its group with code "18" on the
            // server.
            app.LogIn("chutich", "0901000001");
            OpenDocumentChat();
            // Single also proves only one such group exists.
            var group = app.Server.Store.Rows("chatgroups").Single(g => (string)g["groupCode"] == "18");
            var groupId = (long)group["groupId"];

            var text = Unique("Đề nghị các phòng góp ý");
            // Then user 2, not yet a member, opens the same document chat.
            app.LogIn("truongphong", "0901000002");
            OpenDocumentChat();
            // The document's detail panel.
            app.See("Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026");
            // Counts join requests in the server log, taken before the send so the rise is caused
            // by it.
            int Joins() => app.Server.Log.Lines.Count(l => l.Contains("/api/Chat_InsertUserInGroup"));
            var joins = Joins();
            // Opening the chat alone must not add user 2.
            Assert.False(Member(app, groupId, 2));
            app.Phone.Type("Nhập tin nhắn...", text);
            app.Phone.Tap("\uE163");
            app.See(text);
            // Both the join request and the membership row are awaited.
            app.Until(() => Joins() > joins && Member(app, groupId, 2), "the first send should add truongphong (user 2) to the document's group");
            // The message lands in the document's group.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text && (long)m["groupId"] == groupId), "the message should be stored in the document's group");
        }

        /// <summary>
        /// Opens the conversation list's menu and taps the given row.
        /// </summary>
        void OpenChatMenu(string row)
        {
            OpenChats();
            app.Phone.Tap("ic_moremenu_white.png");
            app.See(row);
            app.Phone.Tap(row);
        }

        [Fact]
        public void GroupListOpensAUnitsGroupCreatingItOnlyTheFirstTime()
        {
            // The group list has a tab for groups and one for units.
            app.LogIn("chutich", "0901000001");
            OpenChatMenu("Danh sách nhóm");
            // Group rows are written as "| name |".
            app.See("| Tổ kiểm tra vỉa hè |");
            app.Phone.Tap("Đơn vị");
            // A unit's row gives its name and member count.
            app.See("| Phòng Quản lý đô thị Quận | 2 thành viên");
            // A unit's group has code "2" and the unit's ID, here 4; counting them shows whether
            // opening made one.
            int UnitGroups() => app.Server.Store.Rows("chatgroups").Count(g => (string)g["groupCode"] == "2" && (long?)g["ID"] == 4);
            // Before the first open the unit has no group.
            Assert.Equal(0, UnitGroups());
            app.Phone.Tap("Phòng Quản lý đô thị Quận");
            app.See("Nhập tin nhắn...");
            // The first open makes exactly one group for the unit.
            app.Until(() => UnitGroups() == 1, "the unit's group should be created once");
            var group = (long)app.Server.Store.Rows("chatgroups").Single(g => (string)g["groupCode"] == "2" && (long?)g["ID"] == 4)["groupId"];
            // The group takes the unit's member 6 and the user opening it, 1.
            Assert.True(Member(app, group, 6) && Member(app, group, 1));
            app.Phone.Back();
            app.See("| Phòng Quản lý đô thị Quận |");
            // Opened a second time, the unit's row must reuse the group made before.
            app.Phone.Tap("Phòng Quản lý đô thị Quận");
            app.See("Nhập tin nhắn...");
            // Still one group after the second open.
            Assert.Equal(1, UnitGroups());
        }

        [Fact]
        public void NewGroupFromContactsFilteredByUnitIsCreatedAndOpened()
        {
            // Unique name to find the new group in the store.
            var name = Unique("Nhóm phường");
            app.LogIn("chutich", "0901000001");
            OpenChatMenu("Tạo nhóm");
            app.See("Phạm Thị Dung");
            // The glyph opens the unit filter.
            app.Phone.Tap("\uE6A2");
            app.See("Ủy ban nhân dân Phường 1");
            app.Phone.Tap("Ủy ban nhân dân Phường 1");
            // The image confirms the chosen unit.
            app.Phone.Tap("dongy.png");
            // Only the unit's contacts are left to choose from.
            Assert.DoesNotContain("Lê Văn Cường", app.See("| Phạm Thị Dung | Chủ tịch - Ủy ban nhân dân Phường 1"));
            // User 4 is the only contact left to choose.
            app.Phone.Tap("Phạm Thị Dung");
            app.Phone.Type("Nhập tên nhóm", name);
            // The same image then confirms the new group.
            app.Phone.Tap("dongy.png");
            app.See("Nhập tin nhắn...");
            // The new group opens at once, its name on the title line.
            Assert.Contains(name, app.Phone.Show().Split('\n')[0]);
            var group = app.Server.Store.Rows("chatgroups").Single(g => (string)g["groupName"] == name);
            // New groups take code "2", the same code the unit groups have.
            Assert.Equal("2", (string)group["groupCode"]);
            Assert.True(Member(app, (long)group["groupId"], 1) && Member(app, (long)group["groupId"], 4));
            // Exactly two members: the maker, 1, and the chosen contact, 4; nobody else is added.
            Assert.Equal(2, app.Server.Store.Rows("chatmembers").Count(m => (long)m["groupId"] == (long)group["groupId"]));
        }

        [Fact]
        public void ContactOpensANewPrivateChat()
        {
            // Unique text so the store check matches only this send.
            var text = Unique("Chào chị Hạnh");
            app.LogIn("chutich", "0901000001");
            // "Trò chuyện mới" lists the contacts, including user 6, with whom there is no seeded
            // conversation.
            OpenChatMenu("Trò chuyện mới");
            app.See("Võ Thị Hạnh");
            // Counts history loads, taken before the tap so the next rise is this chat's load.
            int Loads() => app.Server.Log.Lines.Count(l => l.Contains("/api/Chat_GetListMessageByUserID"));
            var loads = Loads();
            app.Phone.Tap("Võ Thị Hạnh");
            app.See("Nhập tin nhắn...");
            // A private chat's title is the peer's name.
            Assert.Equal("# Võ Thị Hạnh", app.Phone.Show().Split('\n')[0].Trim());
            // Opening it makes the private conversation (code 6) of the two on the server.
            JObject Private() => app.Server.Store.Rows("chatgroups").FirstOrDefault(g => (string)g["groupCode"] == "6" && Member(app, (long)g["groupId"], 1) && Member(app, (long)g["groupId"], 6));
            // Any group with code "6" holding both users 1 and 6 counts as their private
            // conversation.
            app.Until(() => Private() != null, "a private conversation of users 1 and 6 should be made");
            // The chat has its id once it asks for the conversation's history.
            app.Until(() => Loads() > loads, "the chat should load the new conversation");
            // Typing waits until the chat knows its group id; before that a send could not reach
            // the new conversation.
            app.Phone.Type("Nhập tin nhắn...", text);
            app.Phone.Tap("\uE163");
            app.See(text);
            // The message lands in the private group just made.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text && (long)m["senderID"] == 1 && (long)m["groupId"] == (long)Private()["groupId"]), "the message should be stored in it");
        }
        /// <summary>
        /// The seeded last message from user 3 in private group 2; seeing it shows that chat has
        /// loaded, and it serves as the message held or forwarded.
        /// </summary>
        const string Incoming = "Anh xem giúp em báo cáo kiểm tra vỉa hè.";

        /// <summary>
        /// Opens the private chat of users 1 and 3 and waits for its history.
        /// </summary>
        void OpenPrivateChat()
        {
            OpenChats();
            app.Phone.Tap("Lê Văn Cường");
            app.See(Incoming);
        }

        [Fact]
        public void OlderMessagesLoadWhenTheChatIsPulledDown()
        {
            // The 55 messages below are sent without pushes, so no notifications are raised.
            app.LogIn("chutich", "0901000001");
            // Lê Văn Cường's phone sends 55 messages; a page holds the 50 newest, the pull brings the rest and skips none.
            for (int i = 1; i <= 55; i++)
                PeerSends(3, 1, "Tin cũ số " + i, push: false);
            // The chat is opened after all the sends, so its first page holds messages 6 to 55.
            OpenChats();
            app.Phone.Tap("Lê Văn Cường");
            // Counts distinct numbers in the "| Tin cũ số N |" lines, so a message drawn twice is
            // not counted twice; the seeded messages do not match.
            int Shown() => app.Phone.Show().Split('\n').Select(l => System.Text.RegularExpressions.Regex.Match(l, @"\| Tin cũ số (\d+) \|")).Where(m => m.Success).Select(m => m.Groups[1].Value).Distinct().Count();
            // 50 is the page size.
            app.Until(() => Shown() == 50, "the first page should hold the 50 newest messages");
            // Pulling down loads the older page: messages 1 to 5, for a total of 55.
            app.Phone.Pull();
            // 55 shows that none were skipped or lost at the page boundary.
            app.Until(() => Shown() == 55, "every older message should show after the pull");
        }

        /// <summary>
        /// Types into the input, taps the glyph that sends, and waits for the text to show.
        /// </summary>
        void Send(string text)
        {
            app.Phone.Type("Nhập tin nhắn...", text);
            app.Phone.Tap("\uE163");
            app.See(text);
        }

        [Fact]
        public void LongPressOnAMessageCopiesSharesAndRepliesWithTheQuote()
        {
            // Unique reply text.
            var text = Unique("Em sửa lại nhé");
            app.LogIn("chutich", "0901000001");
            OpenPrivateChat();

            // Holding a message opens its actions.
            app.Phone.Hold(Incoming);
            app.Phone.Tap("Sao chép");
            // Reads the clipboard through Plugin.Clipboard until the copied text is there.
            app.Until(() => Plugin.Clipboard.CrossClipboard.Current.GetTextAsync().Result == Incoming, "the message should be on the clipboard");

            // The count before lets Skip find only the share this test makes.
            var shared = Xamarin.Essentials.Share.Shared.Count;
            app.Phone.Hold(Incoming);
            app.Phone.Tap("Chia sẻ");
            app.Until(() => Xamarin.Essentials.Share.Shared.Skip(shared).Any(r => r.Text == Incoming), "the message should be shared");

            app.Phone.Hold(Incoming);
            // Picking "Trả lời" quotes the held message in the next send.
            app.Phone.Tap("Trả lời");
            // The reply is sent as a normal message.
            Send(text);
            // The reply is stored with the quoted sender and text before it.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == "Lê Văn Cường☹" + Incoming + "☹" + text && (long)m["groupId"] == 2),
                "the reply should be stored with its quote");
        }

        [Fact]
        public void OwnMessageIsDeletedAfterAConfirm()
        {
            // Unique text for the message to be deleted.
            var text = Unique("Gửi nhầm");
            app.LogIn("chutich", "0901000001");
            OpenPrivateChat();
            // Sent by user 1, so it is his own and can be deleted.
            Send(text);
            // Stored first, so the chat reloads it with a server id.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text), "the message should be stored");
            // Two answers sent within the same second.
            string first = Unique("Dạ"), second = Unique("Em gửi ngay");
            // Sent one after the other within the same second, so their order cannot rest on send
            // time alone.
            PeerSends(3, 1, first);
            PeerSends(3, 1, second);
            // Opened again, the chat lists it from the server, with its id, and the answers in the order they were sent.
            app.Phone.Back();
            // Reopening reloads the whole list from the server.
            OpenPrivateChat();
            var screen = app.See(second);
            // The list must follow the send order: own message, then the first answer, then the
            // second.
            Assert.True(screen.IndexOf(text) < screen.IndexOf(first) && screen.IndexOf(first) < screen.IndexOf(second), screen);

            // Holding one's own message offers "Xóa".
            app.Phone.Hold(text);
            app.Phone.Tap("Xóa");
            app.See("Bạn có muốn xóa?");
            app.Phone.Tap("Đồng ý");
            // The deleted message is replaced by a notice line.
            app.See("Tin nhắn này đã bị xóa");
            // The row is kept on the server with IsDelete set rather than removed.
            Assert.True((bool)app.Server.Store.Find("messages", m => (string)m["Message"] == text)["IsDelete"]);
        }

        [Fact]
        public void AFailedSendIsResentFromTheMessage()
        {
            // Unique text for the message that fails.
            var text = Unique("Gửi lại giúp em");
            app.LogIn("chutich", "0901000001");
            OpenPrivateChat();
            // Sent with the network off, the message fails; back on, it is resent from its mark.
            try
            {
                // The finally below turns the network back on even if a step fails, so later tests
                // are not left offline.
                DeviceCommands.Run(app.Phone, "network off");
                Send(text);
                // The failed message carries a mark with the text "Lỗi! Gửi lại." that offers a
                // resend.
                app.See("Lỗi! Gửi lại.");
            }
            finally { DeviceCommands.Run(app.Phone, "network on"); }
            // Nothing reached the server while offline.
            Assert.DoesNotContain(app.Server.Store.Rows("messages"), m => (string)m["Message"] == text);
            // The resend is started by tapping the mark's "refresh" image.
            app.Phone.Tap("refresh");
            // The resent message lands in private group 2.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == text && (long)m["groupId"] == 2), "the resent message should be stored");
            // Once sent, the failure mark goes.
            app.Until(() => !app.Phone.Show().Contains("Lỗi! Gửi lại."), "the failure mark should go");
        }

        [Fact]
        public void AFailedImageIsUploadedWhenResent()
        {
            app.LogIn("chutich", "0901000001");
            OpenPrivateChat();
            // Sent from the private chat with user 3.
            ResendAFailedImage();
        }

        /// <summary>Taken with the network off, an image fails to upload; back on, it is resent from its mark, uploaded first. Returns the stored message.</summary>
        JObject ResendAFailedImage()
        {
            // Rows are appended, so Skip(before) finds only the resent image.
            var before = app.Server.Store.Rows("messages").Count;
            // Offline runs the steps with the network off, so the photo cannot upload.
            app.Offline(() =>
            {
                app.Phone.Tap("\uE61A");
                app.Phone.Tap("Chụp hình");
                app.See("Lỗi! Gửi lại.");
            });
            // With the network back, the mark's refresh image resends the photo.
            app.Phone.Tap("refresh");
            JObject sent = null;
            // The assignment inside the lambda keeps the found row for the checks after the wait.
            app.Until(() => (sent = app.Server.Store.Rows("messages").Skip(before).FirstOrDefault(m => (string)m["MessageType"] == "1")) != null, "the resent image (type 1) should be stored");
            // A stored path shows the photo was uploaded before its message was sent.
            Assert.StartsWith("/Upload/ChatImg_", (string)sent["Message"]);
            return sent;
        }

        [Fact]
        public void GroupMessageArrivingWhileAConfirmIsOpenShowsInTheChat()
        {
            var text = Unique("Anh em họp lúc 9h");
            app.LogIn("chutich", "0901000001");
            // The leave question stays open while the message arrives.
            OpenGroupMenu("Lãnh đạo Quận", "Đã nhận, thưa anh.");
            app.Phone.Tap("Rời khỏi nhóm");
            app.See("Bạn muốn rời khỏi nhóm này?");
            // Trần Thị Bình's phone sends to the group, as its group chat does, while the confirm is open.
            var payload = Payload(2, "Trần Thị Bình", text, "1", "2", "Lãnh đạo Quận");
            using (var http = new HttpClient())
                http.PostAsync("http://office-portal.example/App.Portal/ServiceAPI/api/Chat_InsertMessageInGroup", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["userID"] = "2", ["senderID"] = "2", ["receiverID"] = "", ["message"] = text, ["imgFlag"] = "0", ["groupId"] = "1", ["groupCode"] = "2", ["classFirebase"] = payload.ToString() })).Result.EnsureSuccessStatusCode();
            // The server's log shows the push made for user 1.
            app.Until(() => app.Server.Log.Lines.Any(l => l.Contains("chat push to user 1") && l.Contains(text)), "the message should be pushed to chutich's phone");
            // A push held for delivery leaves the "fcm_held" table once the phone takes it.
            app.Until(() => !app.Server.Store.Rows("fcm_held").Any(m => m.ToString().Contains(text)), "the phone should take the push");
            // Settle lets the phone handle the push before the question is answered.
            app.Phone.Settle();
            // "Hủy" closes the question, leaving the user in the group.
            app.Phone.Tap("Hủy");
            // The message shows in the chat with its sender.
            app.See(text + " | Trần Thị Bình");
        }

        [Fact]
        public void AMembersFileInAGroupChatOffersItsActionsOnALongPress()
        {
            // The file is sent before the chat opens, so it arrives with the loaded history.
            app.LogIn("chutich", "0901000001");
            // Trần Thị Bình's phone sends a file kept on the server to the group, as its group chat does.
            using (var http = new HttpClient())
                http.PostAsync("http://office-portal.example/App.Portal/ServiceAPI/api/Chat_InsertMessageInGroup", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["userID"] = "2", ["senderID"] = "2", ["receiverID"] = "", ["message"] = "Upload/bao-cao-tien-do.pdf", ["imgFlag"] = "4", ["groupId"] = "1", ["groupCode"] = "2", ["classFirebase"] = "" })).Result.EnsureSuccessStatusCode();
            OpenChats();
            app.Phone.Tap("Lãnh đạo Quận");
            // The file shows by its file name.
            app.See("bao-cao-tien-do.pdf");
            app.Phone.Hold("bao-cao-tien-do.pdf");
            // A member's file offers forwarding on a long press.
            app.See("Chuyển tiếp");
        }

        [Fact]
        public void VideoIsUploadedAsTakenSentAndOpened()
        {
            // The bytes the phone's camera gives, compared later with what the server serves back.
            var video = System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "samples", "hien-truong.mp4"));
            app.LogIn("chutich", "0901000001");
            OpenPrivateChat();
            var before = app.Server.Store.Rows("messages").Count;
            app.Phone.Tap("\uE61A");
            // "Quay phim" records the video.
            app.Phone.Tap("Quay phim");
            // MessageType "2" marks a video.
            app.Until(() => app.Server.Store.Rows("messages").Skip(before).Any(m => (string)m["MessageType"] == "2" && (long)m["groupId"] == 2), "a video message (type 2) should be stored");
            var path = (string)app.Server.Store.Rows("messages").Skip(before).First(m => (string)m["MessageType"] == "2")["Message"];
            // Video paths start "Upload/ChatVideo_", with no leading slash.
            Assert.StartsWith("Upload/ChatVideo_", path);
            using var http = new HttpClient();
            // Because the path has no leading slash, a "/" is added after the website root; the
            // bytes must match what was taken.
            Assert.Equal(video, http.GetByteArrayAsync("http://portal.example/website/" + path).Result);
            // The play overlay opens the viewer.
            app.Phone.Tap("icon_play_overlay.png");
            app.See("# Đính kèm 1/1");
        }

        [Fact]
        public void AMessageIsForwardedToARecentGroupOrToAnyoneFromMore()
        {
            app.LogIn("chutich", "0901000001");
            OpenPrivateChat();
            app.Phone.Hold(Incoming);
            app.Phone.Tap("Chuyển tiếp");
            // The forward page first lists recent groups and people.
            app.See("Nhóm trao đổi gần nhất");
            // The five latest private chats and groups, from the conversation list.
            app.Phone.Tap("Lãnh đạo Quận");
            // Forwarding sends the same text as user 1 into group 1.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == Incoming && (long)m["groupId"] == 1 && (long)m["senderID"] == 1), "the message should be forwarded to group 1");
            // A toast confirms the forward.
            app.See("(toast: Đã chuyển đến Lãnh đạo Quận)");
            app.WaitLoaded();                           // the page takes a tap once its send has ended

            // "More" lists every contact.
            app.Phone.Tap("Xem thêm");
            // "Xem thêm" lists every contact, including user 6, who has no conversation yet.
            app.See("Võ Thị Hạnh");
            app.Phone.Tap("Võ Thị Hạnh");
            // Forwarding to her makes a private conversation.
            app.See("(toast: Đã chuyển đến Võ Thị Hạnh)");
            // Single proves the forward made exactly one private group of users 1 and 6.
            var group = app.Server.Store.Rows("chatgroups").Single(g => (string)g["groupCode"] == "6" && Member(app, (long)g["groupId"], 6) && Member(app, (long)g["groupId"], 1));
            // her row in the chat list opens her chat
            app.Phone.Back(); app.Phone.Back(); app.Phone.Back();
            // Three Backs leave the forward and the chat for the conversation list, which now has
            // her row.
            app.See("- Võ Thị Hạnh");
            app.Phone.Tap("Võ Thị Hạnh");
            app.See(Incoming);
            Send("Chào chị");
            // Both the forwarded message and the new one land in the one group.
            app.Until(() => new[] { Incoming, "Chào chị" }.All(t => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == t && (long)m["groupId"] == (long)group["groupId"])), "to her");
        }

        [Fact]
        public void ADocumentFromTheSearchIsSharedIntoARecentChat()
        {
            // The document's summary is what gets shared as the message text.
            const string summary = "Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026";
            app.LogIn("chutich", "0901000001");
            app.SearchDocuments();
            // Holding a document in the search results offers forwarding.
            app.Phone.Hold(summary);
            app.Phone.Tap("Chuyển tiếp");
            app.See("Nhóm trao đổi gần nhất");
            app.Phone.Tap("Lãnh đạo Quận");
            // The document's summary is stored as user 1's message in group 1.
            app.Until(() => app.Server.Store.Rows("messages").Any(m => (string)m["Message"] == summary && (long)m["groupId"] == 1 && (long)m["senderID"] == 1),
                "the document's summary should be stored in group 1");
            // A toast confirms the share.
            app.See("(toast: Đã chuyển đến Lãnh đạo Quận)");
            app.WaitLoaded();                           // the page takes a tap once its send has ended

            // a share to a person is kept as the recent conversations are read: the next share page lists them
            app.Phone.Tap("Lê Văn Cường");
            // Sharing to a person, user 3, makes or reuses a private conversation.
            app.See("(toast: Đã chuyển đến Lê Văn Cường)");
            app.Phone.Back();
            app.Phone.Hold(summary);
            app.Phone.Tap("Chuyển tiếp");
            // The second share page must list recent people and groups, with no "Không tìm thấy
            // kết quả!" in either list.
            Assert.DoesNotContain("Không tìm thấy kết quả!", app.See("Tổ tuyên truyền")); // both lists, the recent people and groups
        }
    }
}
