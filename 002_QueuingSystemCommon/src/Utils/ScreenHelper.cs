/*
 * Reports the primary screen's working area, which excludes docked bars such as the taskbar:
 * whether it is wider than tall, and its width.
 */
using System.Windows.Forms;

namespace QueuingSystem.Common.Utils
{
    public class ScreenHelper
    {
        public static bool IsLandScape
        {
            get
            {
                // A square area counts as not landscape.
                if (Screen.PrimaryScreen.WorkingArea.Width > Screen.PrimaryScreen.WorkingArea.Height)
                {
                    return true;
                }
                return false;
            }
        }

        public static int WorkingAreaWidth
        {
            get { return Screen.PrimaryScreen.WorkingArea.Width; }
        }
    }
}
