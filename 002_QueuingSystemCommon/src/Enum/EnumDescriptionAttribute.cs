/*
 * Attribute that attaches a fixed description string, given to its constructor, and exposes it
 * read-only through Description.
 */
using System;

namespace QueuingSystem.Common.Enum
{
    public class EnumDescriptionAttribute : Attribute
    {
        private string m_strDescription;

        //类的构造函数，即实例化EnumDescriptionAttribute类时所需输入的参数
        public EnumDescriptionAttribute(string strPrinterName)
        {
            this.m_strDescription = strPrinterName;
        }

        public string Description
        {
            get { return m_strDescription; }
        }
    }
}
