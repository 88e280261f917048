/*
 * Reads an object's public property values, either one by name or all into a dictionary. It gets
 * an enum member's display text from its EnumDescriptionAttribute, and deep-copies objects by
 * serializing them to JSON and back through JsonUtils.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security;
using System.Linq.Expressions;
using QueuingSystem.Common.Enum;

namespace QueuingSystem.Common.Utils
{
    public class ReflectionHelper
    {
        public static object GetValue(object target, string propertyName)
        {
            // If no public property has that name, GetProperty returns null and this line throws
            // NullReferenceException.
            return target.GetType().GetProperty(propertyName).GetValue(target, null);
        }

        public static Dictionary<string, object> GetValues(object target)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (var prop in target.GetType().GetProperties())
            {
                dict.Add(prop.Name, ReflectionHelper.GetValue(target, prop.Name));
            }
            return dict;
        }
        public static string GetEnumDescription<TEnum>(TEnum value)
        {
            // Looks up the enum field whose name equals the value's text. The first
            // EnumDescriptionAttribute found wins; without one, the member name itself is
            // returned.
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());

            EnumDescriptionAttribute[] attributes = (EnumDescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }



        /// <summary>
        /// 通过JSON序列化进行深拷贝，完全实现两个实例的层次隔离-
        /// </summary>
        /// <param name="ob">不是C#中的“ob”，发音是oi</param>
        /// <returns></returns>
        public static T Clone<T>(T ob)
        {
            // Anything the JSON round trip does not carry is lost in the copy and comes back at
            // its default.
            return JsonUtils.JsonDeserialize<T>(JsonUtils.JsonSerializer(ob));
        }

    }

}
