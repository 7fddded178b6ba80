// The wireless local net (enWirelessLocalNet, a device API on the iPhone) is stood in by the IP
// local net: both types get the same UDP discovery and TCP sessions on the address and ports of
// the settings (Config/SystemConfig.xml).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Google.ProtocolBuffers;
using RaceProtocol;

namespace CyvoRio
{
    public enum NetworkType
    {
        enIpLocalNet,
        enWirelessLocalNet,
    }

    /// <summary>
    /// The local net of one game, named by a new peer id. A host answers searches for its game over
    /// UDP and takes sessions over TCP; a client searches, reports the hosts found and lost, and
    /// joins one. One thread runs the discovery and accepts sessions, each session has its own;
    /// what they receive waits in a queue for the game's main thread.
    /// </summary>
    public class LocalNet
    {
        /// <summary>
        /// The longest socket wait before a loop looks at its state again.
        /// </summary>
        internal const int PollMicroseconds = 20000;

        public SessionManager SessionManager = new SessionManager();

        internal readonly string PeerId = Guid.NewGuid().ToString("N");
        internal readonly string GameName;
        internal string DisplayName;
        internal long HeartbeatInterval;
        internal long HeartbeatTimeout;
        internal long HeartbeatSince;
        internal volatile bool SendHeartbeat;
        internal volatile bool Running;

        private bool m_Hosting;
        private Socket m_Udp;
        private Socket m_Listener;
        private IPEndPoint m_Discovery;
        private Thread m_Thread;

        /// <summary>
        /// The hosts found: peer id to the session end point and the time last heard.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<IPEndPoint, long>> m_Hosts = new Dictionary<string, KeyValuePair<IPEndPoint, long>>();
        private readonly ConcurrentQueue<Action> m_Inbox = new ConcurrentQueue<Action>();

        internal LocalNet(string gameName)
        {
            GameName = gameName;
        }

        internal static long Now
        {
            get { return Environment.TickCount64; }
        }

        /// <summary>
        /// Hosts the game under the display name; a net that hosts already keeps its sessions.
        /// </summary>
        public void StartServer(string displayName)
        {
            Start(displayName, true);
        }

        /// <summary>
        /// Searches each heartbeat interval, raising MsgPeerBecameAvailable for a host found and
        /// MsgPeerBecameUnavailable for one not heard for the heartbeat timeout.
        /// </summary>
        public void StartClientAndSearchServer(string displayName)
        {
            Start(displayName, false);
        }

        /// <summary>
        /// Stops all the net runs, hosting or searching; each joined session raises
        /// MsgOnPeerDisconnect.
        /// </summary>
        public void StopClient()
        {
            Running = false;
            m_Udp?.Close();
            m_Listener?.Close();
            m_Thread?.Join(1000);
            m_Thread = null;
            List<TcpSession> sessions = SessionManager.All();
            sessions.ForEach(session => session.Close());
            sessions.ForEach(session => session.Join());
        }

        /// <summary>
        /// Joins a host that the search found; the host raises MsgOnPeerConnected.
        /// </summary>
        public void JoinServer(string peerId)
        {
            KeyValuePair<IPEndPoint, long> host;
            bool found;
            lock (m_Hosts)
            {
                found = m_Hosts.TryGetValue(peerId, out host);
            }
            if (!found || !Running)
            {
                UnityEngine.Debug.LogWarning("LocalNet.JoinServer: no host found with peer ID: [" + peerId + "]");
                return;
            }
            new TcpSession(this, new Socket(host.Key.AddressFamily, SocketType.Stream, ProtocolType.Tcp), host.Key, peerId);
        }

        /// <summary>
        /// Queues an action for the game's main thread.
        /// </summary>
        internal void Post(Action action)
        {
            m_Inbox.Enqueue(action);
        }

        /// <summary>
        /// Queues an event of the net, as a message from the peer.
        /// </summary>
        internal void Raise(string peerId, IMessageLite msg)
        {
            Post(() => NetHandlerRegistry.Instance.ProcessMsg(peerId, msg));
        }

        /// <summary>
        /// Queues a message from the peer. On the main thread it is parsed as the type that the
        /// handler of its type name takes; a message nobody handles is dropped.
        /// </summary>
        internal void Receive(string peerId, string typeName, byte[] body)
        {
            Post(() =>
            {
                Delegate handler = NetHandlerRegistry.Instance.FindHandler(typeName);
                if (null == handler)
                {
                    return;
                }
                MethodInfo parse = handler.Method.GetParameters()[1].ParameterType.GetMethod("ParseFrom", new Type[] { typeof(byte[]) });
                IMessageLite msg;
                try
                {
                    msg = (IMessageLite)parse.Invoke(null, new object[] { body });
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.Debug.LogWarning("LocalNet: a bad " + typeName + " from [" + peerId + "]: " + e.InnerException.Message);
                    return;
                }
                NetHandlerRegistry.Instance.ProcessMsg(peerId, msg);
            });
        }

        /// <summary>
        /// Runs the actions queued before the call, on the caller's thread.
        /// </summary>
        internal void Dispatch()
        {
            Action action;
            for (int count = m_Inbox.Count; count > 0 && m_Inbox.TryDequeue(out action); count--)
            {
                action();
            }
        }

        private void Start(string displayName, bool host)
        {
            if (Running && m_Hosting == host)
            {
                return;
            }
            StopClient();
            SystemConfig config = SystemConfig.Instance;
            IPAddress address;
            if (!IPAddress.TryParse(config.NetAddress, out address))
            {
                UnityEngine.Debug.LogError("LocalNet: the settings hold no network address");
                return;
            }
            DisplayName = displayName ?? string.Empty;
            HeartbeatInterval = (long)(config.HeartbeatInterval * 1000);
            HeartbeatTimeout = (long)(config.HeartbeatTimeout * 1000);
            m_Discovery = new IPEndPoint(address, config.DiscoveryPort);
            m_Hosting = host;
            m_Listener = null;
            lock (m_Hosts)
            {
                m_Hosts.Clear();
            }
            try
            {
                m_Udp = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                m_Udp.Bind(host ? m_Discovery : new IPEndPoint(address, 0));
                if (host)
                {
                    m_Listener = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    m_Listener.Bind(new IPEndPoint(address, config.SessionPort));
                    m_Listener.Listen(8);
                }
            }
            catch (SocketException e)
            {
                UnityEngine.Debug.LogError("LocalNet: can't start on " + m_Discovery + ": " + e.Message);
                m_Udp?.Close();
                m_Listener?.Close();
                return;
            }
            Running = true;
            m_Thread = new Thread(Run);
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        /// <summary>
        /// The discovery loop: a client searches and drops the hosts lost; a host answers searches
        /// and accepts sessions.
        /// </summary>
        private void Run()
        {
            byte[] buffer = new byte[1024];
            long lastSearch = long.MinValue / 2;
            while (Running)
            {
                try
                {
                    if (!m_Hosting && Now - lastSearch >= HeartbeatInterval)
                    {
                        lastSearch = Now;
                        DropLostHosts();
                        m_Udp.SendTo(Pack(GameName), m_Discovery);
                    }
                    List<Socket> ready = new List<Socket> { m_Udp };
                    if (m_Hosting)
                    {
                        ready.Add(m_Listener);
                    }
                    Socket.Select(ready, null, null, PollMicroseconds);
                    if (ready.Contains(m_Listener))
                    {
                        new TcpSession(this, m_Listener.Accept(), null, null);
                    }
                    if (ready.Contains(m_Udp))
                    {
                        EndPoint from = new IPEndPoint(m_Discovery.Address, 0);
                        int size = m_Udp.ReceiveFrom(buffer, ref from);
                        OnDatagram(Unpack(buffer, size), (IPEndPoint)from);
                    }
                }
                catch (Exception)
                {
                    // A datagram refused, a malformed one or the net stopping: the loop goes on
                    // while the net runs.
                }
            }
        }

        /// <summary>
        /// A search is [game name]; a host's answer is [game name, peer id, display name, TCP port].
        /// Datagrams of another game are ignored.
        /// </summary>
        private void OnDatagram(string[] parts, IPEndPoint from)
        {
            if (parts.Length == 0 || parts[0] != GameName)
            {
                return;
            }
            if (m_Hosting && parts.Length == 1)
            {
                string tcpPort = ((IPEndPoint)m_Listener.LocalEndPoint).Port.ToString();
                m_Udp.SendTo(Pack(GameName, PeerId, DisplayName, tcpPort), from);
            }
            else if (!m_Hosting && parts.Length == 4)
            {
                IPEndPoint endPoint = new IPEndPoint(from.Address, int.Parse(parts[3]));
                lock (m_Hosts)
                {
                    if (!m_Hosts.ContainsKey(parts[1]))
                    {
                        Raise(parts[1], new MsgPeerBecameAvailable.Builder().SetPeerDisplayName(parts[2]).Build());
                    }
                    m_Hosts[parts[1]] = new KeyValuePair<IPEndPoint, long>(endPoint, Now);
                }
            }
        }

        private void DropLostHosts()
        {
            lock (m_Hosts)
            {
                foreach (string peerId in new List<string>(m_Hosts.Keys))
                {
                    if (Now - m_Hosts[peerId].Value > HeartbeatTimeout)
                    {
                        m_Hosts.Remove(peerId);
                        Raise(peerId, new MsgPeerBecameUnavailable.Builder().Build());
                    }
                }
            }
        }

        internal static byte[] Pack(params string[] parts)
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            Array.ForEach(parts, writer.Write);
            return data.ToArray();
        }

        private static string[] Unpack(byte[] data, int size)
        {
            List<string> parts = new List<string>();
            BinaryReader reader = new BinaryReader(new MemoryStream(data, 0, size));
            while (reader.BaseStream.Position < size)
            {
                parts.Add(reader.ReadString());
            }
            return parts.ToArray();
        }
    }

    public class LocalNetFactory
    {
        private static LocalNetFactory instance = null;
        public static LocalNetFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalNetFactory();
                }
                return instance;
            }
        }

        public LocalNet LocalNet;

        private bool m_SendHeartbeat;

        /// <summary>
        /// Makes the local net of the game: a net of the same game is kept, another is stopped.
        /// Both types get the IP transport.
        /// </summary>
        public void CreateLocalNet(string gameName, NetworkType type)
        {
            if (null != LocalNet && LocalNet.GameName == gameName)
            {
                return;
            }
            LocalNet?.StopClient();
            LocalNet = new LocalNet(gameName);
            SetSendHeartbeat(m_SendHeartbeat);
        }

        /// <summary>
        /// While on, each session sends a heartbeat each interval and ends after the peer's silence
        /// for the heartbeat timeout (both sides turn them on).
        /// </summary>
        public void SetSendHeartbeat(bool isSend)
        {
            m_SendHeartbeat = isSend;
            if (null != LocalNet)
            {
                LocalNet.HeartbeatSince = LocalNet.Now;
                LocalNet.SendHeartbeat = isSend;
            }
        }

        /// <summary>
        /// Hands the messages received since the last call to NetHandlerRegistry, on the caller's
        /// (the game's main) thread; AppMain calls it once a frame.
        /// </summary>
        public void DispatchMessages()
        {
            if (null != LocalNet)
            {
                LocalNet.Dispatch();
            }
        }
    }
}
