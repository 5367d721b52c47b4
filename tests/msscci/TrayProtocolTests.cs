using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using com.ibm.team.msscci;
using com.ibm.team.msscci.impl;
using com.ibm.team.msscci.socketserver;
using Xunit;

namespace Tests.msscci
{
    // The socket server's protocol: a request is key=value lines starting with Command, the
    // reply is the same properties with Result added. JazzTrayApplication is a WPF application,
    // which Mono can't load, so the test hands the parsed request to the handlers the server
    // looks up, as its handler thread does.
    public class TrayProtocolTests
    {
        [Fact]
        public void AnswersPingAndExitAndRejectsARequestWithoutCommand()
        {
            Assert.Equal("0", Send("Command=Ping")["Result"]);
            Assert.Equal("0", Send("Command=Exit")["Result"]);
            Assert.Equal("-1", Send("ContextId=3")["Result"]);
            Assert.False(Send("Command=ping").ContainsKey("Result"));
        }

        // The SCCI commands go to the provider the native shim opened for their context: the
        // version request needs none, any other command without an open provider fails.
        [Fact]
        public void ScciCommandsNeedTheProviderOfTheirContext()
        {
            JazzScciCommandHandler.Initialize();
            Assert.False(Send("Command=SccGetVersion").ContainsKey("Result"));
            Assert.Equal("-15", Send("Command=SccCheckout", "ContextId=4711")["Result"]);
            Assert.Equal("-15", Send("Command=SccCloseProject")["Result"]);
        }

        // The native shim hands the file names over in a list file, one path per line; a user
        // folder with an accented letter must reach the provider as written.
        [Fact]
        public void PassesTheListedPathsToTheProviderAsWritten()
        {
            string path = "C:\\Users\\Jos\u00e9\\Documents\\Report.doc";
            string list = Path.GetTempFileName();
            Provider provider = new Provider();
            JazzScmScciFactory.s_instances[4712] = (IJazzScmScci)provider.GetTransparentProxy();
            try
            {
                File.WriteAllLines(list, new[] { path });
                Dictionary<string, string> request = new Dictionary<string, string> {
                    { "Command", "SccHistory" }, { "ContextId", "4712" }, { "NumFiles", "1" }, { "FileOfFiles", list } };
                JazzScciCommandHandler.DefaultInstance.HandleCommand(request);
                Assert.Equal("0", request["Result"]);
                Assert.Equal(new[] { path }, provider.Files);
            }
            finally
            {
                JazzScmScciFactory.s_instances.Remove(4712);
                File.Delete(list);
            }
        }

        // The status of a project folder comes from the provider's directory query, which
        // reports shared folders as 1 rather than with file status bits.
        [Fact]
        public void AsksTheProviderForTheStatusOfTheListedFolders()
        {
            string list = Path.GetTempFileName();
            Provider provider = new Provider();
            JazzScmScciFactory.s_instances[4713] = (IJazzScmScci)provider.GetTransparentProxy();
            try
            {
                File.WriteAllLines(list, new[] { "C:\\Projects\\App" });
                Dictionary<string, string> request = new Dictionary<string, string> {
                    { "Command", "SccDirQueryInfo" }, { "ContextId", "4713" }, { "NumFiles", "1" }, { "FileOfFiles", list } };
                JazzScciCommandHandler.DefaultInstance.HandleCommand(request);
                File.Delete(request["OutputFile"]);
                Assert.Contains("SccDirQueryInfo", provider.Calls);
            }
            finally
            {
                JazzScmScciFactory.s_instances.Remove(4713);
                File.Delete(list);
            }
        }

        // Stands in for the provider the shim opened: records the calls it is given.
        private sealed class Provider : RealProxy
        {
            public readonly List<string> Calls = new List<string>();
            public string[] Files;

            public Provider() : base(typeof(IJazzScmScci)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                Calls.Add(call.MethodName);
                if (call.MethodName == "SccHistory")
                    Files = (string[])call.Args[2];
                return new ReturnMessage(0, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        internal static IDictionary<string, string> Send(params string[] lines)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            foreach (string line in lines)
                properties.Add(line.Substring(0, line.IndexOf('=')), line.Substring(line.IndexOf('=') + 1));
            CommandHandlerRegistry.GetCommandHandler(properties).HandleCommand(properties);
            return properties;
        }
    }
}
