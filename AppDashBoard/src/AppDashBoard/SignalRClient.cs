/*
 * Wraps a SignalR HubConnection to the "chat" hub, sending UserID and Token in the query string.
 * The constructor registers four server callbacks that re-raise as this class's events. It also
 * forwards every connection state change as a PropertyChanged for ConnectionState, so views can
 * bind to it. Callers subscribe to the events and then call Start. RealTimeToServer and
 * SendMessageToServer push data back, and Stop closes the connection.
 */
using AppDashBoard.Models.Chats;
using Microsoft.AspNet.SignalR.Client;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AppDashBoard
{
    public class SignalRClient : INotifyPropertyChanged
    {
        public delegate void DisConnected(string text, int userID);

        public delegate void NewMessage(objdata item);

        public delegate void ReLoadData(string text, long groupId, long userId);

        public delegate void RefreshUser(string text, int userID);

        private HubConnection Connection;

        private IHubProxy ChatHubProxy;

        public SignalRClient(string url, string userID, string token)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("UserID", userID);
            dictionary.Add("Token", token);
            Dictionary<string, string> queryString = dictionary;
            Connection = new HubConnection(url, queryString);
            // The name is given explicitly because CallerMemberName here would report the
            // constructor, not the ConnectionState property.
            Connection.StateChanged += delegate
            {
                OnPropertyChanged("ConnectionState");
            };
            // The proxy and all its handlers are set up in the constructor, before Start is ever
            // called, as the SignalR client expects. Handler parameter types must match what the
            // server sends.
            ChatHubProxy = Connection.CreateHubProxy("chat");
            // Each callback copies its event to a local before the null check, so an unsubscribe
            // between the check and the call cannot cause a null reference.
            ChatHubProxy.On("refreshUser", delegate (string text, int id)
            {
                RefreshUser onRefreshUser = OnRefreshUser;
                if (onRefreshUser != null)
                {
                    onRefreshUser(text, id);
                }
            });
            ChatHubProxy.On("disConnected_hub", delegate (string text, int id)
            {
                DisConnected onDisConnected = OnDisConnected;
                if (onDisConnected != null)
                {
                    onDisConnected(text, id);
                }
            });
            ChatHubProxy.On("reLoadData", delegate (string text, long groupId, long userId)
            {
                ReLoadData onReLoadData = OnReLoadData;
                if (onReLoadData != null)
                {
                    onReLoadData(text, groupId, userId);
                }
            });
            ChatHubProxy.On("newMessage", delegate (objdata item)
            {
                NewMessage onNewMessage = OnNewMessage;
                if (onNewMessage != null)
                {
                    onNewMessage(item);
                }
            });
        }

        public void RealTimeToServer(object item)
        {
            // The Invoke task is not awaited, so send failures never reach the caller. While still
            // connecting, Invoke throws at once, so nothing is sent then.
            if (Connection.State == ConnectionState.Connected)
                ChatHubProxy.Invoke("realTimeData", item);
        }

        /// <summary>
        /// There is no state check here, so calling this before the connection is up can throw to
        /// the caller. The returned task is dropped, so later send failures go unseen.
        /// </summary>
        public void SendMessageToServer(objdata item)
        {
            ChatHubProxy.Invoke("realTimeMessageChat", item);
        }

        /// <summary>
        /// Start's task is not awaited; its progress shows only through ConnectionState and
        /// PropertyChanged.
        /// </summary>
        public void Start()
        {
            Connection.Start();
        }

        public void Stop()
        {
            Connection.Stop();
        }

        /// <summary>
        /// True while connecting, connected or reconnecting; only Disconnected gives false.
        /// </summary>
        public bool IsConnectedOrConnecting => Connection.State != Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected;

        public ConnectionState ConnectionState => Connection.State;

        public event RefreshUser OnRefreshUser;

        public event DisConnected OnDisConnected;

        public event ReLoadData OnReLoadData;

        public event NewMessage OnNewMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
