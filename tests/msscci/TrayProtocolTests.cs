using System.Collections.Generic;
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
