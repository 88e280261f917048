/*
 * Content of one LED display update: window, business and status text, a display index, an
 * employee and a receive time. The constructor sets Index to -1, which LedControl treats as unset
 * and replaces with each socket client's serial.
 */
using QueuingSystem.Common.Database.Tenant;
using System;
using System.Management.Instrumentation;

namespace QueuingSystem.Common.Control
{
    [Serializable]
    public class LedMessage
    {
        public LedMessage(string WindowText, string BizText, string StatusText)
        {
            this.WindowText = WindowText;
            this.BizText = BizText;
            this.StatusText = StatusText;
            this.Index = -1;
        }
        /// <summary>
        /// Led显示内容对应序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 窗口显示内容
        /// </summary>

        public string WindowText { get; set; }

        /// <summary>
        /// 业务显示内容
        /// </summary>
        public string BizText { get; set; }

        /// <summary>
        /// 状态显示内容
        /// </summary>
        public string StatusText { get; set; }

        public Employee EmployeeInfo;

        public DateTime Received { get; set; }
    }
}
