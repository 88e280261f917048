/*
 * Holds the text fields and photo read from an identity card and renders them onto a card template
 * image, with IdCardException as the error type for card reading. Fields are filled either by the
 * StringBuilder constructor, which copies each buffer into a string, or by direct assignment. The
 * photo comes from a file through setHead or from Base64 text through GetImageFromBase64.
 * GetCardImage then draws all of them at fixed pixel positions on a copy of the template.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace QueuingSystem.Common.Driver
{
    /// <summary>
    /// 身份证读卡异常
    /// </summary>
    public class IdCardException : Exception
    {
        public IdCardException() { }
        public IdCardException(string message) : base(message) { }
        public IdCardException(string message, Exception inner) : base(message, inner) { }
    }

    public class IDCard
    {
        public String Name;
        public String Gender;
        public String Folk;
        public String BirthDay;
        public String Code;
        public String Address;
        public String Agency;
        public String ExpireStart;
        public String ExpireEnd;
        public Bitmap Head;
        public IDCard() { }
        public IDCard(String code) { Code = code; }

        /// <summary>
        /// Every argument must be non-null, since ToString is called on each one; Head is left
        /// null.
        /// </summary>
        public IDCard(StringBuilder Name, StringBuilder Gender, StringBuilder Folk, StringBuilder BirthDay, StringBuilder Code,
            StringBuilder Address, StringBuilder Agency, StringBuilder ExpireStart, StringBuilder ExpireEnd)
        {
            this.Name = Name.ToString();
            this.Gender = Gender.ToString();
            this.Folk = Folk.ToString();
            this.BirthDay = BirthDay.ToString();
            this.Code = Code.ToString();
            this.Address = Address.ToString();
            this.Agency = Agency.ToString();
            this.ExpireStart = ExpireStart.ToString();
            this.ExpireEnd = ExpireEnd.ToString();
        }
        public void setHead(String path)
        {
            // Any load failure is swallowed and Head keeps its previous value.
            try
            {
                // Copying into a new Bitmap and disposing the loaded image releases the file,
                // which Image.FromFile keeps open for as long as that image lives.
                System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                Bitmap bmp = new Bitmap(image);
                image.Dispose();
                Head = bmp;
            }
            catch (Exception)
            {

            }
        }
        public System.Drawing.Image GetCardImage(System.Drawing.Image baseimage)
        {
            if (baseimage == null) return null;
            // Drawing happens on a clone, so the caller's template is left untouched and the
            // caller owns the returned image.
            Image image = (System.Drawing.Image)baseimage.Clone();
            using (Graphics g = Graphics.FromImage(image))
            {
                Font font = new Font("黑体", 18);
                g.DrawString(Name, font, Brushes.Black, 110f, 65f);
                g.DrawString(Gender, font, Brushes.Black, 110f, 105f);
                g.DrawString(Folk, font, Brushes.Black, 235f, 105f);

                g.DrawString(Address, font, Brushes.Black, new Rectangle(110, 200, 260, 80));
                if (!string.IsNullOrEmpty(BirthDay))
                {
                    // BirthDay is split by position into year, month and day, so a non-empty value
                    // needs at least 8 characters; for "19900512" this draws "1990", "05" and
                    // "12", while a shorter value throws.
                    g.DrawString(BirthDay.Substring(0, 4), font, Brushes.Black, 110f, 150f);
                    g.DrawString(BirthDay.Substring(4, 2), font, Brushes.Black, 205f, 150f);
                    g.DrawString(BirthDay.Substring(6, 2), font, Brushes.Black, 265f, 150f);
                }
                if (Head != null)
                {
                    g.DrawImage(Head, new Rectangle(390, 60, 175, 219));
                }
                font = new Font("OCR-B 10 BT", 24);
                StringFormat format = new StringFormat();
                
                format.Alignment = StringAlignment.Near;
                format.FormatFlags = StringFormatFlags.FitBlackBox;
                g.DrawString(Code, font, Brushes.Black, new Rectangle(200, 310, 380, 30), format);
            }
            return image;
        }
        public static string Base64Decode(string value)
        {
            // Pads with '=' until the length is a multiple of 4, so a 10-character value gets "=="
            // to reach 12; the decoded bytes are then read as GB2312 text. A null value throws.
            while (value.Length % 4 != 0)
            {
                value += "=";
            }
            return System.Text.Encoding.GetEncoding("gb2312").GetString(Convert.FromBase64String(value));
        }
        /// <summary>
        /// 将base64格式文本还原为Bitmap对象
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public Bitmap GetImageFromBase64(String text)
        {
            // Returns null when the text is not valid Base64 or the bytes do not form an image,
            // because every exception is swallowed.
            Bitmap bmp = null;
            try
            {
                Byte[] datas = Convert.FromBase64String(text);
                // The bitmap reads its stream for as long as it lives, so the stream stays open.
                MemoryStream ms = new MemoryStream(datas);
                Bitmap kk = new Bitmap(ms);
                bmp = kk;
            }
            catch (Exception)
            {
            }
            return bmp;
        }
    }

}
