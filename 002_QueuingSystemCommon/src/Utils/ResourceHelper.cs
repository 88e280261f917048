/*
 * Loads System.Drawing images from the local "resource" folder or from URLs and keeps them in
 * static dictionaries keyed only by file name. It also converts between System.Drawing images, WPF
 * BitmapImage, RenderTargetBitmap and encoded byte arrays. It can draw a text line onto a resource
 * image and render a QR code. A remote load and a local resource that share a file name share one
 * entry in images. Whichever was loaded first is returned by both kinds of call.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using QueuingSystem.Common.Service;
using System.Net.Http;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Net;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using System.Drawing;
using System.Web.Script.Serialization;

namespace QueuingSystem.Common.Utils
{
    public class ResourceHelper
    {
        //缓存加载过的图片
        private static Dictionary<string, System.Drawing.Image> images = new Dictionary<string, System.Drawing.Image>();
        /// <summary>
        /// Receives the same image as images on every successful LoadRemoteResources call.
        /// </summary>
        private static Dictionary<string, System.Drawing.Image> RemoteResources = new Dictionary<string, System.Drawing.Image>();

        /// <summary>
        /// On a cache hit, url is ignored and no download happens. Otherwise the image is fetched
        /// either to Cache\filename on disk or straight into memory. Any download or decode error
        /// is written to the console and produces null.
        /// </summary>
        public static System.Drawing.Image LoadRemoteResources(string url, string filename, bool SaveToLocal = true)
        {
            System.Drawing.Image img = null;

            string path = $"{ConfigHelper.CheckPath("Cache")}\\{filename}";

            if (images.ContainsKey(filename))
            {
                img = images[filename];
            }
            else
            {
                try
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        using (WebClient wc = new WebClient())
                        {
                            if (SaveToLocal)
                            {
                                // DownloadFile overwrites an existing file at path. Image.FromFile
                                // keeps that file locked for as long as the image lives, so a
                                // later download to the same name can fail while the image is
                                // still cached.
                                wc.DownloadFile(url, path);

                                if (File.Exists(path))
                                {
                                    img = System.Drawing.Image.FromFile(path);
                                }
                            }
                            else
                            {
                                var buff = wc.DownloadData(url);
                                // The image reads its stream for as long as it lives, so the stream stays open.
                                img = System.Drawing.Image.FromStream(new MemoryStream(buff));
                            }
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    Console.WriteLine(exp.Message);
                }
            }

            // A failed load is not cached, so the next call tries again.
            if (img == null)
            {
                return img;
            }

            // On a cache hit, the same instance is removed and re-added, so both dictionaries end
            // up pointing at the one image object.
            if (RemoteResources.ContainsKey(filename))
            {
                RemoteResources.Remove(filename);
            }

            RemoteResources.Add(filename, img);

            if (images.ContainsKey(filename))
            {
                images.Remove(filename);
            }

            images.Add(filename, img);
            return img;
        }

        /// <summary>
        /// Goes through the LoadResources cache. A missing file yields a 1x1 bitmap converted to a
        /// BitmapImage rather than null.
        /// </summary>
        public static BitmapImage LoadBitmapSource(string filename)
        {
            var img = ResourceHelper.LoadResources(filename);
            return ResourceHelper.LoadBitmapSource(img);
        }

        /// <summary>
        /// Encodes to PNG and gives the BitmapImage a fresh stream over a copy of the bytes. The
        /// result is not frozen, so it belongs to the thread that created it.
        /// </summary>
        public static BitmapImage LoadBitmapSource(Image pic)
        {
            BitmapImage image = new BitmapImage();
            MemoryStream memoryStream = new MemoryStream();
            pic.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            image.BeginInit();
            image.StreamSource = new MemoryStream(memoryStream.ToArray());
            image.EndInit();
            return image;
        }

        /// <summary>
        /// Same conversion as the Image overload. This one is chosen when the argument's static
        /// type is Bitmap.
        /// </summary>
        public static BitmapImage LoadBitmapSource(Bitmap bitmap)
        {
            BitmapImage image = new BitmapImage();
            MemoryStream memoryStream = new MemoryStream();
            bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            image.BeginInit();
            image.StreamSource = new MemoryStream(memoryStream.ToArray());
            image.EndInit();
            return image;
        }

        public static Image LoadResources(string filename)
        {
            // The relative path resolves against the process's current working directory.
            string path = $"resource/{filename}";
            System.Drawing.Image img = null;
            if (images.ContainsKey(filename))
            {
                img = images[filename];
            }
            else
            {
                if (System.IO.File.Exists(path))
                {
                    img = System.Drawing.Image.FromFile(path);

                    if (images.ContainsKey(filename))
                    {
                        images.Remove(filename);
                    }

                    images.Add(filename, img);
                }
                else
                {
                    // A missing file gives a new 1x1 placeholder on each call, and it is not
                    // cached, so a file added later is picked up.
                    img = new System.Drawing.Bitmap(1, 1);
                }
            }
            return img;
        }

        public static Image LoadResources(string filename, string message, int paddingleft)
        {
            var img = LoadResources(filename);
            // Drawing onto a clone keeps the cached image unchanged.
            var img1 = (System.Drawing.Image)img.Clone();
            using (var g = System.Drawing.Graphics.FromImage(img1))
            {
                System.Drawing.Font font = new Font("Microsoft Yahei", 30);
                System.Drawing.SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);
                var sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                // The text box starts paddingleft pixels in and stops 100 pixels short of the
                // right edge. For example, an 800-pixel-wide image with padding 120 gives x 120
                // and width 580. The text is left-aligned and vertically centred over the full
                // height.
                RectangleF rectangle = new RectangleF(paddingleft, 0, img.Width - paddingleft - 100, img.Height);
                g.DrawString(message, font, brush, rectangle, sf);
            }

            return img1;
        }

        public static Image LoadResources(string filename, int width, int height)
        {
            string path = $"resource/{filename}";
            System.Drawing.Image img = null;

            System.Drawing.Image result = null;

            if (images.ContainsKey(filename))
            {
                img = images[filename];
                // A new scaled Bitmap is returned only when both sizes are positive, and it is not
                // cached. For example, width 200 and height 0 returns the shared cached instance
                // unscaled.
                result = (width > 0 && height > 0) ? new System.Drawing.Bitmap(img, width, height) : img;
            }
            else
            {
                if (System.IO.File.Exists(path))
                {
                    img = System.Drawing.Image.FromFile(path);

                    if (images.ContainsKey(filename))
                    {
                        images.Remove(filename);
                    }

                    images.Add(filename, img);

                    if (width > 0 && height > 0)
                    {
                        result = new System.Drawing.Bitmap(img, width, height);
                    }
                    else
                    {
                        result = img;
                    }
                }
                else
                {
                    result = new System.Drawing.Bitmap(1, 1);
                }
            }
            return result;
        }


        //http下载文件  
        public static string HttpDownloadFile(string url, string path)
        {
            // 设置参数  
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

            //发送请求并获取相应回应数据  
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            // Copies the HTTP response body into path in 1024-byte chunks. FileMode.Create
            // truncates any existing file. A non-success status makes GetResponse throw a
            // WebException to the caller.
            Stream responseStream = response.GetResponseStream();

            //创建本地文件写入流  
            Stream stream = new FileStream(path, FileMode.Create);

            byte[] bArr = new byte[1024];
            int size = responseStream.Read(bArr, 0, (int)bArr.Length);
            // Read returns 0 only at the end of the response body, which ends the loop.
            while (size > 0)
            {
                stream.Write(bArr, 0, size);
                size = responseStream.Read(bArr, 0, (int)bArr.Length);
            }
            stream.Close();
            responseStream.Close();

            return path;
        }

        #region "获取二维码图片"
        //获取二维码图片

        public static Image QRCodeEncode(string text)
        {
            Bitmap img = null;
            // Produces a 100x100 QR code at error-correction level L with a one-module margin and
            // UTF-8 text. Any encoding error leaves img null, so callers can receive null.
            try
            {
                EncodingOptions options = null;
                BarcodeWriter writer = null;

                //建立一个 QR Code 编码选项
                options = new QrCodeEncodingOptions
                {
                    DisableECI = false,//设置内容编码
                    CharacterSet = "UTF-8",  //设置二维码的宽度和高度
                    Width = 100,
                    Height = 100,//设置二维码的容错性
                    ErrorCorrection = ErrorCorrectionLevel.L, //设置二维码的边距,单位不是固定像素
                    Margin = 1
                };

                writer = new BarcodeWriter();//建立实例
                writer.Format = BarcodeFormat.QR_CODE;//设置编码格式,此处为二维码
                writer.Options = options;//设置编码选项

                //生成二维码（注意形参为制定的格式，此处为文本）
                img = writer.Write(text);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);  //捕捉异常信息
            }
            return img; 
        }

        #endregion

        #region  电视墙获取image
        /// <summary>  
        /// RenderTargetBitmap转为BitmapImage  
        /// </summary>  
        public static BitmapImage RenderTargetBitmapToBitmapImage(System.Windows.Media.Imaging.RenderTargetBitmap wbm)
        {
            BitmapImage bm = new BitmapImage();
            // The RenderTargetBitmap is encoded as BMP, and the bytes are copied into a new stream
            // because outStream is disposed when the using ends. OnLoad decodes everything during
            // EndInit, and Freeze then lets the image cross threads.
            using (MemoryStream outStream = new MemoryStream())
            {
                BmpBitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(wbm));
                enc.Save(outStream);
                bm.BeginInit();
                bm.CacheOption = BitmapCacheOption.OnLoad;
                bm.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                bm.StreamSource = new MemoryStream(outStream.ToArray());
                bm.EndInit();
                bm.Freeze();
            }
            return bm;
        }

        /// <summary>  
        /// 把BitmapImage转换成byte[]  
        /// </summary>  
        public static byte[] BitmapImageToByteArray(BitmapImage bmp)
        {
            // Returns the encoded file bytes held in StreamSource (for example PNG or BMP), not
            // raw pixels. It returns null for images that have no StreamSource, such as ones
            // loaded from a URI.
            byte[] bytearray = null;
            try
            {
                System.IO.Stream smarty = bmp.StreamSource;
                if (smarty != null && smarty.Length > 0)
                {
                    // Decoding may have left the stream at its end, so it is rewound before
                    // reading. Disposing the reader also closes this stream, and a second call on
                    // the same image then lands in the catch and returns null.
                    smarty.Position = 0;
                    using (System.IO.BinaryReader brs = new System.IO.BinaryReader(smarty))
                    {
                        bytearray = brs.ReadBytes((Int32)smarty.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return bytearray;
        }

        /// <summary>  
        /// 把byte[]转成BitmapImage  
        /// </summary>  
        public static BitmapImage ByteArrayToBitmapImage(byte[] array)
        {
            using (var ms = new System.IO.MemoryStream(array))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad makes EndInit read the whole stream, which is what lets the using dispose
                // ms before the image is used.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        #endregion
    }
}
