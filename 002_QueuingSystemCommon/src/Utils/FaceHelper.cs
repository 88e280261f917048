/*
 * Finds faces in an image with a cascade classifier and marks them up for display.
 * GetFaceRectangle turns the frame grey, equalises it and returns every detected rectangle.
 * faceRecognize builds on that result: it crops the largest face into BestFace, outlines all faces
 * in yellow, and overlays an optional head picture and caption. The constructor calls
 * SetTrainedFaceRecognizer, which only builds a recognizer holder of the chosen kind; nothing in
 * this file trains it or matches faces with it.
 */
using Emgu.CV;
using Emgu.CV.Face;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 人脸识别器
    /// </summary>
    public class FaceHelper
    {
        TrainedFaceRecognizer tfr;

        string FaceSamplesPath = Application.StartupPath + "\\trainedFaces";

        /// <summary>
        /// Field initialisers run before the constructor body, so every FaceHelper loads its own
        /// cascade file from Libs\FACE under the application base.
        /// </summary>
        public CascadeClassifier faceClassifier=new CascadeClassifier(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Libs\\FACE\\face.xml");

        //默认构造参数 LBPHFaceRecognizer
        public FaceHelper()
        {
            SetTrainedFaceRecognizer(FaceRecognizerType.LBPHFaceRecognizer);
        }
        /// <summary>
        /// 设置训练识别器
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public TrainedFaceRecognizer SetTrainedFaceRecognizer(FaceRecognizerType type)
        {
            // Each call makes a fresh holder, so its trainedFileList starts null and any earlier
            // recognizer is dropped from tfr.
            tfr = new TrainedFaceRecognizer();
            // Only the three listed kinds assign faceRecognizer; any other enum value returns a
            // holder whose recognizer is null.
            switch (type)
            {
                case FaceRecognizerType.EigenFaceRecognizer: //特征脸方式
                    tfr.faceRecognizer = new EigenFaceRecognizer(80, double.PositiveInfinity);
                    break;
                case FaceRecognizerType.FisherFaceRecognizer: //fisher方式
                    tfr.faceRecognizer = new FisherFaceRecognizer(80, 3500);
                    break;
                case FaceRecognizerType.LBPHFaceRecognizer: //基于局部二值模式直方图
                    tfr.faceRecognizer = new LBPHFaceRecognizer(1, 8, 8, 8, 100);
                    break;
            }
            return tfr;
        }

        /// <summary>
        /// 获取图片中人脸区域
        /// </summary>
        /// <param name="emguImage"></param>
        /// <returns>图片上人脸的区域</returns>
        public DetectedFace GetFaceRectangle(Mat emguImage)
        {
            DetectedFace detectedFace = new DetectedFace();
            detectedFace.original = emguImage;
            // The list stays empty if conversion or detection throws, so callers get no rectangles
            // rather than an exception; the message only goes to the console.
            List<Rectangle> rectanglesList = new List<Rectangle>();

            try
            {
                // The grey copy is disposed after detection; detection uses scale step 1.1, needs
                // 10 neighbouring hits and ignores faces under 20x20 pixels.
                using (UMat ugray = new UMat())
                {
                    //变为灰度图
                    CvInvoke.CvtColor(emguImage, ugray, Emgu.CV.CvEnum.ColorConversion.Bgr2Gray);
                    //均衡图像
                    CvInvoke.EqualizeHist(ugray, ugray);
                    //调用faceClassifier进行检测
                    Rectangle[] rectangleFaces = faceClassifier.DetectMultiScale(ugray, 1.1,10,new Size(20, 20));
                    rectanglesList.AddRange(rectangleFaces);
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.Message); }
            detectedFace.facesRectangle = rectanglesList;
            return detectedFace;
        }

        /// <summary>
        /// 人脸识别(距离最近人脸部分图片)
        /// </summary>
        /// <param name="emguImage"></param>
        /// <returns></returns>
        public DetectedFace faceRecognize(Mat emguImage,Bitmap head,string meaasge)
        {
            DetectedFace detectedFace = GetFaceRectangle(emguImage);
            if (detectedFace.original.Bitmap != null)
            {
                Rectangle large = new Rectangle(0, 0, 0, 0);
                // Keeps the rectangle of largest area, and the strict comparison keeps the first
                // one on ties; for example 30x40 (1200) beats 50x20 (1000).
                for (int i = 0; i < detectedFace.facesRectangle.Count; i++)
                {
                    if (detectedFace.facesRectangle[i].Width* detectedFace.facesRectangle[i].Height> large.Width* large.Height)
                    {
                       large = detectedFace.facesRectangle[i];
                    }
                }

                // Zero size means no face was found, so BestFace stays null and no boxes are
                // drawn.
                if (large.Width != 0 && large.Height != 0)
                {
                    //截出人脸画面
                    detectedFace.BestFace = detectedFace.original.Bitmap.Clone(large, PixelFormat.Undefined);
                    // The crop was taken first, so BestFace carries no yellow border.
                    using (Graphics graphic = Graphics.FromImage(detectedFace.original.Bitmap))
                    {
                        //画线式框起人脸
                        foreach (var item in detectedFace.facesRectangle)
                        {
                            graphic.DrawRectangle(new Pen(Color.Yellow, 6), item);
                        }
                    }
                }
                // Runs whether or not a face was found, so the head picture and caption appear
                // even on frames without faces.
                using (Graphics graphic = Graphics.FromImage(detectedFace.original.Bitmap))
                {
                    // The head picture is scaled into a fixed 96x120 box at the top-left corner,
                    // covering whatever lies there.
                    if (head != null)
                    {
                        //图片
                        graphic.DrawImage(head, new Rectangle(0, 0, 96, 120));
                    }
                    // The caption sits in a 50-pixel band along the bottom edge, filled with
                    // yellow at alpha 50 of 255 and centred both ways.
                    if (!string.IsNullOrEmpty(meaasge))
                    {
                        //文本内容

                        graphic.FillRectangle(new SolidBrush(Color.FromArgb(50, Color.Yellow)), 0, detectedFace.original.Bitmap.Height - 50, detectedFace.original.Bitmap.Width, 50);
                        StringFormat stringFormat = new StringFormat();
                        stringFormat.Alignment = StringAlignment.Center;  //使文本框中的内容 水平居中 
                        stringFormat.LineAlignment = StringAlignment.Center; //使文本框中的内容垂直居中
                        graphic.DrawString(meaasge,
                            new Font("微软雅黑", 15, FontStyle.Regular),
                            new SolidBrush(Color.White),
                            new Rectangle(0, detectedFace.original.Bitmap.Height - 50, detectedFace.original.Bitmap.Width, 50),
                            stringFormat
                            );
                    }
                }
            }
            return detectedFace;
        }

    }

    /// <summary>
    /// 识别文件目录
    /// </summary>
    public class TrainedFileList
    {
        public List<Image<Gray, byte>> trainedImages = new List<Image<Gray, byte>>();
        public List<int> trainedLabelOrder = new List<int>();
        public List<string> trainedFileName = new List<string>();
        public TrainedFileList()
        {

        }
    }
    /// <summary>
    /// 训练的识别器
    /// </summary>
    public class TrainedFaceRecognizer
    {
        public FaceRecognizer faceRecognizer;
        public TrainedFileList trainedFileList;
        public TrainedFaceRecognizer()
        {

        }
    }
    /// <summary>
    /// 探测到的人脸信息
    /// </summary>
    public class DetectedFace
    {
        public Mat original; //图片
        /// <summary>
        /// Starts empty; GetFaceRectangle and faceRecognize never add to it.
        /// </summary>
        public List<string> names = new List<string>();
        public List<Rectangle> facesRectangle;
        /// <summary>
        /// Null unless faceRecognize found at least one face.
        /// </summary>
        public Bitmap BestFace;
        public DetectedFace()
        { }
    }
}
