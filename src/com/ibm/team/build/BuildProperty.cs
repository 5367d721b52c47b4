namespace com.ibm.team.build
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;



    //<summary> A name-value pair defining some property for a build. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildProperty : com.ibm.team.repository.dtos.Value
    {

        //<summary> The name of this property.  Note that the string 'personal.build' has special meaning when querying for build definition properties. </summary>
        // <value>The name of this property.  Note that the string 'personal.build' has special meaning when querying for build definition properties.</value>
        [DataMember(Order = 1, Name="name")]
        public System.String Name {get; set; }


        //<summary> The value of this property.  Note that the string 'personal.build' has special meaning when querying for build definition properties. </summary>
        // <value>The value of this property.  Note that the string 'personal.build' has special meaning when querying for build definition properties.</value>
        [DataMember(Order = 2, Name="value")]
        public System.String Value {get; set; }


        //<summary> The description of this property. </summary>
        // <value>The description of this property.</value>
        [DataMember(Order = 3, Name="description")]
        public System.String Description {get; set; }


        //<summary> The kind of this property.  Currently that can be one of 'personalBuild' or 'recordPersonalBuildResult'. </summary>
        // <value>The kind of this property.  Currently that can be one of 'personalBuild' or 'recordPersonalBuildResult'.</value>
        [DataMember(Order = 4, Name="kind")]
        public System.String Kind {get; set; }


        //<summary> Is a value required for this property. </summary>
        // <value>Is a value required for this property.</value>
        [DataMember(Order = 5, Name="required")]
        public System.Boolean Required {get; set; }


        //<summary> Indicates whether this property is editable from a build definition. </summary>
        // <value>Indicates whether this property is editable from a build definition.</value>ElementType
        [DataMember(Order = 6, Name="genericEditAllowed")]
        public System.Boolean? _genericEditAllowedInternal {get; set; }

        /// <summary>
        /// Wraps the nullable serialized field so callers always get a plain bool. A payload that
        /// omits "genericEditAllowed" deserializes to null, and this property then reports the
        /// property as editable.
        /// </summary>
        public System.Boolean GenericEditAllowed {
            get
            {
                // An absent value defaults to true, not to the bool default of false. Reading the
                // field with GetValueOrDefault alone would make every property from an older or
                // partial payload look non-editable.
                if (_genericEditAllowedInternal == null) return true;
                // The field is known to be non-null at this point, so this returns the stored
                // value exactly.
                return _genericEditAllowedInternal.GetValueOrDefault();
            }

            // Setting any value stores it explicitly, so once set, the field is always serialized
            // and the null default no longer applies. Assigning false here and then reading back
            // gives false, not true.
            set
            {
                // Only this setter and the serializer write the backing field. Code that sets
                // _genericEditAllowedInternal directly to null restores the default of true on the
                // next read.
                _genericEditAllowedInternal = value;
            }
        }


        //<summary> The label of this property. </summary>
        // <value>The label of this property.</value>
        [DataMember(Order = 7, Name="label")]
        public System.String Label {get; set; }


        //<summary> Indicates whether this property is a well-known property.  Setting build properties with well-known names and no kind defined will cause the the kind to be overwritten.  Well-known properties are sent to all build processors that receive properties, without any flow-modification as with flow_bits. </summary>
        // <value>Indicates whether this property is a well-known property.  Setting build properties with well-known names and no kind defined will cause the the kind to be overwritten.  Well-known properties are sent to all build processors that receive properties, without any flow-modification as with flow_bits.</value>
        [DataMember(Order = 8, Name="wellKnown")]
        public bool WellKnown {get; set; }


        //<summary> Indicates whether the build schedule can override this property. </summary>
        // <value>Indicates whether the build schedule can override this property.</value>
        [DataMember(Order = 9, Name="scheduleOverride")]
        public System.Boolean ScheduleOverride {get; set; }


        //<summary> Indicates whether this property is hidden from UI or not. </summary>
        // <value>Indicates whether this property is hidden from UI or not.</value>
        [DataMember(Order = 10, Name="hidden")]
        public System.Boolean Hidden {get; set; }
    }
}
