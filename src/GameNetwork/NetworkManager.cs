using System.Collections.Generic;
using CyvoRio;
using RaceProtocol;
using UnityEngine;
using Google.ProtocolBuffers;

namespace GameNetwork
{
    /// <summary>
    /// Network connection management：local connection/server connection (radio)/client connection
    /// including establish connection/exit connection/receipt of messages/send messages
    /// </summary>
    public class NetworkManager
    {
        private const string GameName = "MoleKart"; 

        /// <summary>
        /// When set, the next peer-disconnect message is swallowed and the flag resets, so it
        /// suppresses exactly one disconnect.
        /// </summary>
        public bool notDealPeerDisconnected;

        /// <summary>
        /// Initializes a new instance of the <see cref="GameNetwork.NetworkManager"/> class privately.
        /// </summary>
        private NetworkManager()
        {
            // A new instance starts standalone with empty peer fields, the same state the stop
            // methods return to.
            this.ConnectionType = (int)ConnectType.eCT_StandAlone;
            this.ClientPeerId = string.Empty;
            this.ClientPeerName = string.Empty;
            this.ServerPeerId = string.Empty;
            this.ServerPeerName = string.Empty;
            this.RecvNowTime = string.Empty;

            this.AvailableServers = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static NetworkManager Instance
        {
            get
            {
                return Nested.Instance;
            }
        }

        /// <summary>
        /// Gets or sets the type of the connection (Local/Server/Client...).
        /// </summary>
        /// <value>The type of the connection.</value>
        public int ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the client peer identifier.
        /// </summary>
        /// <value>The client peer identifier.</value>
        public string ClientPeerId { get; set; }

        /// <summary>
        /// Gets or sets the name of the client peer.
        /// </summary>
        /// <value>The name of the client peer.</value>
        public string ClientPeerName { get; set; }

        /// <summary>
        /// Gets or sets the server peer identifier.
        /// </summary>
        /// <value>The server peer identifier.</value>
        public string ServerPeerId { get; set; }

        /// <summary>
        /// Gets or sets the name of the server peer.
        /// </summary>
        /// <value>The name of the server peer.</value>
        public string ServerPeerName { get; set; }

        public string RecvNowTime { get; set; }

        public Dictionary<string, string> AvailableServers { get; set; }

        /// <summary>
        /// Gets a value indicating whether this network is a server.
        /// </summary>
        /// <value><c>true</c> if this instance is server; otherwise, <c>false</c>.</value>
        public bool IsServer
        {
            get
            {
                return (int)ConnectType.eCT_Server == this.ConnectionType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this network is a client.
        /// </summary>
        /// <value><c>true</c> if this instance is client; otherwise, <c>false</c>.</value>
        public bool IsClient
        {
            get
            {
                return (int)ConnectType.eCT_Client == this.ConnectionType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this network is standalone mode.
        /// </summary>
        /// <value><c>true</c> if this instance is standalone mode; otherwise, <c>false</c>.</value>
        public bool IsStandAlone
        {
            get
            {
                return (int)ConnectType.eCT_StandAlone == this.ConnectionType;
            }
        }

        /// <summary>
        /// Init wireless connection.
        /// </summary>
        public void Init()
        {
            // Only the iPhone player probes the wireless network, starting a search and stopping
            // it at once; other platforms skip this and keep the network flagged available.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                LocalNetFactory.Instance.CreateLocalNet(GameName, NetworkType.enWirelessLocalNet);
                string displayName = LocalUserConfig.Instance.userName;
                LocalNetFactory.Instance.LocalNet.StartClientAndSearchServer(displayName);
                LocalNetFactory.Instance.LocalNet.StopClient();
                isNetworkAvailable = true;
            }
        }

        /// <summary>
        /// Starts the server.
        /// </summary>
        public void StartServer()
        {
            UnityEngine.Debug.Log("NetworkManager: start server!");

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                LocalNetFactory.Instance.CreateLocalNet(GameName, NetworkType.enWirelessLocalNet);
            }
            else
            {
                LocalNetFactory.Instance.CreateLocalNet(GameName, NetworkType.enIpLocalNet);
            }

            // The connection type is set only after the local net is started, so IsServer stays
            // false while startup runs.
            LocalNetFactory.Instance.LocalNet.StartServer(LocalUserConfig.Instance.userName);
            this.ConnectionType = (int)ConnectType.eCT_Server;

            // These registrations pair with the unregistrations in StopServer; calling StartServer
            // twice is harmless because the registry does not duplicate a handler.
            NetHandlerRegistry.Instance.RegistHandler<MsgOnPeerConnected>(OnPeerConnected);
            NetHandlerRegistry.Instance.RegistHandler<MsgOnPeerDisconnect>(OnPeerDisconnected);
            NetHandlerRegistry.Instance.RegistHandler<MsgNowTime>(OnRecvTime);
            NetHandlerRegistry.Instance.RegistHandler<MsgIntoBackground>(OnOtherIntoBackground);
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public void StopServer()
        {
            // Stopping is ignored unless this instance is a server, so calling it in the wrong
            // mode leaves handlers and state unchanged.
            if ((int)ConnectType.eCT_Server != this.ConnectionType)
            {
                return;
            }

            UnityEngine.Debug.Log("Netowrkmanager:StopServer()");

            NetHandlerRegistry.Instance.UnregistHandler<MsgOnPeerConnected>(OnPeerConnected);
            NetHandlerRegistry.Instance.UnregistHandler<MsgOnPeerDisconnect>(OnPeerDisconnected);
            NetHandlerRegistry.Instance.UnregistHandler<MsgNowTime>(OnRecvTime);
            NetHandlerRegistry.Instance.UnregistHandler<MsgIntoBackground>(OnOtherIntoBackground);
            LocalNetFactory.Instance.LocalNet.StopClient();

            AvailableServers.Clear();
            this.ConnectionType = (int)ConnectType.eCT_StandAlone;
            this.ServerPeerId = string.Empty;
            this.ServerPeerName = string.Empty;
            this.ClientPeerId = string.Empty;
            this.ClientPeerName = string.Empty;
            this.RecvNowTime = string.Empty;

        }

        /// <summary>
        /// Starts the client.
        /// </summary>
        public void StartClient()
        {
            UnityEngine.Debug.Log("NetworkManager: StartClient()");

            // Unlike StartServer, the client mode is set before the local net is created and
            // before the search starts.
            this.ConnectionType = (int)ConnectType.eCT_Client;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                LocalNetFactory.Instance.CreateLocalNet(GameName, NetworkType.enWirelessLocalNet);
            }
            else
            {
                LocalNetFactory.Instance.CreateLocalNet(GameName, NetworkType.enIpLocalNet);
            }

            string displayName = LocalUserConfig.Instance.userName;

            NetHandlerRegistry.Instance.RegistHandler<MsgPeerBecameAvailable>(OnPeerBecameAvailable);
            NetHandlerRegistry.Instance.RegistHandler<MsgPeerBecameUnavailable>(OnPeerBecameUnavailable);
            NetHandlerRegistry.Instance.RegistHandler<MsgOnPeerDisconnect>(OnPeerDisconnected);

            NetHandlerRegistry.Instance.RegistHandler<MsgNowTime>(OnRecvTime);
            NetHandlerRegistry.Instance.RegistHandler<MsgIntoBackground>(OnOtherIntoBackground);
            // The search starts after the discovery handlers are registered, so hosts found
            // straight away still reach AvailableServers.
            LocalNetFactory.Instance.LocalNet.StartClientAndSearchServer(displayName);
        }

        /// <summary>
        /// Stops the client.
        /// </summary>
        public void StopClient()
        {
            if ((int)ConnectType.eCT_Client != this.ConnectionType)
                return;

            UnityEngine.Debug.Log("NetworkManager:StopClient()");

            NetHandlerRegistry.Instance.UnregistHandler<MsgPeerBecameAvailable>(OnPeerBecameAvailable);
            NetHandlerRegistry.Instance.UnregistHandler<MsgPeerBecameUnavailable>(OnPeerBecameUnavailable);
            NetHandlerRegistry.Instance.UnregistHandler<MsgOnPeerDisconnect>(OnPeerDisconnected);
            NetHandlerRegistry.Instance.UnregistHandler<MsgNowTime>(OnRecvTime);
            NetHandlerRegistry.Instance.UnregistHandler<MsgIntoBackground>(OnOtherIntoBackground);
            // Handlers are unregistered before the client stops, so disconnect messages raised
            // while stopping are not handled.
            LocalNetFactory.Instance.LocalNet.StopClient();
            AvailableServers.Clear();
            this.ConnectionType = (int)ConnectType.eCT_StandAlone;
            this.ServerPeerId = string.Empty;
            this.ServerPeerName = string.Empty;
            this.ClientPeerId = string.Empty;
            this.ClientPeerName = string.Empty;
            this.RecvNowTime = string.Empty;

        }

        /// <summary>
        /// Clients join the server.
        /// </summary>
        /// <param name="peerId">Peer identifier.</param>
        public void ClientJoinServer(string peerId)
        {
            LocalNetFactory.Instance.LocalNet.JoinServer(peerId);
        }

        /// <summary>
        /// Broadcasts the message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="reliable">If set to <c>true</c> reliable.</param>
        public bool BroadCastMessage(IMessageLite message, bool reliable)
        {
            return LocalNetFactory.Instance.LocalNet.SessionManager.BroadCastMsgPacket(message, reliable);
        }

        /// <summary>
        /// Broadcasts the message except.
        /// </summary>
        /// <returns><c>true</c>, if message except was broadcasted, <c>false</c> otherwise.</returns>
        /// <param name="message">Message.</param>
        /// <param name="excludedPeerId">Excluded peer identifier.</param>
        public bool BroadCastMessageExcept(IMessageLite message, string excludedPeerId, bool reliable)
        {
            return LocalNetFactory.Instance.LocalNet.SessionManager.BroadCastMsgPacketExcept(message, excludedPeerId, reliable);
        }

        /// <summary>
        /// Sends the message to peer.
        /// </summary>
        /// <param name="peerId">Peer identifier.</param>
        /// <param name="message">Message.</param>
        public bool SendMessageToPeer(string peerId, IMessageLite message)
        {
            // Sends to one peer always go out reliable; a missing session logs a warning and
            // returns false instead of throwing.
            ISession session = LocalNetFactory.Instance.LocalNet.SessionManager.FindSessionByPeerId(peerId);
            if (null == session)
            {
                UnityEngine.Debug.LogWarning("SendMessageToPeer: can't find session with peer ID: [" + peerId + "]");
                return false;
            }

            return session.Send(message, true);
        }

        /// <summary>
        /// Raises the peer became available event.
        /// </summary>
        /// <param name="peerId">Peer identifier.</param>
        /// <param name="message">Message.</param>
        private void OnPeerBecameAvailable(string peerId, MsgPeerBecameAvailable message)
        {
            // A host reported twice keeps the display name from its first report.
            if (!AvailableServers.ContainsKey(peerId))
            {
                AvailableServers.Add(peerId, message.PeerDisplayName);
            }
        }

        /// <summary>
        /// Raises the peer became unavailable event.
        /// </summary>
        /// <param name="peerId">Peer identifier.</param>
        /// <param name="message">Message.</param>
        private void OnPeerBecameUnavailable(string peerId, MsgPeerBecameUnavailable message)
        {
            // Removing an unknown peer is a no-op for Dictionary.Remove.
            AvailableServers.Remove(peerId);
        }

        /// <summary>
        /// Raises the peer connected event.
        /// </summary>
        /// <param name="peerId">Peer identifier.</param>
        /// <param name="message">Message.</param>
        public void OnPeerConnected(string peerId, MsgOnPeerConnected message)
        {
            UnityEngine.Debug.Log("NetworkManager.OnPeerConnected: peerId=[" + peerId + "]");

            this.ClientPeerId = peerId;
            this.ClientPeerName = message.PeerDisplayName;
        }

        /// <summary>
        /// Raises the peer disconnected event.
        /// </summary>
        /// <param name="peerId">Peer identifier.</param>
        /// <param name="message">Message.</param>
        private void OnPeerDisconnected(string peerId, MsgOnPeerDisconnect message)
        {
            if (this.notDealPeerDisconnected)
            {
                this.notDealPeerDisconnected = false;
                return;
            }

            // Disconnects while in either waiting scene are ignored, and the client peer fields
            // are kept.
            if (SceneManager.Instance.CurGameSceneId == (int)SceneId.GameInvitedWaitScene ||
                SceneManager.Instance.CurGameSceneId == (int)SceneId.GameWaitScene)
            {
                return;
            }

            UnityEngine.Debug.Log("NetworkManager.OnPeerDisconnected: peerId=[" + peerId + "]");

            // uint.MaxValue from GetPlayerId marks a peer that is not in the room, so its
            // disconnect does not end the match.
            if (GameDataManager.Instance.GetPlayerId(peerId) == uint.MaxValue)
            {
                UnityEngine.Debug.Log("this peerid not int room peerId=[" + peerId + "]");
                return;
            }

            // While this app is in the background the match is not quit, but the client peer
            // fields are still cleared.
            if (!AppMain.Instance.isIntoBackground)
            {
                AppMain.Instance.QuitOnlineGame(AppMain.Instance.ShowOtherDisconnectedAlert);
            }

            this.ClientPeerId = string.Empty;
            this.ClientPeerName = string.Empty;
        }

        ///<summary>
        /// 设置是否发送心跳包
        /// </summary>
        public void SetSendHeartbeat(bool isSend)
        {
            LocalNetFactory.Instance.SetSendHeartbeat(isSend);
        }

        /// <summary>
        /// 接收服务器发来的时间
        /// </summary>
        /// <param name="peerId">Peer identifier</param>
        /// <param name="message">Message.</param>
        private void OnRecvTime(string peerId, MsgNowTime message)
        {
            this.RecvNowTime = message.NowTime;
        }

        private void OnOtherIntoBackground(string peerId, MsgIntoBackground message)
        {
            // The other player going to the background ends the match with the same alert as a
            // disconnect.
            AppMain.Instance.QuitOnlineGame(AppMain.Instance.ShowOtherDisconnectedAlert);
        }

        /// <summary>
        /// Starts true, so platforms that never run Init report the network as available.
        /// </summary>
        private bool isNetworkAvailable = true;//联网是否成功

        public bool IsNetworkAvailable
        {
            get
            {
                return isNetworkAvailable;
            }
            set
            {
                isNetworkAvailable = value;
            }
        }
        /// <summary>
        /// Nested private class for singleton.
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// The empty static constructor stops the type being marked beforefieldinit, so the
            /// instance is created on first access to Instance and not earlier.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules",
                "SA1409:RemoveUnnecessaryCode",
                Justification = "ForSingleton")]
            static Nested()
            {
            }

            /// <summary>
            /// The instance.
            /// </summary>
            internal static readonly NetworkManager Instance = new NetworkManager();
        }
    }
}
