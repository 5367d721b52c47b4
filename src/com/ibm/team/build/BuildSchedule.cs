namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A schedule for automatically creating build requests. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildSchedule : com.ibm.team.repository.dtos.Value
    {

        //<summary> The interval between builds in minutes. This defaults to zero, which builds after every scheduler execution. </summary>
        // <value>The interval between builds in minutes. This defaults to zero, which builds after every scheduler execution.</value>
        [DataMember(Order = 1, Name="buildInterval")]
        public System.Int32 BuildInterval {get; set; }


        //<summary> The hour at which to build if the build runs on a daily boundary (i.e. not hourly). </summary>
        // <value>The hour at which to build if the build runs on a daily boundary (i.e. not hourly).</value>
        [DataMember(Order = 2, Name="buildHour")]
        public System.Int32 BuildHour {get; set; }


        //<summary> The minute at which to build if the build runs on a daily boundary (i.e. not hourly). </summary>
        // <value>The minute at which to build if the build runs on a daily boundary (i.e. not hourly).</value>
        [DataMember(Order = 3, Name="buildMinute")]
        public System.Int32 BuildMinute {get; set; }


        //<summary> Indicates whether or not to build on Monday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Monday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 4, Name="buildOnMonday")]
        public System.Boolean BuildOnMonday {get; set; }


        //<summary> Indicates whether or not to build on Wednesday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Wednesday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 5, Name="buildOnWednesday")]
        public System.Boolean BuildOnWednesday {get; set; }


        //<summary> Indicates whether or not to build on Tuesday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Tuesday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 6, Name="buildOnTuesday")]
        public System.Boolean BuildOnTuesday {get; set; }


        //<summary> Indicates whether or not to build on Thursday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Thursday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 7, Name="buildOnThursday")]
        public System.Boolean BuildOnThursday {get; set; }


        //<summary> Indicates whether or not to build on Friday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Friday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 8, Name="buildOnFriday")]
        public System.Boolean BuildOnFriday {get; set; }


        //<summary> Indicates whether or not to build on Saturday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Saturday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 9, Name="buildOnSaturday")]
        public System.Boolean BuildOnSaturday {get; set; }


        //<summary> Indicates whether or not to build on Sunday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Sunday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 10, Name="buildOnSunday")]
        public System.Boolean BuildOnSunday {get; set; }


        //<summary> Indicates whether or not the scheduled build is enabled </summary>
        // <value>Indicates whether or not the scheduled build is enabled</value>
        [DataMember(Order = 11, Name="scheduleEnabled")]
        public System.Boolean ScheduleEnabled {get; set; }


        //<summary> Build properties that should be added to the scheduled build.  The build property schedule override should also be true for these properties. </summary>
        // <value>Build properties that should be added to the scheduled build.  The build property schedule override should also be true for these properties.</value>
        [DataMember(Order = 12, Name="buildScheduleProperties")]
        public BuildProperty[] BuildScheduleProperties {get; set; }


        //<summary> Extra entries for this schedule. </summary>
        // <value>Extra entries for this schedule.</value>
        [DataMember(Order = 13, Name="extraEntries")]
        public BuildScheduleEntry[] ExtraEntries {get; set; }


        //<summary> What timezone is the schedule with respect to, if any - a null or empty string indicates the timezone will be the same as for the server </summary>
        // <value>What timezone is the schedule with respect to, if any - a null or empty string indicates the timezone will be the same as for the server</value>
        [DataMember(Order = 14, Name="timeZoneID")]
        public System.String TimeZoneID {get; set; }
    }



    //<summary> An entry in a build schedule.  Supports everything the regular build schedule supports. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildScheduleEntry : com.ibm.team.repository.dtos.Value
    {

        //<summary> The interval between builds in minutes. This defaults to zero, which builds after every scheduler execution. </summary>
        // <value>The interval between builds in minutes. This defaults to zero, which builds after every scheduler execution.</value>
        [DataMember(Order = 1, Name="buildInterval")]
        public System.Int32 BuildInterval {get; set; }


        //<summary> The hour at which to build if the build runs on a daily boundary (i.e. not hourly). </summary>
        // <value>The hour at which to build if the build runs on a daily boundary (i.e. not hourly).</value>
        [DataMember(Order = 2, Name="buildHour")]
        public System.Int32 BuildHour {get; set; }


        //<summary> The minute at which to build if the build runs on a daily boundary (i.e. not hourly). </summary>
        // <value>The minute at which to build if the build runs on a daily boundary (i.e. not hourly).</value>
        [DataMember(Order = 3, Name="buildMinute")]
        public System.Int32 BuildMinute {get; set; }


        //<summary> Indicates whether or not to build on Monday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Monday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 4, Name="buildOnMonday")]
        public System.Boolean BuildOnMonday {get; set; }


        //<summary> Indicates whether or not to build on Wednesday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Wednesday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 5, Name="buildOnWednesday")]
        public System.Boolean BuildOnWednesday {get; set; }


        //<summary> Indicates whether or not to build on Tuesday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Tuesday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 6, Name="buildOnTuesday")]
        public System.Boolean BuildOnTuesday {get; set; }


        //<summary> Indicates whether or not to build on Thursday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Thursday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 7, Name="buildOnThursday")]
        public System.Boolean BuildOnThursday {get; set; }


        //<summary> Indicates whether or not to build on Friday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Friday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 8, Name="buildOnFriday")]
        public System.Boolean BuildOnFriday {get; set; }


        //<summary> Indicates whether or not to build on Saturday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Saturday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 9, Name="buildOnSaturday")]
        public System.Boolean BuildOnSaturday {get; set; }


        //<summary> Indicates whether or not to build on Sunday.  If all boolean week day options are set to false, builds will happen every day. </summary>
        // <value>Indicates whether or not to build on Sunday.  If all boolean week day options are set to false, builds will happen every day.</value>
        [DataMember(Order = 10, Name="buildOnSunday")]
        public System.Boolean BuildOnSunday {get; set; }


        //<summary> Build properties that should be added to the scheduled build.  The build property schedule override should also be true for these properties. </summary>
        // <value>Build properties that should be added to the scheduled build.  The build property schedule override should also be true for these properties.</value>
        [DataMember(Order = 11, Name="buildScheduleProperties")]
        public BuildProperty[] BuildScheduleProperties {get; set; }


        //<summary> What timezone is the schedule entry with respect to, if any - a null or empty string indicates the timezone will be the same as for the containing schedule </summary>
        // <value>What timezone is the schedule entry with respect to, if any - a null or empty string indicates the timezone will be the same as for the containing schedule</value>
        [DataMember(Order = 12, Name="timeZoneID")]
        public System.String TimeZoneID {get; set; }
    }
}
