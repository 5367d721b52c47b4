using System;
using System.Collections;
using System.Collections.Generic;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.common.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.util
{
    internal class TraceLogUtil
    {
        /// <summary>
        /// Trace the beginning of a operation.<para/>
        /// NOTE: This method not only write message to RTC log file, it also
        /// writes message to SourceCode Control Plug-in Provider tool window.
        /// </summary>
        /// <param name="operationName">the name of operation</param>
        /// <param name="inputs">input parameters of this operation</param>
        internal static void OperationStart(string operationName, params Object[] inputs)
        {
            // A null or empty operation name suppresses the whole entry, including the inputs, in
            // both the tool window and the log file.
            if (!String.IsNullOrEmpty(operationName))
            {
                // The arrow banner marks where one operation's output starts, so interleaved calls
                // can be separated when reading the log. Example: OperationStart("SccGet", 2,
                // null) gives the banner line, then "SccGet(2, <null>);".
                String startOP = "->->->->->-> OPERATION START ->->->->->->" + Environment.NewLine
                    + operationName + "(";
                // With no inputs the text still closes as "Name();", so an empty call stays
                // visible.
                if (inputs != null && inputs.Length > 0)
                {
                    for (int i = 0; i < inputs.Length; i++)
                    {
                        Object inputItem = inputs[i];
                        if (i > 0)
                        {
                            startOP += ", ";
                        }
                        if (inputItem == null)
                        {
                            startOP += "<null>";
                        }
                        else if (inputItem is String)
                        {
                            startOP += inputItem;
                        }
                        else if (inputItem is Array 
                            || inputItem is IEnumerable<Object>
                            || inputItem is IEnumerable)
                        {
                            // The conditions above guarantee the cast succeeds, so ItemsToString
                            // never receives null from this call.
                            startOP += StringUtil.ItemsToString(inputItem as IEnumerable);
                        }
                        else
                        {
                            startOP += inputItem.ToString();
                        }
                    }
                }
                startOP += ");";
                // The same text goes to the tool window first and then to the log file at Verbose
                // level, so the log file only holds it when verbose tracing is on.
                HostToolInfo.DefaultInstance.Message2TextWindow(startOP,
                    MsScciTypes.SccMsgFlags.SCC_MSG_INFORMATION);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, startOP);
            }
        }

        /// <summary>
        /// Trace the end of a operation<para/>
        /// NOTE: This method not only write message to RTC log file, it also
        /// writes message to SourceCode Control Plug-in Provider tool window.
        /// </summary>
        /// <param name="operationName">the name of operation</param>
        /// <param name="retCode">the returned code of this operation</param>
        /// <param name="outputs">Output parameters of this operation</param>
        internal static void OperationEnd(string operationName, int retCode,
            params Object[] outputs)
        {
            if (!String.IsNullOrEmpty(operationName))
            {
                // The return code always precedes the outputs; with no outputs the line reads
                // "Outputs: " followed directly by the end banner.
                String endStr = "Result = " + retCode + Environment.NewLine + "Outputs: ";
                if (outputs != null && outputs.Length > 0)
                {
                    for (int i = 0; i < outputs.Length; i++)
                    {
                        // Holds an output value despite its name; the loop mirrors
                        // OperationStart's formatting so start and end entries read alike.
                        Object inputItem = outputs[i];
                        if (i > 0)
                        {
                            endStr += ", ";
                        }
                        if (inputItem == null)
                        {
                            endStr += "<null>";
                        }
                        else if (inputItem is String)
                        {
                            endStr += inputItem;
                        }
                        else if (inputItem is Array || inputItem is IEnumerable)
                        {
                            endStr += StringUtil.ItemsToString(inputItem as IEnumerable);
                        }
                        else
                        {
                            endStr += inputItem.ToString();
                        }
                    }
                }
                // The trailing newline after the end banner leaves a blank line before the next
                // operation's start banner.
                endStr += Environment.NewLine + "<-<-<-<-<-<- OPERATION END <-<-<-<-<-<-" + Environment.NewLine;

                HostToolInfo.DefaultInstance.Message2TextWindow(endStr,
                    MsScciTypes.SccMsgFlags.SCC_MSG_INFORMATION);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, endStr);
            }
        }

        /// <summary>
        /// Write a message to SourceCode Control Plug-in Provider tool window.
        /// </summary>
        /// <param name="msg">the message that will be shown on SourceCode Control Plug-in Provider tool window</param>
        internal static void TraceMessage(String msg, MsScciTypes.SccMsgFlags msgFlags)
        {
            if (!String.IsNullOrEmpty(msg))
            {
                HostToolInfo.DefaultInstance.Message2TextWindow(msg, msgFlags);
                // TraceInfo also writes to the tool window, so a non-empty message is shown there
                // twice: once with the caller's flags and once as information.
                TraceInfo(msg);
            }
        }

        /// <summary>
        /// Write a 'Info' message to RTC log file and SourceCode Control Plug-in Provider tool window.
        /// </summary>
        /// <param name="msg">the message that will be written to RTC log file and SourceCode Control Plug-in Provider tool window</param>
        internal static void TraceInfo(String msg)
        {
            // Null or empty messages are dropped by every trace helper, and nothing is written to
            // either target.
            if (!String.IsNullOrEmpty(msg))
            {
                HostToolInfo.DefaultInstance.Message2TextWindow(msg,
                    MsScciTypes.SccMsgFlags.SCC_MSG_INFORMATION);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, msg);
            }
        }

        /// <summary>
        /// Write a 'Error' message to RTC log file and SourceCode Control Plug-in Provider tool window.
        /// </summary>
        /// <param name="msg">the message that will be written to RTC log file and SourceCode Control Plug-in Provider tool window</param>
        internal static void TraceError(String msg)
        {
            if (!String.IsNullOrEmpty(msg))
            {
                HostToolInfo.DefaultInstance.Message2TextWindow(msg,
                    MsScciTypes.SccMsgFlags.SCC_MSG_ERROR);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, msg);
            }
        }

        /// <summary>
        /// Write a 'Warning' message to RTC log file and SourceCode Control Plug-in Provider tool window.
        /// </summary>
        /// <param name="msg">the message that will be written to RTC log file and SourceCode Control Plug-in Provider tool window</param>
        internal static void TraceWarning(String msg)
        {
            if (!String.IsNullOrEmpty(msg))
            {
                HostToolInfo.DefaultInstance.Message2TextWindow(msg,
                    MsScciTypes.SccMsgFlags.SCC_MSG_WARNING);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, msg);
            }
        }

        /// <summary>
        /// Write a 'Verbose' message to RTC log file and SourceCode Control Plug-in Provider tool window.
        /// </summary>
        /// <param name="msg">the message that will be written to RTC log file and SourceCode Control Plug-in Provider tool window</param>
        internal static void TraceVerbose(String msg)
        {
            if (!String.IsNullOrEmpty(msg))
            {
                // Verbose messages appear in the tool window as plain information, since they are
                // shown with the same flag as TraceInfo; only the log level differs.
                HostToolInfo.DefaultInstance.Message2TextWindow(msg,
                    MsScciTypes.SccMsgFlags.SCC_MSG_INFORMATION);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, msg);
            }
        }

    }
}
