/*
 * QSLED_S mirrors QSLED, but it loads the native communication library from a different relative
 * path and sends to area 1. A static constructor initializes the library once, before first use.
 * SendText creates a library instance, converts the text and "com" plus the port number into
 * zero-terminated ANSI byte arrays, and sends them over the COM port to the screen whose id is the
 * address. It then deletes the instance and returns the library's result code. Exceptions are
 * logged to the Windows event log and rethrown wrapped.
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
    public class QSLED_S
    {
        // 调用Commu.dll动态库
        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint CommuDll_GetLastError(uint InstanceID);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CommuDll_InitDll();

        /// <summary>
        /// Each call yields a fresh instance id, which SendText passes to the send and then to
        /// DelInstance.
        /// </summary>
        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint CommuDll_NewInstance();

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_DelInstance(uint InstanceID);

        /// <summary>
        /// Takes the controller address as bytes. The DW form below takes the same address packed
        /// into a uint.
        /// </summary>
        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SetCommunicateInfoA(uint InstanceID, byte[] strIP, int eControllertype);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SetCommunicateInfoDW(uint InstanceID, uint dwIP, int eControllertype);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddProgram_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint uWidth, uint uHeight);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddArea_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, int x, int y, int w, int h, int areatype);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddArea_SimpleEx(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, int x, int y, int w, int h, int areatype, int bFront);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_Rtf_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] filename, int effectin, int speedin, int remain, int VertAligMode, int bUnicode, int fontsize, uint textcolor);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_String_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] pFontName, int FontPound, int bBold, int bItalic, int bUnderLine, uint TextColor, byte[] pTextContent, int HAlignment, int effectin, int speedin, int remain);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_Picture_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] filename, int effectin, int speedin, int remain);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_Charcode_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, uint TextColor, int fontsize, byte[] TextContent, int TextLen, int effectin, int speedin, int remain);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_AddContent_TickCount_SimpleEx(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] FontName, int FontPound, int bBold, int bItalic, int bUnderLine, uint TextColor, byte[] TextContent, int HAlignment, int StopAfterTargetTime, int TargetYear, int TargetMonth, int TargetDay, int TargetHour, int TargetMinute, int TargetSecond);

        /// <summary>
        /// The Com variant below extends this with a port name, baud rate and screen id.
        /// </summary>
        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendProgramEx_Simple(uint InstanceID, int ScrW, int ScrH, int ColorMode);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendProgramCom_Simple(uint InstanceID, int ScrW, int ScrH, int ColorMode, byte[] strComName, int baudrate, int Screenid);

        /// <summary>
        /// Same as the Com form below, minus the port name, baud rate and screen id. SendText calls
        /// the Com form.
        /// </summary>
        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendCharcodeData(uint InstanceID, int Aid, int colorid, int moveid, byte[] szData);

        [DllImport(@"Lib\QSLED\CommuDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CommuDll_SendCharcodeDataCom(uint InstanceID, int Aid, int colorid, int moveid, byte[] szData, byte[] strComName, int baudrate, int Screenid);

        /// <summary>
        /// Executes a single time, before the class is first touched. A load failure here leaves
        /// the type unusable, and every later access throws TypeInitializationException.
        /// </summary>
        static QSLED_S()
        {
            CommuDll_InitDll();
        }

        public static int SendText(int com, int address,
                                    string text)
        {
            uint nInstance = 0;
            // Needs no initial value: the catch block always throws, so the return is reached only
            // after the send assigned it.
            int ret;

            try
            {
                nInstance = CommuDll_NewInstance();

                // Uses ANSI encoding in the system code page, so characters outside that code page
                // are not sent as written. The library reads both arrays as zero-terminated.
                byte[] contex = Encoding.Default.GetBytes(text + "\0");
                // For example, com 5 produces the bytes of "com5" and a terminating zero.
                byte[] strComName = Encoding.Default.GetBytes("com" + com + "\0");

                // Area 1, colorid 0, moveid 0, at 9600 baud, with the address as the screen id.
                // The send's result is returned.
                ret = CommuDll_SendCharcodeDataCom(nInstance, 1, 0, 0, contex, strComName, 9600, address);
                // Frees the library instance after the send has returned its code.
                CommuDll_DelInstance(nInstance);

            }
            catch (Exception ex)
            {
                // Writes the message to the event log under the "QueuingSystemService" source,
                // then throws a new Exception that keeps the original as inner exception.
                EventLog.WriteEntry("QueuingSystemService", ex.Message);
                throw new Exception(ex.Message, ex);
            }
            // The library's code is passed back to the caller as is.
            return ret;
        }
    }
}
