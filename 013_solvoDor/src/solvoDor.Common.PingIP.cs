/*
 * Declares interop types for ICMP echo results: a status enum, two structs laid out for native
 * marshaling, and a delegate that receives one echo reply. Both structs use sequential layout with
 * Pack = 1, so no padding is inserted between fields, and the field order and sizes fix the byte
 * layout exactly.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace solvoDor
{
    /// <summary>
    /// Callback shape for handing a single reply to a consumer; the struct is passed by value, so
    /// the receiver gets a copy.
    /// </summary>
    public delegate void ICMPReplyDelegate(ICMP_ECHO_REPLY icmpReply);

    /// <summary>
    /// Inside the solvoDor namespace this enum takes precedence over
    /// System.Net.NetworkInformation.IPStatus, so an unqualified IPStatus here means these uint
    /// codes. Error codes sit above IP_STATUS_BASE (11000), and success is 0.
    /// </summary>
    public enum IPStatus : uint
    {
        IP_STATUS_BASE = 11000,
        IP_SUCCESS = 0,
        IP_BUF_TOO_SMALL = 11001,
        IP_DEST_NET_UNREACHABLE = 11002,
        IP_DEST_HOST_UNREACHABLE = 11003,
        IP_DEST_PROT_UNREACHABLE = 11004,
        IP_DEST_PORT_UNREACHABLE = 11005,
        IP_NO_RESOURCES = 11006,
        IP_BAD_OPTION = 11007,
        IP_HW_ERROR = 11008,
        IP_PACKET_TOO_BIG = 11009,
        IP_REQ_TIMED_OUT = 11010,
        IP_BAD_REQ = 11011,
        IP_BAD_ROUTE = 11012,
        IP_TTL_EXPIRED_TRANSIT = 11013,
        IP_TTL_EXPIRED_REASSEM = 11014,
        IP_PARAM_PROBLEM = 11015,
        IP_SOURCE_QUENCH = 11016,
        IP_OPTION_TOO_BIG = 11017,
        IP_BAD_DESTINATION = 11018,
        IP_ADDR_DELETED = 11019,
        IP_SPEC_MTU_CHANGE = 11020,
        IP_MTU_CHANGE = 11021,
        IP_UNLOAD = 11022,
        IP_ADDR_ADDED = 11023,
        IP_MEDIA_CONNECT = 11024,
        IP_MEDIA_DISCONNECT = 11025,
        IP_BIND_ADAPTER = 11026,
        IP_UNBIND_ADAPTER = 11027,
        IP_DEVICE_DOES_NOT_EXIST = 11028,
        IP_DUPLICATE_ADDRESS = 11029,
        IP_INTERFACE_METRIC_CHANGE = 11030,
        IP_RECONFIG_SECFLTR = 11031,
        IP_NEGOTIATING_IPSEC = 11032,
        IP_INTERFACE_WOL_CAPABILITY_CHANGE = 11033,
        IP_DUPLICATE_IPADD = 11034,
        IP_GENERAL_FAILURE = 11050,
        IP_PENDING = 11255
    }

    /// <summary>
    /// With Pack = 1 the four bytes are followed directly by the pointer, giving 8 bytes in a
    /// 32-bit process and 12 in a 64-bit one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IP_OPTION_INFORMATION
    {
        public byte TTL;             // Time To Live (used for traceroute)
        public byte TOS;             // Type Of Service (usually 0)
        public byte Flags;           // IP header flags (usually 0)
        public byte OptionsSize;     // Size of options data (usually 0, max 40)
        public IntPtr OptionsData;     // Options data buffer
    }

    /// <summary>
    /// The fixed fields take 16 bytes (three 4-byte values and two 2-byte values), followed by the
    /// Data pointer and then the embedded options struct. Status is 4 bytes because the enum's base
    /// type is uint.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ICMP_ECHO_REPLY
    {
        public uint Address;            // replying address
        public IPStatus Status;      // IP Status value
        public uint RoundTripTime;  // in milliseconds
        public ushort DataSize;   // reply data size
        public ushort Reserved;   // reserved
        public IntPtr Data;                // reply data
        public IP_OPTION_INFORMATION Options;  // optional options
    }
}
