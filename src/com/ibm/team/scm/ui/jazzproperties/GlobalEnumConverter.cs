using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Globalization;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    public class GlobalEnumConverter : EnumConverter
    {
        /// <summary>
        /// One table per culture, because the display names differ by culture. The dictionary has
        /// no locking, so concurrent first use is not guarded.
        /// </summary>
        Dictionary<CultureInfo, Dictionary<string, Object>> lookupTables;

        public GlobalEnumConverter(Type type): base(type)
        {
            lookupTables = new Dictionary<CultureInfo, Dictionary<string, Object>>();
        }

        /// <summary>
        /// Dictionary of "display name" -> "enum value", lazily constructed
        /// for each CultureInfo instance.
        /// </summary>
        /// <param name="culture">
        /// Culture that the conversion should take place
        /// </param> 
        private Dictionary<string, Object> GetLookupTable(CultureInfo culture)
        {
            Dictionary<string, Object> table = null;
            if ( culture == null )
            {
                // A null culture is mapped to the current culture, so both share a single cached
                // table.
                culture = CultureInfo.CurrentCulture;
            }

            if ( !lookupTables.TryGetValue(culture, out table) )
            {
                table = new Dictionary<string, Object>();
                // Names come from ConvertTo, so the reverse lookup matches exactly the text shown
                // to the user.
                foreach ( Object value in GetStandardValues() )
                {
                    string name = this.ConvertToString(null, culture, value);
                    if (name != null )
                    {
                        // Add throws if two enum values localize to the same display name.
                        table.Add(name, value);
                    }
                }
                lookupTables.Add(culture, table);
            }

            return table;
        }

        /// <summary>
        /// Converts "display name" to enum value, based on the current culture
        /// </summary>
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            if (value is string)
            {
                Dictionary<string, Object> table = GetLookupTable(culture);
                Object result = null;
                if (!table.TryGetValue((string)value, out result))
                {
                    // Text that is not a display name, such as a raw enum name, goes to
                    // EnumConverter's parsing.
                    result = base.ConvertFrom(context, culture, value);
                }
                return result;
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts enum value to localized "display name" based on the current culture,
        /// i.e. key "EnumTypeName_EnumValueName" in our resource file. If not found, we fall back
        /// to no localization.
        /// </summary>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            if (value != null && destinationType == typeof(string))
            {
                Type t = value.GetType();
                // For example LineDelimiterType.TO_BE_SET gives the resource key
                // "LineDelimiterType_TO_BE_SET".
                String typeName = String.Format("{0}_{1}", t.Name, value.ToString());
                string localized = SCMUILibraryResources.ResourceManager.GetString(typeName, culture);
                if ( localized == null )
                {
                    // The fallback is the whole key and not the bare value name, so an
                    // untranslated value shows with its type prefix.
                    localized = typeName;
                }
                return localized;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
