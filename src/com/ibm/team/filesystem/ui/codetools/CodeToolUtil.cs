/*
 * Shared helpers for the code tools. They escape and restore quotes in tool arguments, resolve
 * ${VAR} values from environment variables, decide from file timestamps whether a project needs
 * building or analysing, and read element names and attributes from advice XML. OutputBuffer
 * collects a child process's output lines under a lock so that another thread can read them. The
 * quote helpers work as a pair: PreProcessArgumentXml replaces quotes with the INTERNAL_QUOTE
 * marker so the XML parses, and GetArguments turns the marker back into quotes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using com.ibm.team.foundation.core.data;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.util;
using System.Xml;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.codetools
{
   class CodeToolUtil
   {
       internal class OutputBuffer
       {
           private readonly StringBuilder processOutput = new StringBuilder();
           private int numLines;

           /// <summary>
           /// Skips null and empty lines. Each appended line increments numLines and calls
           /// PulseAll, waking any thread blocked in Monitor.Wait on this instance.
           /// </summary>
           public void ReadHandler(object sendingProcess, System.Diagnostics.DataReceivedEventArgs outLine)
           {
               // Collect the normal output.
               if (!String.IsNullOrEmpty(outLine.Data))
               {
                   lock (this)
                   {
                       processOutput.Append(outLine.Data).Append(Environment.NewLine);
                       numLines++;
                       Monitor.PulseAll(this);
                   }
               }
           }

           public string Buffer
           {
               get
               {
                   string content = null;
                   lock (this)
                   {
                       content = processOutput.ToString();
                   }
                   return content;
               }
           }
       }


       private const String INTERNAL_QUOTE = "__q_o_e__";

       /// <summary>
       /// Escapes the double quotes in the value between startingString and endingString so the
       /// text parses as XML. For example, with arguments=" and command=", the text
       /// arguments="/p:"a b"" command="x" gives the value /p:"a b"", which is trimmed and stripped
       /// of its last character, the attribute's closing quote, to /p:"a b". Each quote in it then
       /// becomes the marker. Every occurrence of that value in the text is replaced. The text
       /// comes back unchanged when either string is missing, when the end comes too early, or on
       /// any exception, such as an empty trimmed value.
       /// </summary>
       internal static string PreProcessArgumentXml(string xmlText, string startingString, string endingString)
       {
           try
           {
               if (!String.IsNullOrEmpty(xmlText))
               {
                   int start = xmlText.IndexOf(startingString);
                   int end = xmlText.IndexOf(endingString);

                   if (start != -1 && end != -1 && end > start + startingString.Length)
                   {
                       start += startingString.Length;
                       string argumentValue = xmlText.Substring(start, end - start);

                       argumentValue = argumentValue.Trim();
                       // remove the closing quote at the end
                       argumentValue = argumentValue.Substring(0, argumentValue.Length - 1);

                       // escape all internal double quotes
                       String newArgumentValue = argumentValue.Replace("\"", INTERNAL_QUOTE);

                       xmlText = xmlText.Replace(argumentValue, newArgumentValue);
                   }
               }
           }
           catch (Exception)
           {
           }

           return xmlText;
       }

       internal static String ReplaceInternalQuote(String text)
       {
           return text.Replace(INTERNAL_QUOTE, "\"");
       }

       /// <summary>
       /// Strips the leading ${ and the trailing }, so ${TOOL_HOME} looks up TOOL_HOME. Returns
       /// null when the variable is not set.
       /// </summary>
       internal static String GetValueFromEnvVar(String envVar)
       {
           envVar = envVar.Substring(2, envVar.Length - 3);

           return Environment.GetEnvironmentVariable(envVar);
       }

       /// <summary>
       /// The environment value is used only when the key has the ${...} form and the variable is
       /// set. Otherwise the key itself is returned with the marker turned back into quotes, so an
       /// unset ${VAR} stays as literal text.
       /// </summary>
       internal static String GetArguments(String argumentKey)
       {
           String str = null;
           if (!String.IsNullOrEmpty(argumentKey) && argumentKey.StartsWith("${") && argumentKey.EndsWith("}"))
           {
                str = GetValueFromEnvVar(argumentKey);
           }
           return str ?? ReplaceInternalQuote(argumentKey);
       }

       /// <summary>
       /// Resolves a ${VAR} home the same way, then appends the command file name. Returns null
       /// when the variable is unset or the home is null.
       /// </summary>
       internal static string GetToolHomePath(String toolHomeVar, String toolCommand)
       {
           String toolHome;
           if (!String.IsNullOrEmpty(toolHomeVar) && toolHomeVar.StartsWith("${") && toolHomeVar.EndsWith("}"))
           {
                toolHome = GetValueFromEnvVar(toolHomeVar);
           }
           else
           {
               toolHome = toolHomeVar;
           }

           if (toolHome == null)
           {
               return null;
           }
           else
           {
               return Path.Combine(toolHome, toolCommand);
           }
       }

       /// <summary>
       /// lastModified must be in UTC ticks, the unit it is compared with. A missing output file
       /// always requires a build.
       /// </summary>
       internal static bool IfProjectBuildRequired(String prjOutFilePath, long lastModified)
       {
           bool fileIfprjOutFilePathIsExists = File.Exists(prjOutFilePath);

           if (fileIfprjOutFilePathIsExists)
           {
               long outFileModfiedTime = File.GetLastWriteTimeUtc(prjOutFilePath).Ticks;
               return outFileModfiedTime < lastModified;
           }
           else
           {
               return true;
           }
       }

       internal static bool IsValidFile(string filePath)
       {
           try
           {
               return (File.Exists(filePath) && (File.GetAttributes(filePath) & FileAttributes.Directory) != FileAttributes.Directory);
           } 
           catch(Exception)
           {
               return false;
           }
       } 
       
       /// <summary>
       /// Analysis is required when the output file is missing or was written after the last
       /// recorded successful run for the key. With no recorded run, GetLastRun gives 0 or -1, so
       /// any existing file counts as newer.
       /// </summary>
       internal static bool IfAnalysisRequired(String prjOutFile, IDictionary<string, long> successfulRuns, string key)
       {
           return File.Exists(prjOutFile) ? File.GetLastWriteTimeUtc(prjOutFile).Ticks > GetLastRun(successfulRuns, key) : true;
       }
       /// <summary>
       /// Records the output file's current write time for the key, so IfAnalysisRequired returns
       /// false until the file is written again. Does nothing when the dictionary is null.
       /// </summary>
       internal static void AddSuccessRun(String prjOutFile, IDictionary<string, long> successfulRuns, string key)
       {
           if (successfulRuns != null)
           {
               lock (successfulRuns)
               {
                   if (successfulRuns.ContainsKey(key))
                   {
                       successfulRuns.Remove(key);
                   }
                   successfulRuns[key] = File.GetLastWriteTimeUtc(prjOutFile).Ticks;
               }
           }
       }
       
       /// <summary>
       /// Returns -1 for a null dictionary. For a missing key, TryGetValue resets lastRun to 0.
       /// </summary>
       private static long GetLastRun(IDictionary<string, long> successfulRuns, string key)
       {
           long lastRun = -1;
           if (successfulRuns != null)
           {
               lock (successfulRuns)
               {
                   successfulRuns.TryGetValue(key, out lastRun);
               }
           }
           return lastRun;
       }
       internal static string GetProjectOutputFilePath(ProjectInfo project)
       {
           return Path.Combine(project.FullPath, project.OutFileName);
       }

       /// <summary>
       /// Returns the name of the document's root element, or an empty string for null or empty
       /// input. Malformed XML throws.
       /// </summary>
       internal static string GetAdviceProblemId(String xmlData)
       {
           if (!String.IsNullOrEmpty(xmlData))
           {
               XmlDocument doc = new XmlDocument();
               doc.InnerXml = xmlData;

               foreach (var item in doc.ChildNodes)
               {
                   XmlElement element = item as XmlElement;
                   if (element != null)
                   {
                       if (!String.IsNullOrEmpty(element.Name))
                       {
                           return element.Name;
                       }
                   }
               }
           }
           return String.Empty;
       }

       /// <summary>
       /// Maps each attribute of the root element to its value, keeping the first value seen for a
       /// name. Null or empty input gives an empty map.
       /// </summary>
       internal static IDictionary<String, String> GetActionData(String xmlData)
       {
           IDictionary<String, String> actionMap = new Dictionary<String, String>();
           if (!String.IsNullOrEmpty(xmlData))
           {
               foreach (object item in new XmlDocument() { InnerXml = xmlData }.ChildNodes)
               {
                   XmlElement element = item as XmlElement;
                   if (element != null && element.Attributes != null)
                   {
                       foreach (object attr in element.Attributes)
                       {
                           XmlNode attrNode = attr as XmlNode;
                           if (attrNode != null)
                           {
                               String key = attrNode.Name;
                               String value = attrNode.Value;
                               if (!actionMap.ContainsKey(key))
                               {
                                   actionMap[key] = value;
                               }
                           }
                       }
                   }
               }
           }
           return actionMap;
       }
   }
}
