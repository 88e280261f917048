/*
 * Vs2010Params holds display settings read from a JSON string. PD101 drives a display card through
 * a native serial library: it opens a port at 9600 baud, sends a text and closes the port again.
 * PD101 builds its outgoing text by following each character with the integer value of an
 * LedColor. There are two routes: Add and Clear fill the static Text buffer that ShowAt later
 * sends, while SendText encodes and sends its own string at once under the shared lock. Native
 * failures surface as LEDException.
 */
using System;
using System.Runtime.InteropServices;
using QueuingSystem.Common.Control;
namespace QueuingSystem.Common.Driver
{
    public class Vs2010Params
    {
        public Vs2010Params()
        {
        }
        /// <summary>
        /// Parses the argument as JSON into a second instance and copies all fourteen properties
        /// from it onto this one.
        /// </summary>
        public Vs2010Params(string adress)
        {
            Vs2010Params param = Utils.JsonUtils.JsonDeserialize<Vs2010Params>(adress);
            LocalPort = param.LocalPort;
            Host = param.Host;
            HostPort = param.HostPort;
            ChapterIndex = param.ChapterIndex;
            RegionIndex = param.RegionIndex;
            LeafIndex = param.LeafIndex;
            Text = param.Text;
            Top = param.Top;
            Left = param.Left;
            Width = param.Width;
            Height = param.Height;
            FontColor = param.FontColor;
            FontSize = param.FontSize;
            StopMethod = param.StopMethod;
        }
        public int LocalPort { get; set; }
        public string Host { get; set; }
        public int HostPort { get; set; }
        public int ChapterIndex { get; set; }
        public int RegionIndex { get; set; }
        public int LeafIndex { get; set; }
        public string Text { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string FontColor { get; set; }
        public string FontSize { get; set; }
        public int StopMethod { get; set; }
    }


    public class PD101
    {
        public static object locker = new object();
        [DllImport(@"Libs\Drivers\PD101\PD101Ctrl_RZC2.dll", EntryPoint = "pd101a_rzc2_Open")]
        private static extern void Open(int port, int baudrate);
        [DllImport(@"Libs\Drivers\PD101\PD101Ctrl_RZC2.dll", EntryPoint = "pd101a_rzc2_Close")]
        private static extern void Close();

        [DllImport(@"Libs\Drivers\PD101\PD101Ctrl_RZC2.dll", EntryPoint = "pd101a_rzc2_SendText")]
        private static extern void SendText(int cardid, string text);

        /// <summary>
        /// One buffer shared by every caller: Add appends to it, Clear empties it, and ShowAt sends
        /// it without emptying it, so a second ShowAt resends the same text.
        /// </summary>
        private static string Text;

        public static void Add(string text, LedColor color)
        {

            if (!string.IsNullOrEmpty(text))
            {
                // Each character is followed by the color's integer value, so with a color whose
                // value is 1, "AB" appends "A1B1". Null or empty text leaves the buffer unchanged.
                foreach (var ch in text)
                    Text += Convert.ToString(ch) + (int)color;
            }
        }

        public static void Clear()
        {
            Text = string.Empty;
        }

        public static void ShowAt(int port, int card)
        {
            try
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    Open(port, 9600);
                    SendText(card, Text);
                    Close();
                }
            }
            catch (Exception e)
            {
                // Keeps the native error as the inner exception.
                throw new LEDException(e.Message, e);
            }
            finally
            {
                Close();
            }
        }

        public static void SendText(int port, int card, string text, LedColor color = LedColor.Red)
        {
            try
            {
                // Held around the whole open, send and close, so two callers of SendText cannot
                // interleave on the native port.
                lock (locker)
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        string path = string.Empty;
                        // Uses the same per-character color encoding as Add, but into a local
                        // string, so the shared Text buffer is not touched.
                        foreach (var ch in text)
                            path += Convert.ToString(ch) + (int)color;
                        Open(port, 9600);
                        SendText(card, path);
                        Close();
                    }
                }
            }
            catch (Exception e)
            {
                throw new LEDException(e.Message, e);
            }
            finally
            {
                // Under the lock, so it cannot close a port another call has just opened.
                lock (locker) { Close(); }
            }
        }
    }
}
