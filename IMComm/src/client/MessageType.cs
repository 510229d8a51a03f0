/*
 * Defines the fixed set of IM message kinds as shared instances. Each instance carries its request
 * or response role, its numeric code, and the code of its counterpart. A request can therefore
 * find the response type it expects, and a code read off the wire can be turned back into an
 * instance.
 */
using System.Runtime.CompilerServices;

namespace IMComm.client
{
    public class MessageType
    {
        /// <summary>
        /// The *Value constants repeat the codes as compile-time values, which can be used as
        /// switch labels.
        /// </summary>
        public const int KICKOUTValue = 0;
        public const int CONNECTValue = 1;
        public const int CONACKValue = 2;
        public const int PUBLISHValue = 3;
        public const int PUBACKValue = 4;
        public const int PUSHSUBSValue = 5;
        public const int PUSHACKValue = 6;
        public const int ONLINEREQValue = 7;
        public const int ONLINERESPValue = 8;
        public const int OFFLINEREQValue = 9;
        public const int OFFLINERESPValue = 10;
        public const int FILEOPERREQValue = 11;
        public const int FILEOPERRESPValue = 12;
        public const int PINGREQValue = 13;
        public const int PINGRESPValue = 14;
        public static MessageType KICKOUT = new MessageType(PacketType.Response, 0, 0);
        public static MessageType CONNECT = new MessageType(PacketType.Request, 1, 2);
        public static MessageType CONACK = new MessageType(PacketType.Response, 2, 1);
        /// <summary>
        /// The third argument is the counterpart's code: PUBLISH (3) maps to 4, so
        /// PUBLISH.getMapMessageType() returns PUBACK. KICKOUT maps to itself.
        /// </summary>
        public static MessageType PUBLISH = new MessageType(PacketType.Request, 3, 4);
        public static MessageType PUBACK = new MessageType(PacketType.Response, 4, 3);
        public static MessageType PUSHSUBS = new MessageType(PacketType.Request, 5, 6);
        public static MessageType PUSHACK = new MessageType(PacketType.Response, 6, 5);
        public static MessageType ONLINEREQ = new MessageType(PacketType.Request, 7, 8);
        public static MessageType ONLINERESP = new MessageType(PacketType.Response, 8, 7);
        public static MessageType OFFLINEREQ = new MessageType(PacketType.Request, 9, 10);
        public static MessageType OFFLINERESP = new MessageType(PacketType.Response, 10, 9);
        public static MessageType FILEOPERREQ = new MessageType(PacketType.Request, 11, 12);
        public static MessageType FILEOPERRESP = new MessageType(PacketType.Response, 12, 11);
        public static MessageType PINGREQ = new MessageType(PacketType.Request, 13, 14);
        public static MessageType PINGRESP = new MessageType(PacketType.Response, 14, 13);

        /// <summary>
        /// The array is indexed by code, so its order must match codes 0 to 14. It must also stay
        /// below the instance fields, because static initializers run in text order; moved above
        /// them, it would hold only nulls.
        /// </summary>
        private static MessageType[] TYPEARRAY = {
                KICKOUT, CONNECT, CONACK,
                PUBLISH, PUBACK, PUSHSUBS,
                PUSHACK, ONLINEREQ, ONLINERESP,
                OFFLINEREQ, OFFLINERESP,
                FILEOPERREQ, FILEOPERRESP,
                PINGREQ, PINGRESP, null
        };

        private PacketType packetType;

        private int type;

        private int mapType;

        private MessageType(PacketType packetType, int type, int mapType)
        {
            this.packetType = packetType;
            this.type = type;
            this.mapType = mapType;
        }

        public PacketType getPacketType()
        {
            return this.packetType;
        }

        public int getType()
        {
            return this.type;
        }

        public int getMapType()
        {
            return this.mapType;
        }

        public MessageType getMapMessageType()
        {
            return TYPEARRAY[this.mapType];
        }

        /// <summary>
        /// Index 15 is null, so toMessageType(15) returns null, while any code below 0 or above 15
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static MessageType toMessageType(int type)
        {
            return TYPEARRAY[type];
        }
    }
}
