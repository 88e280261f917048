/*
 * Options for a pixel ruler control: mask line length as a percent whose value equals its number,
 * horizontal or vertical orientation, and a unit of cm or pixel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using QueuingSystem.Common.Utils;

// 像素标尺控件
namespace QueuingSystem.Common.View
{
    /// <summary>
    /// 遮罩线长度占比
    /// </summary>
    public enum PixelRulerLinePercent
    {
        P20 = 20, P30 = 30, P50 = 50, P70 = 70, P100 = 100
    }

    public enum PixelRulerDisplayType
    {
        Horizontal,//水平方向
        Vertical//垂直方向
    }

    public enum PixelRulerDisplayUnit
    {
        cm, pixel
    }
}
