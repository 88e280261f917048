// Stand-in for WebOperationContext.CreateTextResponse(string, string, Encoding), which Mono's WCF lacks
// (MissingMethodException at run time). Compiled only when not building on Windows, against Mono's own
// System.ServiceModel.Web, so the callers bind this extension instead. It answers the text as a JSON body.
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

namespace System.ServiceModel.Web
{
    internal static class WebOperationContextTextResponse
    {
        public static Message CreateTextResponse(this WebOperationContext context, string text, string contentType, Encoding encoding)
        {
            XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(encoding.GetBytes(text), XmlDictionaryReaderQuotas.Max);
            Message message = Message.CreateMessage(MessageVersion.None, null, reader);
            message.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
            context.OutgoingResponse.ContentType = contentType;
            return message;
        }
    }
}
