/*
 * PDC2 declares entry points of a native serial display library and uses them to send one text in
 * a single color. It opens the port at 9600 baud, sends the characters with the color as a
 * separate argument, and closes the port.
 */
using QueuingSystem.Common.Control;
using System;
using System.Runtime.InteropServices;

namespace QueuingSystem.Common.Driver
{
    public class PDC2
    {
        // 功能：打开与PDC2的串口是否正常 
        // 输入：nComPort：串口号（真实的串口号-1） nBaudrate：串口波特率 
        [DllImport(@"DriverLib\PDC2\PD101Ctrl_RZC2.dll", EntryPoint = "pd101a_rzc2_OpenEx", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern int pd_OpenEx(int nComPort, int nBaudrate);

        // 功能：关闭与屏的通信 
        [DllImport(@"DriverLib\PDC2\PD101Ctrl_RZC2.dll", EntryPoint = "pd101a_rzc2_Close", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern void pd_Close();

        // 功能：显示带颜色的一页字符 
        // 输入：nCardId：卡号，szText：要显示的文本，最后必须以两个“0”结尾 
        [DllImport(@"DriverLib\PDC2\PD101Ctrl_RZC2.dll", EntryPoint = "pd101a_rzc2_SendText", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern void pd_SendTextWithColorInfo(int nCardId, char[] szText);

        // 功能：显示同颜色的一页字符 
        // 输入：nCardId：卡号，szText：要显示的文本最后必须以两个“0”结尾，nColor：颜色 
        [DllImport(@"DriverLib\PDC2\PD101Ctrl_RZC2.dll", EntryPoint = "pd101a_rzc2_SendSingleColorText", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern void pd_SendSingleColorText(int nCardId, char[] szText, int nColor);

        /// <summary>
        /// Unlike PD101, no per-character color codes are added. Null or empty text skips opening
        /// the port entirely.
        /// </summary>
        public static void SendText(int port, int card, string text, LedColor color = LedColor.Red)
        {
            try
            {
                string path = string.Empty;
                if (!string.IsNullOrEmpty(text))
                {
                    // A result of -1 from the open call counts as failure, so nothing is sent, but
                    // the close below still runs.
                    if (pd_OpenEx(port, 9600) != -1)
                    {
                        pd_SendSingleColorText(card, text.ToCharArray(),(int)color);
                    }
                    pd_Close();
                }
            }
            catch (Exception e)
            {
                // The finally block still closes the port before this exception leaves the method.
                throw new LEDException(e.Message, e);
            }
            finally
            {
                pd_Close();
            }
        }
    }
}
