/*
 * Sends encrypted form bodies through ServiceManagr.Excute and checks what it answers. Success
 * gives code 0 with data, an unresolvable call gives -9 with a message naming the culprit, and a
 * BizException thrown by the method gives that exception's code and message. Two small model
 * classes in the test assembly play a host's own models, and the dispatcher is handed their
 * namespace and assembly to search. A WCF test points WcfHelper at a free port where nothing
 * listens.
 */
using System;
using System.IO;
using System.Text;
using QueuingSystem.Common.Database.Model;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Interface;
using QueuingSystem.Common.Reflection;
using QueuingSystem.Common.Service;
using QueuingSystem.Common.Utils;
using Xunit;

namespace QueuingSystem.Tests
{
    /// <summary>
    /// A model of a host's own assembly, which ServiceManagr.Excute is given.
    /// </summary>
    public class RefusingModel
    {
        [AllowInvoke]
        public static void Refuse()
        {
            // Code 42 is what the dispatcher must relay as the response code.
            throw new BizException(42, "refused");
        }
    }

    /// <summary>
    /// A model whose method has overloads; an internal request picks one by its arguments.
    /// </summary>
    public class OverloadedModel
    {
        [AllowInvoke]
        public static string Echo(string text)
        {
            return text;
        }

        [AllowInvoke]
        public static string Echo(string text, int times)
        {
            // Joins times copies of text: "ab" and 2 give "abab".
            return string.Concat(System.Linq.Enumerable.Repeat(text, times));
        }
    }

    public class DispatcherTests
    {
        private static LocalServiceResponse<object> Excute(string form, string nameSpace = "QueuingSystem.Common.Database.Model", System.Reflection.Assembly assembly = null)
        {
            // The body is encrypted the way a client sends it and wrapped in a stream for Excute.
            // With the default namespace and a null assembly, the dispatcher searches the common
            // model namespace.
            var body = new MemoryStream(Encoding.UTF8.GetBytes(EncryptHelper.EncryptRequest(form)));
            return (LocalServiceResponse<object>)ServiceManagr.Excute(body, nameSpace, assembly);
        }

        [Fact]
        public void CenterSettingIsReadThroughTheDispatcher()
        {
            // The key is replaced in the centre database before the call.
            LocalDatabases.Center.ExecuteSql("delete from [system] where [KEY]='CENTER_NAME'; insert into [system]([KEY],VALUE,MEMO) values('CENTER_NAME','中心','')");

            // The form field key after method supplies the method's key argument.
            var response = Excute("access=invoke&method=CenterSystemConfigModel.GetValue&key=CENTER_NAME");
            Assert.Equal(0, response.code);
            Assert.Equal("中心", response.data);
            Assert.Equal("默认", CenterSystemConfigModel.Get("NO_SUCH_KEY", "默认"));
        }

        [Fact]
        public void DispatcherCallsAMethodThatHasOverloads()
        {
            // With appkey=internal, the arguments arrive as a URL-encoded JSON object in data. Its
            // two fields select the two-parameter Echo overload.
            var response = Excute("access=invoke&appkey=internal&method=OverloadedModel.Echo&data=" +
                System.Web.HttpUtility.UrlEncode("{\"text\":\"ab\",\"times\":2}"), "QueuingSystem.Tests", typeof(OverloadedModel).Assembly);
            Assert.Equal(0, response.code);
            Assert.Equal("abab", response.data);
        }

        /// <summary>
        /// Each failure answers -9: an unknown model, an unknown method, Exists on
        /// SystemConfigModel, and GetValue without its key. The message must name the model, method
        /// or argument at fault.
        /// </summary>
        [Theory]
        [InlineData("access=invoke&method=NoSuchModel.GetValue", "NoSuchModel")]
        [InlineData("access=invoke&method=CenterSystemConfigModel.NoSuchMethod", "NoSuchMethod")]
        [InlineData("access=invoke&method=SystemConfigModel.Exists&KEY=x", "Exists")]
        [InlineData("access=invoke&method=CenterSystemConfigModel.GetValue", "key")]
        public void DispatcherRefusesWhatItCannotCall(string form, string named)
        {
            var response = Excute(form);
            Assert.Equal(-9, response.code);
            Assert.Contains(named, response.message);
        }

        [Fact]
        public void WcfCallsThrowTheirOwnErrors()
        {
            string url = "http://127.0.0.1:" + ProgramHost.FreePort() + "/WCFService.svc";
            // Nothing listens on the free port, so the call fails with a CommunicationException;
            // an unknown method name must throw as well.
            Assert.ThrowsAny<System.ServiceModel.CommunicationException>(() => WcfHelper.ExecuteMethod<IWCFService>(url, "Read", new object[] { "x" }));
            Assert.ThrowsAny<Exception>(() => WcfHelper.ExecuteMethod<IWCFService>(url, "NoSuchMethod", new object[0]));
        }

        [Fact]
        public void DispatcherAnswersABizExceptionsOwnCode()
        {
            var response = Excute("access=invoke&method=RefusingModel.Refuse", "QueuingSystem.Tests", typeof(RefusingModel).Assembly);
            // The thrown code and message pass through unchanged.
            Assert.Equal(42, response.code);
            Assert.Equal("refused", response.message);
        }
    }
}
