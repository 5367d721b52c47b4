/*
 * Serves one side of a one-shot named-pipe handshake for automated tests.
 * ReadTestConnectionDataOnPipeStream creates the pipe and blocks until a client connects. It then
 * reads strings until one has the form processId=X,pipeKey=Y, returns X and Y through its out
 * parameters, replies with this process's id and tears the pipe down. The pipe server and its
 * string wrapper live in fields between creation and closing. Errors are logged rather than
 * thrown, which leaves the out values null.
 */
using com.ibm.team.foundation.core.ipc;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Windows.Forms;

namespace com.ibm.team.process.ui.web {
    public class WinFormsBrowserTestController {

        /// <summary>
        /// Null until CreateTestEventsPipe connects a client, and reset to null by
        /// CloseTestEventsPipe so that a later call creates a new pipe.
        /// </summary>
        private NamedPipeServerStream pingEventsPipeServer;
        private RtcPipeStream pingReadWriteStream;
        private string pingEventsPipeName;

        // Name of test-only pipe, only valid for automated testing
        private string TEST_PIPE_KEY = "21082014";

        public WinFormsBrowserTestController() {
            // The name is fixed, so the test client must open "test_events" followed by
            // TEST_PIPE_KEY.
            this.pingEventsPipeName = "test_events" + TEST_PIPE_KEY;
        }

        /// <summary>
        /// Waits on the test events pipe for the test connection data and answers with the current process id.
        /// </summary>
        public void ReadTestConnectionDataOnPipeStream(out string processId, out string pipeKey) {
            // Out parameters must be assigned on every path, including when the catch below runs.
            processId = null;
            pipeKey = null;
            try {
                RTCTrace.Msg(TraceLevel.Verbose, "Creating test events pipe");
                CreateTestEventsPipe();
                string streamString;
                string[] arrayString;
                string[] processIdString;
                string[] pipeKeyString;
                // A message that fails any check is ignored and the next string is read; only a
                // valid message ends the loop.
                while (true) {
                    streamString = this.pingReadWriteStream.ReadString();
                    if (streamString != null && !string.IsNullOrEmpty(streamString)) {
                        // For example, "processId=42,pipeKey=abc" splits into "processId=42" and
                        // "pipeKey=abc", then into name/value pairs, yielding 42 and abc; the
                        // first field is checked only by this case-insensitive prefix.
                        if (streamString.StartsWith("processId", StringComparison.OrdinalIgnoreCase)) {
                            arrayString = streamString.Split(new char[] { ',' });
                            if (arrayString.Length >= 2) {
                                processIdString = arrayString[0].Split(new char[] { '=' });
                                pipeKeyString = (arrayString[1].Split(new char[] { '=' }));
                                if (processIdString.Length >= 2 && pipeKeyString.Length >= 2 && string.Equals(pipeKeyString[0], "pipeKey", StringComparison.OrdinalIgnoreCase)) {
                                    break;
                                }
                            }
                        }
                    }
                }
                processId = processIdString[1];
                pipeKey = pipeKeyString[1];
                // The reply is sent before the pipe is closed so the client can read this
                // process's id.
                this.pingReadWriteStream.WriteString(Process.GetCurrentProcess().Id.ToString());
                RTCTrace.Msg(TraceLevel.Verbose, "WinFormsBrowserTestController.ReadTestConnectionDataOnPipeStream: connection data, process Id " + processId + " pipe Key " + pipeKey);

                CloseTestEventsPipe();
            } catch (Exception ex) {
                RTCTrace.Msg(TraceLevel.Error, "Error reading session test connection information " + ex);
            }
        }

        private void CloseTestEventsPipe() {
            if (this.pingEventsPipeServer != null) {
                // Disconnect ends the client session before the server stream is closed and
                // disposed.
                this.pingEventsPipeServer.Disconnect();
                this.pingEventsPipeServer.Close();
                this.pingEventsPipeServer.Dispose();
                this.pingEventsPipeServer = null;
            }
        }

        private void CreateTestEventsPipe() {
            try {
                if (this.pingEventsPipeServer == null) {
                    RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowserTestController.CreateTestEventsPipe: creating a test events pipe");
                    // The value 1 limits this pipe name to a single server instance at a time.
                    this.pingEventsPipeServer = new NamedPipeServerStream(pingEventsPipeName, PipeDirection.InOut, 1);
                    // Blocks the calling thread until a client connects.
                    this.pingEventsPipeServer.WaitForConnection();
                    this.pingReadWriteStream = new RtcPipeStream(this.pingEventsPipeServer);
                }
            } catch (Exception ex) {
                RTCTrace.Msg(TraceLevel.Error, "WinFormsBrowserTestController.CreateTestEventsPipe: Unable to set up test events pipe channel " + ex);
                RTCTrace.Msg(TraceLevel.Error, "WinFormsBrowserTestController.CreateTestEventsPipe: Cannot recover from error, exiting ");
                // Application.Exit only asks message loops to close and does not stop the caller.
                // ReadTestConnectionDataOnPipeStream then reads from the null stream, and its own
                // catch logs that failure.
                Application.Exit();
            }
        }
    }
}
