/*
 * Turns objects into text and back in two formats. One is XML via XmlSerializer without the
 * default namespaces. The other is Base64 of DataContractSerializer output. A Serialize<T> string
 * can only be read by Desrialize<T> with a compatible T. Errors in that pair are rethrown as plain
 * Exception carrying only the inner message.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 序列化公共帮助类
    /// </summary>
    public class SerializeHelper
    {
        /// <summary>
        /// 解析xml字符串到对象
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="xml">xml字符串</param>
        public static object XmlDeserialize(Type type, string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {
                XmlSerializer xmldes = new XmlSerializer(type);
                // Malformed XML or a root element that does not match the type makes Deserialize
                // throw InvalidOperationException.
                return xmldes.Deserialize(sr);
            }
        }
        /// <summary>
        /// 解析xml字符串到对象
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="stream">流</param>
        public static object XmlDeserialize( Type type, System.IO.Stream stream)
        {
            // The caller owns the stream: it is read from its current position and left open.
            XmlSerializer xmldes = new XmlSerializer(type);
            return xmldes.Deserialize(stream);
        }
        /// <summary>
        /// 序列化XML字符串
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="obj">要序列化的对象</param>
        /// <returns>序列化后xml</returns>
        public static string XmlSerializer(Type type, object obj)
        {
            System.IO.MemoryStream Stream = new System.IO.MemoryStream();
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces(); //移除默认命名空间
            // An empty prefix mapped to an empty namespace stops the xmlns:xsi and xmlns:xsd
            // attributes from being written on the root element.
            ns.Add("", "");
            XmlSerializer xml = new XmlSerializer(type);
            XmlTextWriter XmlWriter = new XmlTextWriter(Stream, Encoding.UTF8); //设置编码格式
            xml.Serialize(XmlWriter, obj, ns);
            // Rewinding is needed because the writer leaves the stream positioned after the XML.
            Stream.Position = 0;
            System.IO.StreamReader sr = new System.IO.StreamReader(Stream);
            string str = sr.ReadToEnd();
            sr.Dispose();
            Stream.Dispose();
            return str;
        }

        public static string XmlSerializer(object obj)
        {
            // Uses the runtime type, so a derived object is written as that type. A null obj
            // throws NullReferenceException here.
            Type type = obj.GetType();
            return SerializeHelper.XmlSerializer(type, obj);
        }


        #region 序列化到string

        /// <summary>
        /// 序列化为string字符串
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="obj">要序列化的对象</param>
        public static string Serialize<T>(T obj)

        {
            try
            {

                // The serializer is built for typeof(T), not the runtime type. A derived instance
                // passed as a base T must be a known type, or WriteObject throws.
                DataContractSerializer formatter = new DataContractSerializer(typeof(T));

                System.IO.Stream stream = new System.IO.MemoryStream();

                formatter.WriteObject(stream, obj);

                stream.Position = 0;

                // The buffer is sized to the full stream, and one Read on a MemoryStream fills it.
                byte[] buffer = new byte[stream.Length];

                stream.Read(buffer, 0, buffer.Length);

                stream.Flush();

                stream.Close();

                return Convert.ToBase64String(buffer);

            }

            catch (Exception ex)
            {
                throw new Exception("序列化失败,原因:" + ex.Message);
            }

        }
        #endregion

        #region 从string反序列化

        /// <summary>
        /// 从字符串str反序列化
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="str">字符串str</param>
        public static T Desrialize<T>(string str)
        {
            T t;
            t = default(T);

            // Null or empty input returns default(T), which is null for reference types, instead
            // of throwing.
            if (string.IsNullOrEmpty(str))
                return t;

            try
            {
                DataContractSerializer formatter = new DataContractSerializer(typeof(T));

                // Input that is not valid Base64 throws FormatException, which is wrapped below.
                byte[] by = Convert.FromBase64String(str);

                System.IO.Stream stream = new System.IO.MemoryStream(by);

                t = (T)formatter.ReadObject(stream);

                stream.Flush();

                stream.Close();

            }

            catch (Exception ex)
            {

                throw new Exception("反序列化失败,原因:" + ex.Message);

            }
            return t;
        }
        #endregion

    }
}
