/*
 * Runs the checks that each flow target's process configuration asks for, either static analysis
 * or unit tests, and gathers the resulting advice. The constructor wraps each FlowTargetData in a
 * FlowTargetInfo. RunAnalysis or RunTest then call Run with a precondition ID. For every target,
 * Run parses that target's precondition XML through ParseXmlAndGetData into a ToolConfigData and
 * stores it on the target. For stream targets that have a config, Run hands it to CodeToolFactory
 * to analyse the affected projects. Advises and Success hold the outcome of the latest Run, and
 * CanOverride reads the configs Run stored.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.util;
using System.Xml;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.codetools
{
   class CodeAnalyzer
   {
        /// <summary>
        /// ARG marks the start of the arguments attribute. CMD and COMPONENTS mark where its value
        /// ends, and are passed to CodeToolUtil.PreProcessArgumentXml so that quotes inside the
        /// value can be escaped before parsing.
        /// </summary>
        private const String ARG = "arguments=\"";
        private const String CMD = "command=\"";
        private const String COMPONENTS = "components=\"";
        private const String STATIC_ANALYSIS_PRECONDITION_ID = "com.ibm.team.process.vsclient.deliver.requireStaticAnalysis";
        private const String UNIT_TEST_PRECONDITION_ID = "com.ibm.team.process.vsclient.deliver.requireVsTestRun";
               
        private readonly IScmFunctions scmProvider;
        /// <summary>
        /// Holds one entry per flow target passed to the constructor. Each entry's ConfigData is
        /// overwritten on every Run.
        /// </summary>
        private List<FlowTargetInfo> flowTargets;

        public List<SubOperationData> Advises { get; private set; }
        public bool Success { get; private set; }
        
        internal CodeAnalyzer(IScmFunctions provider, IEnumerable<FlowTargetData> flowTargetData)
        {
            Advises = null;
            scmProvider = provider;
            flowTargets = GetFlowTargetInfo(flowTargetData);
        }

        private List<FlowTargetInfo> GetFlowTargetInfo(IEnumerable<FlowTargetData> flowTargetData)
        {
            List<FlowTargetInfo> flowTargetArray = new List<FlowTargetInfo>();
            foreach (FlowTargetData flowTargetElement in flowTargetData)
            {
                flowTargetArray.Add(new FlowTargetInfo(flowTargetElement));
            }

            return flowTargetArray;
        }

        /// <summary>
        /// True only when every flow target is overrulable. An empty list gives true, and a target
        /// with no ConfigData, as before any Run, counts as overrulable. For example, two targets
        /// whose configs say true and false give false.
        /// </summary>
        public bool CanOverride
        {
            get {
                bool overRulable = true;
                if (flowTargets != null)
                {
                    foreach (FlowTargetInfo flowTargetElement in flowTargets)
                    {
                        overRulable = overRulable & flowTargetElement.IsOverrulable;
                    }
                }
                return overRulable; 
            }
        }


        /// <summary>
        /// Returns true unconditionally; ShouldRunUnitTests does the same.
        /// </summary>
        internal bool ShouldRunCodeAnalysis()
        {           
            return true;
        }

        internal bool ShouldRunUnitTests()
        {
                      return true;
        }

        /// <summary>
        /// Finds the jp06:precondition element whose id equals preConditionID and turns its
        /// embedded tool configuration into a ToolConfigData. Returns null when no element matches,
        /// and if several match, the last one wins. Any exception while parsing becomes a
        /// DummyErrorConfigData carrying one error advice, so callers see a failed configuration as
        /// an analysis result rather than as an exception.
        /// </summary>
        private static ToolConfigData ParseXmlAndGetData(String xmlData, String preConditionID, String startingString, 
                                              String endingString, String repoName, String paName)
        {
            ToolConfigData configData = null;
            bool overRidee = true;
            String toolID = null;
            
            try
            {
                XmlDocument docXpath = new XmlDocument();
                docXpath.InnerXml = xmlData;

                // GetElementsByTagName matches the qualified name, so the element must use the
                // jp06 prefix literally.
                XmlNodeList preConditionList = (docXpath.GetElementsByTagName("jp06:precondition"));
                foreach (XmlElement item in preConditionList)
                {
                    System.Xml.XPath.XPathNavigator preConditionapth = item.CreateNavigator();

                    if (preConditionapth != null)
                    {
                        String preconditionId = preConditionapth.GetAttribute("id", item.NamespaceURI);

                        if (preConditionID.Equals(preconditionId))
                        {
                            // TryParse sets overRidee to false when the attribute is missing or
                            // not a boolean, so such a precondition is not overrulable. The
                            // initial true only reaches the error config built in the catch when
                            // the failure happens before any match.
                            Boolean.TryParse(preConditionapth.GetAttribute("overrulable", item.NamespaceURI), out overRidee);
                                
                            // The first child's text holds the tool configuration as an XML
                            // string. It is parsed a second time after the quotes in its arguments
                            // value are escaped. The first child of its root is taken as the tool
                            // element, whose id selects the tool, and the root's inner XML is
                            // handed to the factory.
                            XmlNode xmlChildData = item.FirstChild;
                            XmlDocument docChildData = new XmlDocument();
                            docChildData.InnerXml = CodeToolUtil.PreProcessArgumentXml(xmlChildData.InnerText, startingString, endingString);
                            if (docChildData.FirstChild != null && docChildData.FirstChild.FirstChild != null)
                            {
                                XmlNode childFirstData = docChildData.FirstChild.FirstChild;
                                System.Xml.XPath.XPathNavigator childPreConditionapth = childFirstData.CreateNavigator();
                                toolID = childPreConditionapth.GetAttribute("id", childFirstData.NamespaceURI);
			                    configData = CodeToolFactory.DefaultInstance.GetConfigData(toolID, overRidee, 
				                    docChildData.FirstChild.InnerXml);

			                    // When the factory returns no config for the tool id, an
			                    // always-error config is used instead, with advice naming that id,
			                    // so the run reports the unsupported tool. The cast requires the
			                    // factory to return a DummyErrorConfigData for this id, as
			                    // DummyErrorTool.GetToolData does.
			                    if (configData == null)
			                    {
				                    DummyErrorConfigData dummy = (DummyErrorConfigData)CodeToolFactory.DefaultInstance
					                    .GetConfigData("com.ibm.team.com.vs.tool.AlwaysError", overRidee, null);
				                    dummy.AddAddvise(new SubOperationData(String.Empty)
				                    {
					                    Severity = Severity.ERROR,
					                    Message = FilesystemUIResources.UnsupportedTool,
					                    Problem = String.Format(FilesystemUIResources.UnsupportedToolErrorMsg, toolID),
					                    Data = null,
					                    Reason = String.Format(FilesystemUIResources.FailedReadingProcessConfMsg, paName, repoName)
				                    });
				                    configData = dummy;
			                    }
                            }
                        } 
                    }
                }
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("Error parsing the precondition xml for project area {0} in repository {1} having xml {2}", paName, repoName, xmlData));
                DummyErrorConfigData dummy = (DummyErrorConfigData)CodeToolFactory.DefaultInstance
                    .GetConfigData("com.ibm.team.com.vs.tool.AlwaysError", overRidee, null);
                dummy.AddAddvise(new SubOperationData(String.Empty)
                {
                    Severity = Severity.ERROR,
                    Message = FilesystemUIResources.ErrorAnalysisMessage,
                    Problem = FilesystemUIResources.FailedReadingProcessConfiguration,
                    Data = null,
                    Reason = String.Format(FilesystemUIResources.FailedReadingProcessConfMsg, paName, repoName)
                });
                configData = dummy;
            }
            return configData;
        }

        internal bool RunAnalysis()
        {
            return Run(STATIC_ANALYSIS_PRECONDITION_ID, ARG, CMD);
        }

        internal bool RunTest()
        {
            return Run(UNIT_TEST_PRECONDITION_ID, ARG, COMPONENTS);
        }

        /// <summary>
        /// Advises is replaced on each call, so the results of an earlier RunAnalysis are gone once
        /// RunTest runs. Success is true when no target produced any advice, including when no
        /// target needed analysis.
        /// </summary>
        private bool Run(String preConditionID, String startingString, String endingString)
        {
            Advises = new List<SubOperationData>(1);
            foreach (FlowTargetInfo flowTargetElement in flowTargets)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(flowTargetElement.RepositoryURL);

                // Storing the config on the target drives both NeedsAnalysis and IsOverrulable,
                // which CanOverride later reads.
                flowTargetElement.ConfigData = ParseXmlAndGetData(flowTargetElement.GetPrecondtionsXML(), preConditionID, 
                                                                startingString, endingString, repository.ConnectionInfo.Name,
                                                                flowTargetElement.ProjectAreaName);

                if (flowTargetElement.NeedsAnalysis)
                {                   
                    // The affected projects are worked out from the target's change sets and
                    // stored on the config before analysis, so the tool runs against them.
                    ProjectInfo[] myProjects = VisualStudioFlowTargetAnalyzerHelper.GetAffectedProjects(scmProvider, flowTargetElement.GetChangeSets(), null);
                    flowTargetElement.ConfigData.EffectedProjects = myProjects;                      

                    List<SubOperationData> tempAdvises = CodeToolFactory.DefaultInstance.Analyse(flowTargetElement.ConfigData, flowTargetElement.ConfigData.ToolID);                    
                    
                    if (tempAdvises != null && tempAdvises.Count > 0)
                    {
                        Advises.AddRange(tempAdvises);
                    }
                }
            }


            Success = (Advises.Count == 0);
            return (Success);
        }

        /// <summary>
        /// Pairs one FlowTargetData with the config parsed for it during the latest Run.
        /// </summary>
        private class FlowTargetInfo
        {
            public ToolConfigData ConfigData {get; set;}

            private FlowTargetData flowTargetData;

            public FlowTargetInfo(FlowTargetData flowTargetData)
            {
               this.flowTargetData = flowTargetData;
            }

            /// <summary>
            /// Only stream targets with a parsed config are analysed. A null config means no
            /// matching precondition was found.
            /// </summary>
            public bool NeedsAnalysis
            {
                get{
                    return ((ConfigData != null) && (flowTargetData.IsStream));
                }
            }

            public string GetPrecondtionsXML()
            {
                return flowTargetData.PreCondtionXML;
            }

            public List<PCTreeItem> GetChangeSets()
            {
                return (flowTargetData.GetChangeSets());
            }

            public String RepositoryURL
            {
                get {
                    return flowTargetData.RepositoryURL;
                }
            }

            public String ProjectAreaName
            {
                get {
                    return flowTargetData.ProjectAreaName;
                }
            }

            public String ProjectAreaId
            {
                get {
                    return flowTargetData.ProjectAreaId;
                }
            }

            public bool IsOverrulable
            {
                get {
                    // With no config, nothing restricts overriding, so null counts as overrulable.
                    return (ConfigData == null )||(ConfigData.IsOverrulable);
                }
            }
        }
    }
}
