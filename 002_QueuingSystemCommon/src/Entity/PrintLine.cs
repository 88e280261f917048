/*
 * Describes one line to print, either text with a font size or an image with a width; type tells
 * which of these fields hold values.
 */
using System.Drawing;

namespace QueuingSystem.Common.Entity
{
    /// <summary>
    /// 获取要打印的文本的信息
    /// </summary>
    public class PrintLine
    {
        /// <summary>
        /// 要打印的文本
        /// </summary>
        public string text;

        public Image image;
        public int width;

        /// <summary>
        /// 每行文本的打印方式
        /// </summary>
        public PrintLineType type;

        /// <summary>
        /// 字体大小
        /// </summary>
        public int fontsize;

        /// <summary>
        /// Text line: fontsize defaults to 15, while image stays null and width stays 0.
        /// </summary>
        public PrintLine(string text , int fontsize = 15)
        {
            this.text = text;
            this.fontsize = fontsize;
            this.type = PrintLineType.Text;
        }

        /// <summary>
        /// Image line: text stays null and fontsize stays 0.
        /// </summary>
        public PrintLine(Image image , int width)
        {
            this.type = PrintLineType.Image;
            this.image = image;
            this.width = width;
        }
    }
}
