/*
 * Presents the file properties held by an IPropertyDataCache as one expandable entry: getters read
 * cache.FileProps, setters pass the new value to the cache's own Set methods, and a null value
 * shows as a placeholder rather than a blank.
 */
using System;
using System.ComponentModel;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FileProperties
    {
        private IPropertyDataCache cache;
        public FileProperties(IPropertyDataCache cache)
        {
            this.cache = cache;
        }

        [GlobalDisplayName("EXECUTABLE_PROPERTY")]
        public bool Executable
        {
            get { return cache.FileProps.Executable; }
            set { cache.SetExecutable(value); }
        }

        [GlobalDisplayName("MIME_TYPE_PROPERTY")]
        public string MIMEType
        {
            get
            {
                if (cache.FileProps.MimeType != null)
                    return cache.FileProps.MimeType;
                else
                    return SCMUILibraryResources.FILE_PROPERTY_TO_BE_SET;
            }
            set { cache.SetMimeType(value); }
        }

        [GlobalDisplayName("LINE_DELIMITER_PROPERTY")]
        public LineDelimiterType LineDelimiter
        {
            get
            {
                var delim = cache.FileProps.DelimType;
                // A null delimiter maps straight to TO_BE_SET, before any parsing.
                if (delim == null)
                    return LineDelimiterType.TO_BE_SET;
                try
                {
                    // Matches the stored text against the member names, ignoring case.
                    return (LineDelimiterType) Enum.Parse(typeof (LineDelimiterType), delim, true);
                }
                catch
                {
                    // Work-aroud for a defect where delimiter type comes with more than one 
                    // word, e.g. "Windows (\r\n)"
                    delim = delim.Remove(delim.IndexOf(" "));
                    // The text is cut at its first space, so "Windows (\r\n)" becomes "Windows",
                    // which is then compared with each member name, ignoring case.
                    foreach (LineDelimiterType type in Enum.GetValues(typeof (LineDelimiterType)))
                    {
                        if (delim.Equals(type.ToString(), StringComparison.OrdinalIgnoreCase))
                            return type;
                    }
                    // If no member matches, the original parse exception is rethrown.
                    throw;
                }
            }
            set { cache.SetDelimiter(value); }
        }

        public override string ToString()
        {
            // Empty, so the collapsed entry shows no summary text next to its name.
            return string.Empty;
        }
    }
}
