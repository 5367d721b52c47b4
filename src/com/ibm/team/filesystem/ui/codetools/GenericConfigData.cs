/*
 * Holds the settings of a generic analysis tool whose executable is named in the XML, read once
 * when the object is built. ParseXML copies the root element's name, home, excludeprojects,
 * arguments and command attributes into fields, and the overridden properties return them
 * unchanged. Arguments in ${VAR} form are replaced by the environment variable's value.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.codetools
{
   class GenericConfigData : CodeAnalysisToolConfigData {
        private readonly string configXML;
        private string toolHome;
        private string toolName;
        private string[] excludedProjects;
        private string toolArguments;
        private string command;

        public GenericConfigData(bool overrulable, String configXML) : base(overrulable)
        {
            this.configXML = configXML;
            ParseXML();
        }

        /// <summary>
        /// Reads attributes from the root element of the XML. On error it only traces, so fields set
        /// before the failure keep their values and the rest stay null.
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
                // Read last, so a failure in any earlier step leaves the command null.
                command = docXpathNavigator.GetAttribute("command", docXpath.NamespaceURI);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Parsing Generic tool data");
                RTCTrace.Msg(TraceLevel.Error, "Exception :" + e);
            }
        }

        /// <summary>
        /// Splits on commas and removes empty entries but does not trim. So A,,B gives two names
        /// and A, B keeps a leading space. A null or empty attribute gives an empty array.
        /// </summary>
        private static string[] GetProjects(string attribute)
        {
            if (String.IsNullOrEmpty(attribute))
            {
                return new String[0];
            }
            return attribute.Split(new Char[]{','}, StringSplitOptions.RemoveEmptyEntries);
        }

        public override string ToolID
        {
            get { return "com.ibm.team.scm.vsclient.generic"; }
        }

        /// <summary>
        /// Returned as written, possibly in ${VAR} form. CodeToolUtil.GetToolHomePath resolves that
        /// form and joins the command.
        /// </summary>
        public override string ToolHome
        {
            get { return toolHome; }
        }

        public override string Command
        {
            get { return command; }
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
        /// Null only when parsing failed before excludeprojects was read.
        /// </summary>
        protected override string[] ExcludedProjects
        {
            get { return excludedProjects; }
        }
    }

}
