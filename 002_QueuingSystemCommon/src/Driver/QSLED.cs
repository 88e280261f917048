/*
 * QSLED binds a native communication library with the Cdecl convention and sends a line of text to
 * a display over a COM port. The static constructor initializes the library once, before the class
 * is first used. SendText then creates a library instance, encodes the text and the port name as
 * zero-terminated ANSI byte arrays, sends them to area 2 of the screen chosen by address, and
 * deletes the instance. Of the declared entry points, SendText calls three and the static
 * constructor one. Errors are written to the Windows event log and rethrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using QueuingSystem.Common.Utils;
using System.Text;

namespace QueuingSystem.Common.Driver
{
    /// <summary>
    /// 利亚德红色单色LED
    /// </summary>
    public class QSLED
    {
        // 调用Commu.dll动态库
        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint CommuDll_GetLastError(uint InstanceID);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CommuDll_InitDll();

        /// <summary>
        /// Returns an instance id that the later calls take as their first argument, until
        /// DelInstance releases it.
        /// </summary>
        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint CommuDll_NewInstance();

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_DelInstance(uint InstanceID);

        /// <summary>
        /// Takes the controller address as a byte array, while the DW variant below takes it as a
        /// uint.
        /// </summary>
        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SetCommunicateInfoA(uint InstanceID, byte[] strIP, int eControllertype);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SetCommunicateInfoDW(uint InstanceID, uint dwIP, int eControllertype);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddProgram_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint uWidth, uint uHeight);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddArea_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, int x, int y, int w, int h, int areatype);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddArea_SimpleEx(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, int x, int y, int w, int h, int areatype, int bFront);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_Rtf_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] filename, int effectin, int speedin, int remain, int VertAligMode, int bUnicode, int fontsize, uint textcolor);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_String_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] pFontName, int FontPound, int bBold, int bItalic, int bUnderLine, uint TextColor, byte[] pTextContent, int HAlignment, int effectin, int speedin, int remain);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_Picture_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] filename, int effectin, int speedin, int remain);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_Charcode_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, uint TextColor, int fontsize, byte[] TextContent, int TextLen, int effectin, int speedin, int remain);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_TickCount_SimpleEx(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] FontName, int FontPound, int bBold, int bItalic, int bUnderLine, uint TextColor, byte[] TextContent, int HAlignment, int StopAfterTargetTime, int TargetYear, int TargetMonth, int TargetDay, int TargetHour, int TargetMinute, int TargetSecond);

        /// <summary>
        /// The Com variant below takes the same screen size and color mode, plus a port name, baud
        /// rate and screen id.
        /// </summary>
        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendProgramEx_Simple(uint InstanceID, int ScrW, int ScrH, int ColorMode);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendProgramCom_Simple(uint InstanceID, int ScrW, int ScrH, int ColorMode, byte[] strComName, int baudrate, int Screenid);

        /// <summary>
        /// SendCharcodeDataCom below takes the same arguments, plus port name, baud rate and screen
        /// id. SendText uses that form.
        /// </summary>
        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendCharcodeData(uint InstanceID, int Aid, int colorid, int moveid, byte[] szData);

        [DllImport(@"Libs\Drivers\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendCharcodeDataCom(uint InstanceID, int Aid, int colorid, int moveid, byte[] szData, byte[] strComName, int baudrate, int Screenid);

        /// <summary>
        /// Runs once, before the first use of the class. If the library cannot be loaded here, the
        /// type fails to initialize, and every later use of QSLED throws
        /// TypeInitializationException.
        /// </summary>
        static QSLED()
        {
            CommuDll_InitDll();
        }

        public static int SendText(int com, int address, 
                                    string text)
        {
            uint nInstance = 0;
            // Left unassigned here. It is set on every path that reaches the return, because the
            // catch block always throws.
            int ret;

            try
            {
                nInstance = CommuDll_NewInstance();

                // Text is encoded in the system's ANSI code page, so characters outside that code
                // page are not sent as written. The library reads both arrays as zero-terminated.
                byte[] contex = Encoding.Default.GetBytes(text + "\0");
                // For com 3, this yields the bytes of "com3" followed by a zero byte.
                byte[] strComName = Encoding.Default.GetBytes("com" + com + "\0");

                // Sends to area 2, with colorid 0 and moveid 0, at 9600 baud. The send's result is
                // returned.
                ret = CommuDll_SendCharcodeDataCom(nInstance, 2, 0, 0, contex, strComName, 9600, address);
                // Releases the instance created above once the send has returned.
                CommuDll_DelInstance(nInstance);

            }
            catch (Exception ex)
            {
                // Logs the message under the "QueuingSystemService" source, then rethrows a plain
                // Exception with the same message and the original as inner exception.
                EventLog.WriteEntry("QueuingSystemService", ex.Message);
                throw new Exception(ex.Message, ex);
            }
            // Returns the library's result code unchanged. The method does not interpret it.
            return ret;
        }
    }
}
