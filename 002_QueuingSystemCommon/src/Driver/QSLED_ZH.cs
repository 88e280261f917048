/*
 * Drives a serial-connected LED display through a native library loaded from
 * Lib\QSLED\CommuDll.dll, declaring its exported functions with the cdecl convention. The static
 * constructor initialises the library once, before the first use of any static member, so every
 * later call finds it ready. SendText is the one managed entry point: it opens a library instance,
 * turns the text and the port name into zero-terminated bytes in the system default code page, and
 * sends them as character-code data over the serial port at 9600 baud to the given screen address.
 * It then deletes the instance and returns the library's result code unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace QueuingSystem.Common.Driver {
    /// <summary>
    /// QSLED LED显示屏驱动(CommuDll动态链接库封装)
    /// </summary>
    public class QSLED_ZH {
        #region CommuDll_ LED驱动导出函数(驱动动态链接库通信函数)
        /// <summary>
        /// Takes an instance ID as returned by CommuDll_NewInstance, so it only applies while that
        /// instance exists.
        /// </summary>
        [DllImport("Lib\\QSLED\\CommuDll.dll",CallingConvention = CallingConvention.Cdecl, CharSet =  CharSet.Auto,EntryPoint = "CommuDll_GetLastError")]
        public unsafe static extern uint CommuDll_GetLastError(uint InstanceID);

        
        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_InitDll")]
        public unsafe static extern void CommuDll_InitDll();

        /// <summary>
        /// Returns the instance ID that every other call here takes as its first argument; each ID
        /// is released with CommuDll_DelInstance once the work on it is done.
        /// </summary>
        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_NewInstance")]
        public unsafe static extern uint CommuDll_NewInstance();

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_DelInstance")]
        public unsafe static extern int CommuDll_DelInstance(uint InstanceID);

        /// <summary>
        /// Both variants set where an instance communicates: the A form takes the address as a byte
        /// array, the DW form as one unsigned 32-bit value.
        /// </summary>
        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_SetCommunicateInfoA")]
        public unsafe static extern int CommuDll_SetCommunicateInfoA(uint InstanceID, byte[] strIP, int eControllertype);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_SetCommunicateInfoDW")]
        public unsafe static extern int CommuDll_SetCommunicateInfoDW(uint InstanceID, uint dwIP, int eControllertype);

        /// <summary>
        /// The byte-array parameters here and below reach native code as raw buffers, so the caller
        /// must encode strings and zero-terminate them, as SendText does.
        /// </summary>
        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddProgram_Simple")]
        public unsafe static extern int CommuDll_AddProgram_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint uWidth, uint uHeight);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddArea_Simple")]
        public unsafe static extern int CommuDll_AddArea_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, int x, int y, int w, int h, int areatype);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddArea_SimpleEx")]
        public unsafe static extern int CommuDll_AddArea_SimpleEx(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, int x, int y, int w, int h, int areatype, int bFront);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddContent_Rtf_Simple")]
        public unsafe static extern int CommuDll_AddContent_Rtf_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] filename, int effectin, int speedin, int remain, int VertAligMode, int bUnicode, int fontsize, uint textcolor);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddContent_String_Simple")]
        public unsafe static extern int CommuDll_AddContent_String_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] pFontName, int FontPound, int bBold, int bItalic, int bUnderLine, uint TextColor, byte[] pTextContent, int HAlignment, int effectin, int speedin, int remain);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddContent_Picture_Simple")]
        public unsafe static extern int CommuDll_AddContent_Picture_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] filename, int effectin, int speedin, int remain);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddContent_Charcode_Simple")]
        public unsafe static extern int CommuDll_AddContent_Charcode_Simple(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, uint TextColor, int fontsize, byte[] TextContent, int TextLen, int effectin, int speedin, int remain);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_AddContent_TickCount_SimpleEx")]
        public unsafe static extern int CommuDll_AddContent_TickCount_SimpleEx(uint InstanceID, int bReplaceIfExist, uint pid, uint aid, uint cid, byte[] FontName, int FontPound, int bBold, int bItalic, int bUnderLine, uint TextColor, byte[] TextContent, int HAlignment, int StopAfterTargetTime, int TargetYear, int TargetMonth, int TargetDay, int TargetHour, int TargetMinute, int TargetSecond);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_SendProgramEx_Simple")]
        public unsafe static extern int CommuDll_SendProgramEx_Simple(uint InstanceID, int ScrW, int ScrH, int ColorMode); 

        /// <summary>
        /// Unlike CommuDll_SendProgramEx_Simple, this variant also takes a serial port name, a baud
        /// rate and a screen ID, the same three values SendText passes to
        /// CommuDll_SendCharcodeDataCom.
        /// </summary>
        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_SendProgramCom_Simple")]
        public unsafe static extern int CommuDll_SendProgramCom_Simple(uint InstanceID, int ScrW, int ScrH, int ColorMode, byte[] strComName, int baudrate, int Screenid);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_SendCharcodeData")]
        public unsafe static extern int CommuDll_SendCharcodeData(uint InstanceID, int Aid, int colorid, int moveid, byte[] szData);

        [DllImport("Lib\\QSLED\\CommuDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, EntryPoint = "CommuDll_SendCharcodeDataCom")]
        public unsafe static extern int CommuDll_SendCharcodeDataCom(uint InstanceID, int Aid, int colorid, int moveid, byte[] szData, byte[] strComName, int baudrate, int Screenid);
        #endregion
    
        /// <summary>
        /// A static constructor runs once per application domain; if CommuDll_InitDll throws, for
        /// example because the DLL cannot be loaded, the type stays unusable and every later use of
        /// QSLED_ZH throws a TypeInitializationException.
        /// </summary>
        static QSLED_ZH() {
            // LED初始化
            CommuDll_InitDll();
        }

        /// <summary>
        ///     发送文本
        /// </summary>
        /// <param name="com">串口号</param>
        /// <param name="address">屏地址</param>
        /// <param name="text">文本</param>
        /// <return> <see cref="int" /> </return>
        /// <exception cref="Exception"> <see cref="Exception" />. </exception>
        public static int SendText(int com, int address, string text) {
            int rect;
            try {
                    // Each send creates its own instance and deletes it right afterwards, so no
                    // instance is kept between calls.
                    uint classHandler = QSLED_ZH.CommuDll_NewInstance();

                    // The library reads both as zero-terminated strings.
                    byte[] entity = Encoding.Default.GetBytes(text + "\0");

                    // 串口发送
                    String com_str="com"+com;
                    // The port name is built from the number, so com 3 gives the bytes of "com3"
                    // followed by a zero byte.
                    byte[] com_byte = Encoding.Default.GetBytes(com_str + "\0");
                    // Area, colour and movement IDs are all passed as 0, the baud rate is fixed at
                    // 9600, and the screen address goes in as the screen ID; the library's return
                    // value becomes the method's result.
                    rect = QSLED_ZH.CommuDll_SendCharcodeDataCom(classHandler, 0, 0, 0, entity, com_byte,9600, address);
                    CommuDll_DelInstance(classHandler);
            }
            catch(Exception ex) {
                // The failure is written to the Windows event log under the source name
                // QueuingSystemService before it is rethrown.
                System.Diagnostics.EventLog.WriteEntry("QueuingSystemService", ex.Message);
                // The new exception keeps the original as its inner exception, so callers still
                // see the underlying type and stack.
                throw new Exception(ex.Message, ex);
            }
            // The native result is returned as is; the library defines what it means, and nothing
            // here checks it.
            return rect;
        }
    }
}
