/*
 * Imports the user32 functions that move the mouse cursor and read its screen position into a
 * Point.
 */
using System.Runtime.InteropServices;

namespace QueuingSystem.Common.Utils
{
    public class WinAPIHelper
    {
        [DllImport("User32", EntryPoint = "SetCursorPos")]
        public static extern void SetCursorPos(int x, int y);

        /// <summary>
        /// Returns false when the position could not be read.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetCursorPos")]
        public static extern bool GetCursorPos(ref System.Drawing.Point lpPoint);
    }
}
