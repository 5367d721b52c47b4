namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> An instance of a specific build definition. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildDefinitionInstance : com.ibm.team.repository.dtos.Value
    {

        //<summary> The build definition for this instance. </summary>
        // <value>The build definition for this instance.</value>
        [DataMember(Order = 1, Name="buildDefinitionId")]
        public System.String BuildDefinitionId {get; set; }


        //<summary> Build-instance-specific label for this instance. </summary>
        // <value>Build-instance-specific label for this instance.</value>
        [DataMember(Order = 2, Name="label")]
        public System.String Label {get; set; }


        //<summary> Build-instance-specific description. </summary>
        // <value>Build-instance-specific description.</value>
        [DataMember(Order = 3, Name="description")]
        public System.String Description {get; set; }


        //<summary> Build-instance-specific properties that should be sent specifically to IBuildEngine processors.  Note that this is a superset of the properties specified in the build definition for this instance. </summary>
        // <value>Build-instance-specific properties that should be sent specifically to IBuildEngine processors.  Note that this is a superset of the properties specified in the build definition for this instance.</value>
        [DataMember(Order = 4, Name="properties")]
        public BuildProperty[] Properties {get; set; }


        //<summary> If non-null, this value, which specifies markers that should be ignored when determining the outcome of a  build, will be copied into a build result created under the  given build definition. </summary>
        // <value>If non-null, this value, which specifies markers that should be ignored when determining the outcome of a  build, will be copied into a build result created under the  given build definition.</value>
        [DataMember(Order = 5, Name="ignoreWarnings")]
        public System.Boolean IgnoreWarnings {get; set; }


        //<summary> A list of named, contributor-defined configuration elements.  See IBuildConfigurationElement for more information. </summary>
        // <value>A list of named, contributor-defined configuration elements.  See IBuildConfigurationElement for more information.</value>
        [DataMember(Order = 6, Name="configurationElements")]
        public BuildConfigurationElement[] ConfigurationElements {get; set; }
    }
}
