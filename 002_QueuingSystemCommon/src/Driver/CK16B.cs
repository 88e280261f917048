/*
 * Sends text to a display at a device address over a serial port by calling a native library under
 * Libs\Drivers\CK16B. Each public call opens the port with the line settings held in the static
 * fields, sends one text command and closes the port again, so no port handle is kept between
 * calls. Exceptions raised during the sequence are rethrown as Control.LEDException with the
 * original as inner exception.
 */
using System;
using System.Runtime.InteropServices;

namespace QueuingSystem.Common.Driver
{
    public class CK16B
    {
        [DllImport(@"Libs\Drivers\CK16B\dlltpzp.dll", EntryPoint = "SendDatafun")]
        private static extern long SendDatafun(int comport, int bps, int address, string senddata, int color, int showMode, int showSpeed, int showTime);

        [DllImport(@"Libs\Drivers\CK16B\dlltpzp.dll", EntryPoint = "picSend")]
        private static extern long picSend(long mm_handle, long address, long commandbyte, string senddata, long color);

        [DllImport(@"Libs\Drivers\CK16B\dlltpzp.dll", EntryPoint = "plainSend")]
        private static extern long plainSend(long mm_handle, long address, long plainnum, Byte plainData, long sendplainDatenum);

        [DllImport(@"Libs\Drivers\CK16B\dlltpzp.dll", EntryPoint = "portOpen")]
        private static extern int portOpen(int com, int bps, Byte par, Byte dbit, Byte sbit);

        [DllImport(@"Libs\Drivers\CK16B\dlltpzp.dll", EntryPoint = "portClose")]
        private static extern int portClose(long mm_handle, long bps, long plainnum, Byte par, Byte dbit, Byte sbit);

        [DllImport(@"Libs\Drivers\CK16B\dlltpzp.dll", EntryPoint = "SendDataZHLine")]
        private static extern int SendDataZHLine(int comport, int bps, int address, string sendData, int color);

        [DllImport(@"Libs\Drivers\CK16B\dlltpzp.dll", EntryPoint = "dataSendgen")]
        private static extern int dataSendgen(int mm_handle, int address, int commandbyte, string sendData, int color, int showMode, int showSpeed, int showTime);

        /// <summary>
        /// Line settings shared by every call; the shown code never changes them, and each is
        /// narrowed to a byte where portOpen takes one.
        /// </summary>
        private static int bps = 9600;
        private static int par = 110;
        private static int dbit = 8;
        private static int sbit = 1;

        public static int Open(int com, int address, string text)
        {
            try
            {
                int iHandle = portOpen(com, bps, (Byte)par, (Byte)dbit, (Byte)sbit);
                // The handle returned by portOpen selects the open port; command byte 1 and the
                // display arguments are fixed literals passed unchanged to the library.
                dataSendgen(iHandle, address, 1, text, 19, 7, 16, 255);
                portClose(iHandle, bps, 0, (Byte)par, (Byte)dbit, (Byte)sbit);
            }
            catch (Exception ex)
            {

                throw new Control.LEDException(ex.Message, ex);
            }
            // Returns 0 once open, send and close have all returned without an exception.
            return 0;
        }

        /// <summary>
        /// Separate from the CK16A lock, so calls to the two classes can overlap; it serializes
        /// SendText here only, and Open does not take it.
        /// </summary>
        public static object locker = new object();
        public static int SendText(int com, int address, string text)
        {
            try
            {
                lock (locker)
                {
                    long iHandle = portOpen(com, bps, (Byte)par, (Byte)dbit, (Byte)sbit);
                    SendDataZHLine((int)com, bps, address, text, 19);
                    portClose(iHandle, bps, 0, (Byte)par, (Byte)dbit, (Byte)sbit);
                }
            }
            catch (Exception ex)
            {

                throw new Control.LEDException(ex.Message, ex);                
            }            
            return 0;
        }
    }
}
