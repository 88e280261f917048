/*
 * Text colours passed to LED drivers, with fixed values 0 to 2.
 */
namespace QueuingSystem.Common.Control
{
    /// <summary>
    /// LED文字颜色
    /// </summary>
    public enum LedColor
    {
        Red = 0,
        Green = 1,
        Yellow = 2
    }
}
