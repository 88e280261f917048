/*
 * Enum naming three face recognizer choices; their values follow declaration order, 0 to 2.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Management;
using System.Net.NetworkInformation;

namespace QueuingSystem.Common.Utils
{
    public enum FaceRecognizerType
    {
        EigenFaceRecognizer, FisherFaceRecognizer, LBPHFaceRecognizer
    }
}
