/*
 * Holds the FxCop analysis settings read from one XML fragment. The constructor stores the XML,
 * and ParseXML copies the root element's name, home, excludeprojects and arguments attributes into
 * fields that the overridden properties return. The command is always FxCopCmd.exe. The arguments
 * value goes through CodeToolUtil.GetArguments, so a ${VAR} form becomes the variable's value.
 */
using System;
using System.Diagnostics;
using System.Xml;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.codetools
{
   class FxCopConfigData : CodeAnalysisToolConfigData {
        const string FxCopCmd = "FxCopCmd.exe";
        private readonly string configXML;
        private string toolHome;
        private string toolName;
        private string[] excludedProjects;
        private string toolArguments;

        public FxCopConfigData(bool overrulable, String configXML)
            : base(overrulable)
        {
            this.configXML = configXML;
            ParseXML();
        }

        /// <summary>
        /// Reads attributes from the root element of the XML. On error it only traces, and the
        /// remaining fields stay null.
        /// </summary>
        private void ParseXML()
        {
            try
            {
                XmlDocument docXpath = new XmlDocument();
                docXpath.InnerXml = configXML;
                System.Xml.XPath.XPathNavigator docXpathNavigator = docXpath.DocumentElement.CreateNavigator();

                toolName = docXpathNavigator.GetAttribute("name", docXpath.NamespaceURI);
                toolHome = docXpathNavigator.GetAttribute("home", docXpath.NamespaceURI);
                excludedProjects = GetProjects(docXpathNavigator.GetAttribute("excludeprojects", docXpath.NamespaceURI));
                toolArguments = CodeToolUtil.GetArguments(docXpathNavigator.GetAttribute("arguments", docXpath.NamespaceURI));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Parsing FxCop tool data");
                RTCTrace.Msg(TraceLevel.Error, "Exception :" + e);
            }
        }

        public override string ToolID
        {
            get { return "com.ibm.team.scm.vsclient.fxcop"; }
        }

        /// <summary>
        /// Returned as written in the XML, possibly in ${VAR} form, which
        /// CodeToolUtil.GetToolHomePath can resolve.
        /// </summary>
        public override string ToolHome
        {
            get { return toolHome; }
        }

        public override string Command
        {
            get { return FxCopCmd; }
        }

        public override string ToolName
        {
            get { return toolName; }
        }

        public override string Arguments
        {
            get { return toolArguments; }
        }

        /// <summary>
        /// Null when parsing failed before this attribute was read; otherwise an array, possibly
        /// empty.
        /// </summary>
        protected override string[] ExcludedProjects
        {
            get { return excludedProjects; }
        }

        /// <summary>
        /// Splits on commas and drops empty entries without trimming. So A,,B gives A and B, while
        /// A, B keeps the leading space in the second name. Null or empty input gives an empty
        /// array.
        /// </summary>
        private static string[] GetProjects(string attribute)
        {
            if (String.IsNullOrEmpty(attribute))
            {
                return new String[0];
            }
            return attribute.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
