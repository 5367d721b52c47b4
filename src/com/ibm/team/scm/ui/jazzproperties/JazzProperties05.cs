namespace com.ibm.team.scm.ui.jazzproperties {
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;

    /// <summary>
    /// An entry object that represents an pair item in the collection editor.
    /// </summary>
    class PropertyDictionaryEntry : IPropertyDictionaryEntry
    {
        /// <summary>
        /// Name to be displayed as the key
        /// </summary>
        protected String name;

        /// <summary>
        /// Value to be displayed as the value item
        /// </summary>
        protected String value;

        /// <summary>
        /// Constructor that sets the name and the value item.
        /// </summary>
        /// <param name="name">Key, or name, attribute as a string</param>
        /// <param name="value">Value to display in the value box</param>
        public PropertyDictionaryEntry(String name, String value)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// The name, or key, value for this item
        /// </summary>
        [GlobalDisplayName("NAME_PROPERTY")]
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// The value of the key-value pair
        /// </summary>
        [GlobalDisplayName("VALUE_PROPERTY")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual String Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }

        }
    }

    /// <summary>
    /// Same as above object but this also has an ellipsis where it will bring up a modal dialog with the property value in it.
    /// This is for a longer value string.
    /// </summary>
    class PropertyDictionaryEntryModal : PropertyDictionaryEntry
    {
        /// <summary>
        /// Constructor that sets the name and the value item.
        /// </summary>
        /// <param name="name">Key, or name, attribute as a string</param>
        /// <param name="value">Value to display in the value box</param>
        public PropertyDictionaryEntryModal(String name, String value)
            : base(name, value)
        {
        }

        /// <summary>
        /// The value of the key-value pair;
        /// this one has an ellipsis to it.
        /// </summary>
        [Editor(typeof(MultiLineModalEditor), typeof(UITypeEditor))]
        [GlobalDisplayName("VALUE_PROPERTY")]
        public override string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
    }

    /// <summary>
    /// This factory helps to figure out what type the this dictionary should use.
    /// </summary>
    class PropertyDictionaryEntryFactory
    {
        /// <summary>
        /// This tells the collection editor what type of IPropertyDictionaryEntry to use in the collectoin editor.
        /// It should be determined by the type of UI we are using.
        /// </summary>
        /// <returns>Returns the Type representation. It is just a class, not instance.</returns>
        public static Type GetPropertyDictionaryEntryType()
        {
            if (com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI())
            {
                return typeof(PropertyDictionaryEntryModal);
            }
            return typeof(PropertyDictionaryEntry);
        }

        /// <summary>
        /// This sets the name, or key contained in the entry and the value.
        /// This basically creates an instance of the PropertyDictionaryEntry object which represents a row in the collection editor.
        /// </summary>
        /// <param name="name">Name, or key, for this dictionary entry</param>
        /// <param name="value">Value for this dictionary entry</param>
        /// <returns>Returns an instance of the PropertyDictionaryEntry object</returns>
        public static IPropertyDictionaryEntry CreatePropertyDictinaryEntry(System.String name, System.String value)
        {
            // Checked on every call, so the entry class follows the current UI provider at the
            // time of creation.
            if (com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI())
            {
                return new PropertyDictionaryEntryModal(name, value);
            }
            return new PropertyDictionaryEntry(name, value);
        }
    }
}
