/*
 * Reads who holds a component lock from an array of key/value properties. It looks up the key made
 * of a fixed prefix plus the component id, then splits that property's value on newline
 * characters.
 */
namespace com.ibm.team.scm.common
{
    public class ComponentLockDetailsFromScmPropertiesUtil
    {
        private const string COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX = "scm.component.locked.by.";

        /// <summary>
        /// Returns the first matching property's third newline-separated field. If there is no
        /// third field it returns the second, and if there is no newline at all it returns the
        /// whole value. For example "a\nb\nc" gives "c" and "a\nb" gives "b". Returns null when no
        /// key matches.
        /// </summary>
        public static string GetComponentLockedByUserName(Property[] properties, string componentId)
        {
            string key = COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX + componentId;
            foreach (Property property in properties)
            {
                if (property.Key.Equals(key))
                {
                    string value = property.Value;
                    string[] parsedValues = value.Split('\n');
                    if (parsedValues.Length > 2)
                    {
                        return parsedValues[2];
                    }
                    else if (parsedValues.Length > 1)
                    {
                        return parsedValues[1];
                    }
                    else
                    {
                        return value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the second newline-separated field of the first matching property, so "a\nb\nc"
        /// gives "b". A value with no newline, or no matching key, gives null.
        /// </summary>
        public static string GetComponentLockedByUserId(Property[] properties, string componentId)
        {
            string key = COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX + componentId;
            foreach (Property property in properties)
            {
                if (property.Key.Equals(key))
                {
                    string value = property.Value;
                    string[] parsedValues = value.Split('\n');
                    if (parsedValues.Length > 1)
                    {
                        return parsedValues[1];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }
    }
}
