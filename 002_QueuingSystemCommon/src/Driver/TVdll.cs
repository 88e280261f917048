/*
 * Structs shaped to match a native layout; C# structs default to sequential layout, so field order
 * and types set the byte layout. TDeviceParam holds rmtHost as an inline 16-character string, and
 * TNotifyParam holds a 512-byte inline buffer. TSenderParam embeds a TDeviceParam by value.
 * Reordering or retyping a field shifts every field after it.
 */
using QueuingSystem.Common.Utils;
using System;
using System.Runtime.InteropServices;

namespace QueuingSystem.Common.Driver
{
    public struct TTimeStamp
    {
        public Int32 time;
        public Int32 date;
    }

    public struct TNotifyParam
    {
        public UInt16 notify;
        public UInt16 command;
        public Int32 result;
        public Int32 status;
        /// <summary>
        /// param and size are private but still part of the layout, so they take space even though
        /// nothing outside can read them.
        /// </summary>
        TSenderParam param;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] buffer;
        UInt32 size;
    };

    /// <summary>
    /// Eight 16-bit fields in the same order as the Win32 SYSTEMTIME structure.
    /// </summary>
    public struct TSystemTime
    {
        public UInt16 wYear;
        public UInt16 wMonth;
        public UInt16 wDayOfWeek;
        public UInt16 wDay;
        public UInt16 wHour;
        public UInt16 wMinute;
        public UInt16 wSecond;
        public UInt16 wMilliseconds;
    }

    public struct TDeviceParam
    {
        public UInt16 devType;
        public UInt16 comSpeed;
        public UInt16 comPort;
        public UInt16 comFlow;
        public UInt16 locPort;
        public UInt16 rmtPort;
        public UInt16 srcAddr;
        public UInt16 dstAddr;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string rmtHost;
        public UInt32 txTimeo;
        public UInt32 txRepeat;
        public UInt32 txMovewin;
        public UInt32 key;
        public Int32 pkpLength;
    }

    public struct TSenderParam
    {
        public TDeviceParam devParam;
        public UInt32 wmHandle;
        public UInt32 wmMessage;
        public UInt32 wmLParam;
        public UInt32 notifyMode;
    }
}
