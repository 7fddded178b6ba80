namespace CyvoRio
{
    /// <summary>
    /// A message handler: the peer the message came from and the message.
    /// </summary>
    public delegate void Handler<T>(string peerId, T msg);
}
