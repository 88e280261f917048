/*
 * Converts between objects and JSON text with Json.NET and JavaScriptSerializer. Each Json.NET
 * method builds fresh settings that skip nulls; one serializer overload also adds a date format
 * and indented output. The dictionary overload flattens a top-level object into key/value pairs.
 * ObjectToJson and JsonToObject use JavaScriptSerializer, which takes none of these settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace QueuingSystem.Common.Utils
{
    public class JsonUtils
    {
        //json反序列化
        public static T JsonDeserialize<T>(string jsonText)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // A JSON null leaves the matching member as the constructed object set it, instead of
            // assigning null.
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.DeserializeObject<T>(jsonText, settings);
        }

        public static object JsonDeserialize(string jsonText, System.Type type)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.DeserializeObject(jsonText, type, settings);
        }

        public static Dictionary<string, object> JsonDeserialize(string jsonText)
        {
            var result = new Dictionary<string, object>();
            // The cast throws if the top level is not an object, such as an array.
            var jsonData = (JObject)JsonConvert.DeserializeObject(jsonText);  //序列化成JObject 
            foreach (var item in jsonData)
            {
                // Non-empty objects and arrays are stored as their JSON text. Empty ones and
                // scalars fall to the else branch, where scalars give their raw value (integers as
                // long) and {} or [] give their text; for example {"a":1,"d":[]} yields a=1L and
                // d="[]".
                if (item.Value.HasValues) result.Add(item.Key, item.Value.ToString());
                else
                {
                    var val = item.Value as JValue;
                    result.Add(item.Key, val != null ? val.Value : item.Value.ToString());
                }
            }
            return result;
        }

        //json序列化
        public static string JsonSerializer(object obj)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.SerializeObject(obj, settings);
        }

        //json序列化
        public static string JsonSerializer(object obj, string strDateFormat)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            // strDateFormat is a .NET date format string such as "yyyy-MM-dd", applied to every
            // DateTime written.
            timeConverter.DateTimeFormat = strDateFormat;
            settings.Converters.Add(timeConverter);
            return JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
        }

        /// <summary>
        /// 将Object对象转换成Json字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToJson<T>(T obj)
        {
            // JavaScriptSerializer writes null members too, unlike JsonSerializer.
            JavaScriptSerializer jsonSerialize = new JavaScriptSerializer();
            return jsonSerialize.Serialize(obj);
        }

        /// <summary>
        /// 将json字符串反序列化为泛型类对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        public static T JsonToObject<T>(string jsonStr)
        {
            JavaScriptSerializer jsonSerialize = new JavaScriptSerializer();
            return jsonSerialize.Deserialize<T>(jsonStr);
        }
    }
}
