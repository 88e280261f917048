/*
 * One rectangular text area of a window tile, holding its position relative to the tile, size,
 * colors, border, font settings and text. Text and HasText go through GetValue and SetValue from
 * the ViewModelBase base, while ShowText is the plain stored text; the Text setter keeps HasText
 * in step with it. Font builds a fresh font from FontSize and Blod each time it is read.
 */
using System;
using System.Drawing;

namespace QueuingSystem.Common.Entity
{
    /// <summary>
    /// 一个显示窗口相关请看VitualWindow
    /// </summary>
    [Serializable]
    public class VirtualWindowBlock : View.ViewModelBase
    {
        private Font _font;

        /// <summary>
        /// 每一个分块区域文本的字体
        /// </summary>
        public string FontFamily { get; set; }

        /// <summary>
        /// 每一个分块区域文本的字体大小
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// 每一个分块区域大小信息
        /// </summary>
        public Size Size { get; set; }

        /// <summary>
        /// 每一个分块区域相对虚拟窗口的位置
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// 虚拟窗口该区域的边框颜色
        /// </summary>
        public Color BorderColor { get; set; }

        /// <summary>
        /// 每一个分块区域边框厚度
        /// </summary>
        public int BorderThickness { get; set; }

        /// <summary>
        /// 每一个分块区域边框的圆角度数
        /// </summary>
        public int BorderRound { get; set; }

        /// <summary>
        /// 每一个分块区域的视频模式目前没到使用
        /// 1: 滚动
        /// 2：不滚动
        /// </summary>
        public int ViewMode { get; set; }
        public double MarqueeSpeed { get; set; }

        /// <summary>
        /// 字体
        /// </summary>
        public Font Font
        {
            get
            {
                // A FontSize of 0, which both constructors leave, is replaced by 20 and written
                // back, so reading Font can change FontSize. The family is the hard-coded one
                // rather than FontFamily, and each read returns a new Font object that the caller
                // owns.
                if (FontSize == 0) FontSize = 20;
                if (Blod)
                {
                    return new Font("宋体" , FontSize , FontStyle.Bold);
                }
                return new Font("宋体" , FontSize);
            }
        }

        /// <summary>
        /// 每一个分块区域的背景颜色
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// 每一个分块区域显示文本的前缀色
        /// </summary>
        public Color FrontColor { get; set; }

        /// <summary>
        /// 每一个分块区域文本是否黑体
        /// </summary>
        public bool Blod { get; set; }

        /// <summary>
        /// 文本区域显示的文字
        /// </summary>
        public string ShowText { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Serializers skip Text; ShowText carries the saved text instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        public string Text
        {
            get
            {
                // The result of GetValue is discarded; the value returned is always ShowText.
                GetValue(() => Text);
                return ShowText;
            }
            set
            {
                ShowText = value;
                SetValue(() => Text , value);

                // HasText examples: null or "" gives false, "   " trims to "" and gives false, and
                // "A12" gives true.
                if (string.IsNullOrEmpty(ShowText))
                {
                    HasText = false;
                }
                else
                {
                    HasText = !string.IsNullOrEmpty(ShowText.Trim());
                }
            }
        }

        /// <summary>
        /// 判断是否有显示内容
        /// </summary>
        public bool HasText
        {
            get { return GetValue(() => HasText); }
            set { SetValue(() => HasText , value); }
        }

        public VirtualWindowBlock()
        {
            // The default is size 0×0 at (0, 0). FontFamily is set to "SimSun" only in this
            // constructor; the other constructor leaves it null.
            this.Size = new Size();
            this.Location = new Point();
            this.BackColor = Color.Transparent;
            this.FrontColor = Color.White;
            this.Blod = false;
            this._font = new Font("宋体" , 20);
            this.ShowText = string.Empty;
            this.FontFamily = "SimSun";
        }

        public VirtualWindowBlock(int x , int y , int width , int height)
        {
            // FontSize is left 0 here as well, so Font falls back to 20.
            this.Size = new Size(width , height);
            this.Location = new Point(x , y);
            this.BackColor = Color.Transparent;
            this.FrontColor = Color.White;
            this.Blod = false;
            this._font = new Font("宋体" , 20);
            this.ShowText = string.Empty;
        }
    }
}
