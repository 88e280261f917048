/*
 * Describes one screen area by its position, size, background color and a numbered label, and
 * copies itself by a JSON round trip through JsonUtils.
 */
using QueuingSystem.Common.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QueuingSystem.Common.Entity
{
    /// <summary>
    /// 系统识别到的物理屏幕以及可以设置到的屏幕
    /// </summary>
    [Serializable]
    public class PhysicalScreen
    {
        private int _index;

        public PhysicalScreen()
        {
            this.Location = new Point(0 , 0);
            // The default area is a strip 64 px tall across the full width of the primary screen's
            // working area, placed at (0, 0).
            this.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, Convert.ToInt32(64));
            this.BackColor = Color.Black;
        }

        /// <summary>
        /// 显示虚拟屏幕的位置
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// 虚拟屏幕大小
        /// </summary>
        public Size Size { get; set; }

        /// <summary>
        /// 虚拟屏幕背景颜色
        /// </summary>
        public Color BackColor { get; set; }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public string Name
        {
            get
            {
                // The label is built from Index, which stays 0 until it is set.
                return string.Format("第{0}块屏幕" , _index);
            }
        }

        public PhysicalScreen Clone()
        {
            // Serializing and then deserializing yields a new PhysicalScreen with the same values,
            // so later changes to the copy do not touch this instance.
            string json = JsonUtils.JsonSerializer(this);

            return JsonUtils.JsonDeserialize<PhysicalScreen>(json);
        }
    }
}
