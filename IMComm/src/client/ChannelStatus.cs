/*
 * Same four states as IMComm.ChannelStatus, but a separate type, so converting between them needs
 * a cast.
 */
namespace IMComm.client
{
    // SocketChannel 的状态
    public enum ChannelStatus
    {
        createChannel,
        connected,
        online,
        offline
    }
}
