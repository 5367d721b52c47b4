using System;
using System.Collections;
using System.Collections.Generic;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.common.util {
    /// Summary description for TraceLogUtil.
    public class TraceLogUtil {
        #region TraceOperation

        /// <summary>
        /// Nothing is written when operationName is null or empty. Each input is written as
        /// "&lt;null&gt;", the string itself, "{ ... }" for collections, or ToString(). Strings are
        /// checked first so they are not listed character by character.
        /// </summary>
        public static void OperationStart(SessionDataCache sdc, string operationName, params object[] inputs) {
            if (!string.IsNullOrEmpty(operationName)) {
                string message = "->->->->->-> OPERATION START ->->->->->->" + Environment.NewLine;
                message += operationName + "(";
                if (inputs != null && inputs.Length > 0) {
                    for (int i = 0; i < inputs.Length; ++i) {
                        object obj = inputs[i];
                        if (i > 0) {
                            message += ", ";
                        }
                        if (obj == null) {
                            message += "<null>";
                        } else if (obj is string) {
                            message += obj; //string
                        } else if (obj is Array || obj is IEnumerable<object> || obj is IEnumerable) {
                            message += StringUtil.ItemsToString(obj as IEnumerable); //enumerable or colection
                        } else {
                            message += obj.ToString();
                        }
                    }
                }
                message += ");";
                // The message goes to the host output window first and then to the trace log at
                // Verbose level.
                Message2TextWindow(message, MsScciTypes.SccMsgFlags.SCC_MSG_INFO, sdc);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, message);
            }
        }

        // Called when a SCC method is exiting the main logic
        public static void OperationEnd(SessionDataCache sdc, string operationName, int retCode, params object[] outputs) {
            if (!string.IsNullOrEmpty(operationName)) {
                string message = "Result = " + retCode + Environment.NewLine;
                message += "Outputs: ";
                if (outputs != null && outputs.Length > 0) {
                    for (int i = 0; i < outputs.Length; ++i) {
                        object obj = outputs[i];
                        if (i > 0) {
                            message += ", ";
                        }
                        if (obj == null) {
                            message += "<null>";
                        } else if (obj is string) {
                            message += obj; //string
                        } else if (obj is Array || obj is IEnumerable) {
                            message += StringUtil.ItemsToString(obj as IEnumerable); //enumerable or colection
                        } else {
                            message += obj.ToString();
                        }
                    }
                }
                message = message + Environment.NewLine + "<-<-<-<-<-<- OPERATION END <-<-<-<-<-<-" + Environment.NewLine;
                Message2TextWindow(message, MsScciTypes.SccMsgFlags.SCC_MSG_INFO, sdc);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, message);
            }
        }

        #endregion TraceOperation

        // Called to add a message to tracelog, INFO level
        public static void TraceMessage(SessionDataCache sdc, string msg, MsScciTypes.SccMsgFlags msgFlags) {
            // msgFlags is not used; every message here goes out at INFO level.
            TraceInfo(sdc, msg);
        }

        // Called to add a message to tracelog, INFO level
        public static void TraceInfo(SessionDataCache sdc, string msg) {
            if (!string.IsNullOrEmpty(msg)) {
                Message2TextWindow(msg, MsScciTypes.SccMsgFlags.SCC_MSG_INFO, sdc);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, msg);
            }
        }

        // Called to add a message to tracelog, ERROR level
        public static void TraceError(SessionDataCache sdc, string msg) {
            if (!string.IsNullOrEmpty(msg)) {
                Message2TextWindow(msg, MsScciTypes.SccMsgFlags.SCC_MSG_ERROR, sdc);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, msg);
            }
        }

        // Called to add a message to tracelog, WARNING level
        public static void TraceWarning(SessionDataCache sdc, string msg) {
            if (!string.IsNullOrEmpty(msg)) {
                Message2TextWindow(msg, MsScciTypes.SccMsgFlags.SCC_MSG_WARNING, sdc);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, msg);
            }
        }

        // Called to add a message to tracelog, VERBOSE level
        public static void TraceVerbose(SessionDataCache sdc, string msg) {
            // The output window has no verbose flag, so verbose text is shown there as INFO, while
            // the trace log keeps the Verbose level.
            if (!string.IsNullOrEmpty(msg)) {
                Message2TextWindow(msg, MsScciTypes.SccMsgFlags.SCC_MSG_INFO, sdc);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, msg);
            }
        }

        // Send the message to the trace window
        private static void Message2TextWindow(string msg, MsScciTypes.SccMsgFlags msgFlags, SessionDataCache sdc) {
            // With no session or project data, the message reaches only the trace log.
            MsScciTypes.LpTextOutProc textOutputProc = null;
            
            if(sdc != null && sdc.ProjectData != null) {
                textOutputProc = sdc.ProjectData.TextOutProc;
            }

            // keep on trying until we finish putting the message on the output window (tryAgain becomes false), or until we have thrown an exception twice
            for (bool? tryAgain = null; textOutputProc != null && ((tryAgain.HasValue && tryAgain.Value) || !tryAgain.HasValue); ) {
                try {
                    textOutputProc.Invoke(msg, (uint)msgFlags);

                    //set the flag to stop trying again
                    tryAgain = false; //this method has worked fine

                    // The continue re-tests the loop condition, which now ends the loop because
                    // tryAgain is false.
                    continue;
                } catch (Exception e) {
                    //in the case of an exception, refresh the textOutputProc object in our cache and try again once, and if the retry does not work, then move on...
                    sdc.ProjectData.TextOutProcPfn = sdc.ProjectData.TextOutProcPfn; //call the setter to swap out the cached object (defensive validation check occurs)
                    textOutputProc = sdc.ProjectData.TextOutProc; //and call the getter once again to get the cached object...
                    // This sets true after the first exception and false after the second, so
                    // there is exactly one retry.
                    tryAgain = !tryAgain.HasValue;

                    //exception handling
                    RTCTrace.Exception(e);
                }
            }
        }
    }
}
