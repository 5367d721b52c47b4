using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.msscci.common.@internal;

namespace com.ibm.team.msscci.common.util {

    /// Summary description for StringUtil.
    public class StringUtil {
        /// <summary>
        /// Formats items as "{ a, b }", with null items shown as "&lt;null&gt;" and a null
        /// collection giving "{  }". Any exception while enumerating is swallowed, and the closing
        /// " }" is still appended in finally, so a partial list is returned rather than an error.
        /// </summary>
        public static String ItemsToString(IEnumerable items) {
            string ret = "{ ";
            try {
                if (items != null) {
                    int i = 0;
                    foreach (object item in items) {
                        if (i > 0) {
                            ret += ", ";
                        }
                        ret += (item == null) ? "<null>" : item.ToString();
                        i++;
                    }
                }
            } catch (Exception) { } finally {
                ret += " }";
            }

            return ret;
        }

        /// <summary>
        /// Set the String culture info.
        /// </summary>
        /// <param name="useSystemLanguageForUI">Boolean true when operations should use culture info</param>
        public static void SetStringCultureInfo(bool useSystemLanguageForUI) {
            // Only CurrentUICulture is changed, which picks the resource language; CurrentCulture,
            // and with it number and date formatting, is left as it is.
            if (useSystemLanguageForUI) {
                // Check if the JAZZ_SCM_SCCI_LOCALE local environment var has been set to a specific localization, 
                // if not specified, then use the machine locale setting.
                string jazzScciLocalizationString = System.Environment.GetEnvironmentVariable("JAZZ_SCM_SCCI_LOCALE");

                // An empty or unset variable counts as not set, and the machine's UI culture is
                // used.
                if (!string.IsNullOrEmpty(jazzScciLocalizationString)) {
                    try {
                        // An unknown culture name throws here, and the catch falls back to the
                        // system UI culture.
                        CultureInfo cultureData = new CultureInfo(jazzScciLocalizationString);
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzScmScciImpl: Setting overridden culture: " + cultureData.EnglishName);
                        System.Threading.Thread.CurrentThread.CurrentUICulture = cultureData;
                    } catch (Exception) {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error while setting overridden culture: " + jazzScciLocalizationString + "; falling back to system: " + System.Globalization.CultureInfo.CurrentUICulture.EnglishName);
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
                    }
                } else {
                    // The log text names CurrentCulture, but CurrentUICulture is what gets
                    // assigned, so the two names can differ.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzScmScciImpl: Setting to system culture: " + System.Globalization.CultureInfo.CurrentCulture.EnglishName);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
                }
            } else {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzScmScciImpl: Setting to Invariant Culture");
                // Fixed to "en-US" rather than CultureInfo.InvariantCulture so that a named
                // language exists for resource lookup.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US"); //use the Invariant United States English (language needed to pick up the resource file properly)
            }
        }

        /// <summary>
        /// Returns a properties dictionary from a string built with given rules:
        /// Key/Value pairs must be separated by the current environment Newline character.
        /// Each line must contain a Key and Value separated by an '=';
        /// whitespace is significant so no trimming is performed of key or values on each row.
        /// </summary>
        /// <param name="streamContent">The string with the properties</param>
        /// <returns>a Dictionary of String values, interpreted from the streamContent string</returns>
        public static IDictionary<String, String> StringToProperties(string streamContent) {
            IDictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Clear();

            // Check if we have something to convert
            if (!string.IsNullOrEmpty(streamContent)) {
                // Splitting on each newline character, not on the whole sequence, leaves empty
                // entries between "\r" and "\n". Those entries, like any line without '=' or with
                // '=' in first position, have separatorPos <= 0 and are skipped.
                string[] records = streamContent.Split(Environment.NewLine.ToCharArray());
                for (int i = 0; records != null && i < records.Length; i++) {
                    string record = records[i];
                    int separatorPos = record.IndexOf('=');
                    if (separatorPos > 0) {
                        string key = record.Substring(0, separatorPos);
                        // Only the first '=' separates the key, so "a=b=c" gives key "a" and value
                        // "b=c".
                        string value = record.Substring(separatorPos + 1);
                        // Add throws ArgumentException on a repeated key, so duplicate keys in the
                        // input make the whole call fail.
                        pairs.Add(key, value);
                    }
                }
            }
            return pairs;
        }

        /// <summary>
        /// This is the inverse of StringToProperties: one "key=value" line per entry, each ending
        /// in Environment.NewLine. Keys or values that contain '=' in the key or a newline will not
        /// read back the same.
        /// </summary>
        public static string PropertiesToString(IDictionary<String, String> properties) {
            if (properties == null || properties.Count <= 0) {
                return string.Empty;
            }
            StringBuilder strBuilder = new StringBuilder();
            foreach (String key in properties.Keys) {
                strBuilder.Append(key + "=" + properties[key] + Environment.NewLine);
            }
            return strBuilder.ToString();
        }

    }
}
