namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A definition of how the Build Manager should perform a  build. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildDefinition : com.ibm.team.repository.Auditable, IBuildDefinitionHandle
    {

        //<summary> The unique identifier for this definition.  This must not contain  the '~' and '#' symbols. </summary>
        // <value>The unique identifier for this definition.  This must not contain  the '~' and '#' symbols.</value>
        [DataMember(Order = 1, Name="id")]
        public System.String Id {get; set; }


        //<summary> The policy to use when deleting results of this definition. </summary>
        // <value>The policy to use when deleting results of this definition.</value>
        [DataMember(Order = 2, Name="buildResultPruningPolicy")]
        public BuildResultPruningPolicy BuildResultPruningPolicy {get; set; }


        //<summary> The description of this build definition. </summary>
        // <value>The description of this build definition.</value>
        [DataMember(Order = 3, Name="description")]
        public System.String Description {get; set; }


        //<summary> Properties that should be passed into each IBuildInstance.  See the IBuildProperty class for more information. </summary>
        // <value>Properties that should be passed into each IBuildInstance.  See the IBuildProperty class for more information.</value>
        [DataMember(Order = 4, Name="properties")]
        public BuildProperty[] Properties {get; set; }


        //<summary> If non-null, requests specified for this build definition will be scheduled according to the given schedule. </summary>
        // <value>If non-null, requests specified for this build definition will be scheduled according to the given schedule.</value>ElementType
        [DataMember(Order = 5, Name="buildSchedule")]
        public BuildSchedule BuildSchedule {get; set; }


        //<summary> If non-null, this value, which specifies markers that should be ignored when determining the outcome of a  build, will be copied into a build result created under the  given build definition. </summary>
        // <value>If non-null, this value, which specifies markers that should be ignored when determining the outcome of a  build, will be copied into a build result created under the  given build definition.</value>
        [DataMember(Order = 6, Name="ignoreWarnings")]
        public System.Boolean IgnoreWarnings {get; set; }


        //<summary> The build average data stored for this build definition. </summary>
        // <value>The build average data stored for this build definition.</value>ElementType
        [DataMember(Order = 7, Name="buildAverageData")]
        public IBuildAverageDataHandle BuildAverageData {get; set; }


        //<summary> The process area to which this build definition belongs.  If null, the  build definition is global. </summary>
        // <value>The process area to which this build definition belongs.  If null, the  build definition is global.</value>ElementType
        [DataMember(Order = 8, Name="processArea")]
        public com.ibm.team.process.IProcessAreaHandle ProcessArea {get; set; }


        //<summary> The expected contributions for this build. </summary>
        // <value>The expected contributions for this build.</value>ElementType
        [DataMember(Order = 9, Name="expectedContributions")]
        public ExpectedContribution[] ExpectedContributions {get; set; }


        //<summary> A list of named, contributor-defined configuration elements.  See IBuildConfigurationElement for more information. </summary>
        // <value>A list of named, contributor-defined configuration elements.  See IBuildConfigurationElement for more information.</value>
        [DataMember(Order = 10, Name="configurationElements")]
        public BuildConfigurationElement[] ConfigurationElements {get; set; }
    }
}
