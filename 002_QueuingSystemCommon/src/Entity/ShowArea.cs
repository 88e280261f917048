using System;
using System.Drawing;
using System.Drawing.Text;

namespace QueuingSystem.Common.Entity
{
    /// <summary>
    /// 显示区域信息
    /// </summary>
    public class ShowArea
    {
        /// <summary>
        /// 显示的图片
        /// </summary>
        public Image image;
        /// <summary>
        /// 显示区域
        /// </summary>
        public Rectangle rectangle;
        /// <summary>
        /// 显示文本
        /// </summary>
        public string text;

        public ShowArea()
        { }

        public ShowArea(Image image , Rectangle rectangle)
        {
            this.image = image;
            this.rectangle = rectangle;
        }

        /// <summary>
        /// The image fills the rectangle. Text is drawn in white at 40% of the rectangle width from
        /// its left and 30 px below its top. For a 500-wide rectangle at (50, 100), the text starts
        /// at (250, 130).
        /// </summary>
        public void Draw(Graphics g , int X = 0 , int Y = 0)
        {
            if (image != null)
            {
                g.DrawImage(image , rectangle);
            }

            if (!string.IsNullOrEmpty(text))
            {
                using (Font drawFont = new Font("微软雅黑" , 20))
                {
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.DrawString(text , drawFont , Brushes.White , rectangle.X + Convert.ToInt32(rectangle.Width * 0.4) , (float)rectangle.Y + 30);
                }
            }
        }
    }
}
