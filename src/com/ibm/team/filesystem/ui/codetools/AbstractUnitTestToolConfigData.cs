/*
 * Holds the settings of a unit-test tool, read once from an XML fragment when the object is built.
 * The constructor stores the XML and calls ParseXML, which copies the root element's home,
 * components, testfile and arguments attributes into fields that the properties return unchanged.
 * Subclasses supply the tool's ID, name and command.
 */
using System;
using System.Xml;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.filesystem.ui.codetools
{
    public abstract class AbstractUnitTestToolConfigData : ToolConfigData
    {
        private readonly string configXML;
        private string toolHome;
        private string toolArguments;
        private string excludedComponents;
        private string testFile;

        protected AbstractUnitTestToolConfigData(bool overrulable, String configXML) : base(overrulable)
        {
            this.configXML = configXML;
            ParseXML();
        }

        /// <summary>
        /// GetAttribute yields an empty string for a missing attribute. Any failure, such as
        /// malformed XML, is only traced, and fields not yet reached stay null. The arguments value
        /// goes through CodeToolUtil.GetArguments, so a ${VAR} form becomes that environment
        /// variable's value.
        /// </summary>
        protected void ParseXML()
        {
            try
            {
                XmlDocument docXpath = new XmlDocument();
                docXpath.InnerXml = configXML;
                System.Xml.XPath.XPathNavigator docXpathNavigator = docXpath.DocumentElement.CreateNavigator();
                
                toolHome = docXpathNavigator.GetAttribute("home", docXpath.NamespaceURI);
                excludedComponents = docXpathNavigator.GetAttribute("components", docXpath.NamespaceURI);
                testFile = docXpathNavigator.GetAttribute("testfile", docXpath.NamespaceURI);
                toolArguments = CodeToolUtil.GetArguments(docXpathNavigator.GetAttribute("arguments", docXpath.NamespaceURI));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Parsing Unit test tool data");
                RTCTrace.Msg(TraceLevel.Error, "Exception :" + e);
            }
        }

        public string TestFile
        {
            get { return testFile; }
        }

        protected string ExcludedComponents
        {
            get { return excludedComponents; }
        }

        public override string ToolHome
        {
            get { return toolHome; }
        }

        public override string Arguments
        {
            get { return toolArguments; }
        }
    }
}
