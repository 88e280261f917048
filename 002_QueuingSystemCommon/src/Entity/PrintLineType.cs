/*
 * Kind of a printed line, text or image, fixed at 0 and 1.
 */
namespace QueuingSystem.Common.Entity
{
    /// <summary>
    /// 打印行类型
    /// </summary>
    public enum PrintLineType
    {
        Text = 0,
        Image = 1
    }
}
