/*
 * Four states, numbered 0 to 3 in declaration order.
 */
namespace IMComm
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
