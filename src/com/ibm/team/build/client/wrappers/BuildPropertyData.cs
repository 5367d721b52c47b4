/*
 * Models one editable build property for data binding. Setting Name, Value or Description raises
 * PropertyChanged, while the other properties change without notice. Status tracks the edit state
 * and starts as ORIGINAL. Hidden depends partly on keywords in the description, and
 * IsEnumBuildProperty treats a description that begins with PULLDOWN as a pull-down property; the
 * delimiter constants describe that format but are not parsed in this class.
 */
using System;
using System.ComponentModel;

namespace com.ibm.team.build.client.wrappers
{
    public enum BuildPropertyStatus { ORIGINAL, ADD, DELETE, MODIFY}
    public class BuildPropertyData : System.ComponentModel.INotifyPropertyChanged
    {
        private String name;
        public String Name 
        { 
            get{
                return this.name;
            }
            set{
                this.name = value;
                // Raises the event with the property's name, so bound views refresh only that
                // field.
                this.OnPropertyChanged("Name");
            }
        }

        string value;
        public string Value 
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                this.OnPropertyChanged("Value");
            }
        }
        /// <summary>
        /// InternalValue raises no change event; the seven-argument constructor sets it to the same
        /// text as Value.
        /// </summary>
        public string InternalValue { get; set;}

        public static String STRING_KIND = "com.ibm.team.build.property.string";
        public static String WORKSPACE_KIND = "com.ibm.team.scm.property.workspace";

        String description;
        public string Description 
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
                this.OnPropertyChanged("Description");
            }
        }

        public BuildPropertyStatus Status { get; set; }

        public static String SCHEDULED_PROPERTY = "scheduledBuild";
        public static String SOURCE_BUILD_WORKSPACE = "team.scm.workspaceUUID";
        public static String BUILDFORGE_HIDDEN_PROPERTY_KEYWORD = "HIDDEN";
        /// <summary>
        /// Mask text for showing hidden values; nothing in this class reads it.
        /// </summary>
        public static readonly string DEFAULT_HIDDEN_VALUE = "******";

        public static string PULLDOWN_PROPERTY_DESC_TEXT  = "PULLDOWN";
        /// <summary>
        /// These delimiter characters are not used anywhere in this class.
        /// </summary>
        public static char PULLDOWN_PROPERTY_START_DELIM = '{';
        public static char PULLDOWN_PROPERTY_END_DELIM = '}';
        public static char PULLDOWN_PROPERTY_SEPARATOR_CHAR = '|';

        bool hidden;
        public String Kind { get; set; }

        /// <summary>
        /// Null here means not specified; the four-argument constructor leaves both this and
        /// Required null.
        /// </summary>
        public Nullable<bool> GenericEditAllowed { get; set; }

        public Nullable<bool> Required { get; set; }

        public bool Hidden {
            get
            {
                // Returns true when any token of the description, split on commas and spaces,
                // equals HIDDEN exactly with matching case, whatever the stored flag holds. For
                // example, "PULLDOWN, HIDDEN" gives true even when hidden is false, while "hidden"
                // does not match.
                if (!string.IsNullOrEmpty(this.Description))
                {
                    // Next to each other, a comma and a space produce an empty token, which the
                    // emptiness check below skips.
                    String[] descriptions = this.Description.Split(new Char[]{',',' '});
                    foreach (String tmpText in descriptions)
                    {
                        if (tmpText != null)
                        {
                            String descriptionText = tmpText.Trim();
                            if (!string.IsNullOrEmpty(descriptionText))
                            {
                                if (descriptionText.Equals(BUILDFORGE_HIDDEN_PROPERTY_KEYWORD))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Without the keyword, the value set through the setter is returned.
                return this.hidden;
            }
            set
            {
                // Setting false has no effect on the getter while the description holds the
                // keyword.
                this.hidden = value;
            }
        }

        /// <summary>
        /// Uses value as both the shown and the internal value.
        /// </summary>
        public BuildPropertyData(string name, string value, String description, bool hidden, String kind, Nullable<bool> genericEditAllowed, Nullable<bool> required)
            : this(name, value, value, description, hidden, kind, genericEditAllowed, required)
        {  
        }

        /// <summary>
        /// Shortest form: a string-kind property with GenericEditAllowed and Required left unset.
        /// </summary>
        public BuildPropertyData(string name, string value, string description, bool hidden): this(name, value, description, hidden, STRING_KIND, null, null)
        {
        }

        public BuildPropertyData(String name, String value, String internalValue, String description, bool hidden, String kind, Nullable<bool> genericEditAllowed, Nullable<bool> required)
        {
            // These setters run before any handler can subscribe, so construction raises no
            // PropertyChanged events.
            this.Name = name;
            this.Value = value;
            this.InternalValue = internalValue;
            this.Description = description;
            this.Hidden = hidden;
            this.Status = BuildPropertyStatus.ORIGINAL;
            this.Kind = kind;
            this.GenericEditAllowed = genericEditAllowed;
            this.Required = required;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName){
            // With no subscribers the event is null, and raising it is skipped.
            if(this.PropertyChanged!=null){
                this.PropertyChanged(this,  new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// True only when the trimmed description starts with PULLDOWN and Kind equals STRING_KIND;
        /// " PULLDOWN{a|b}" with the string kind gives true. A null description throws, and a null
        /// Kind throws only once the prefix has matched, because &amp;&amp; stops early.
        /// </summary>
        public static bool IsEnumBuildProperty(BuildPropertyData bpData)
        {
            String tmpText = bpData.Description.Trim();

            if (tmpText.StartsWith(PULLDOWN_PROPERTY_DESC_TEXT) && bpData.Kind.Equals(BuildPropertyData.STRING_KIND))
            {
                return true;
            }
            return false;
        }
    }

}
