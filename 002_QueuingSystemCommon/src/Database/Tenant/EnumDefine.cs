/*
 * Enumerations for window status, ticket status, ticket type and ticket rating. EnumWindowStatus
 * counts up from Unknown = 0, so OnLine is 1, OffLine 2 and Paused 3. TicketStatus and
 * TicketRankEnum attach an EnumDescription text to each value.
 */
using System;
using System.Xml.Serialization;
using QueuingSystem.Common.Enum;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// 窗口状态
    /// </summary>
    [Serializable]
    public enum EnumWindowStatus
    {
        /// <summary>
        /// 不定义,一般不使用
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 在线
        /// </summary>
        OnLine,
        /// <summary>
        /// 离线
        /// </summary>
        OffLine,
        /// <summary>
        /// 暂止
        /// </summary>
        Paused
    }

    /// <summary>
    /// Values are explicit, so the stored numbers stay fixed even if members are reordered.
    /// </summary>
    public enum TicketStatus
    {
        [EnumDescription("正在等候")]
        waiting = 0,
        [EnumDescription("未换领")]
        unchange = 1,
        [EnumDescription("已换领")]
        changed = 2,
        [EnumDescription("正在呼叫")]
        calling = 3,
        [EnumDescription("正在办理")]
        dealing = 4,
        [EnumDescription("完成")]
        complete = 5,
        [EnumDescription("弃号")]
        abandoned = 6,
        [EnumDescription("换领超时")]
        timeout = 7,
        [EnumDescription("换领作废")]
        canceled = 8
    }

    public enum TicketType
    {
        normal = 0,
        exchange = 1,
        book = 2,
    }

    /// <summary>
    /// Starts at 1 with no 0 member, so default(TicketRankEnum) names no rating.
    /// </summary>
    public enum TicketRankEnum
    {

        [EnumDescription("态度不好")]
        态度不好 = 1,

        [EnumDescription("效率不高")]
        效率不高 = 2,

        [EnumDescription("业务不熟")]
        业务不熟 = 3,

        [EnumDescription("有待改进")]
        有待改进 = 4,

        [EnumDescription("基本满意")]
        基本满意 = 5,

        [EnumDescription("非常满意")]
        非常满意 = 6
    }
}
