namespace com.ibm.team.scm.ui.jazzproperties {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using com.ibm.team.scm.ui.itemssources;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// This is an extender for the File Extender.
    /// It contains the properties specific for only files to be seen by this provider.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("ABDA6AAC-972B-4C0B-9847-43513BB4DFA2"), ComVisible(true)]
    public class FileResourceExtender : BasicResourceExtender, IFileResourceExtender
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public FileResourceExtender()
        {
        }

        /// <summary>
        /// Constructor that takes in a cache to administrate with this data.
        /// </summary>
        /// <param name="cache">The data representation that this provider's extender will operate on.</param>
        public FileResourceExtender(IPropertyDataCache cache) : base(cache)
        {
        }

        /// <summary>
        /// The file-specific properties of this resource.
        /// </summary>
        [GlobalDisplayName("FILE_PROPERTIES")]
        [GlobalCategory("Jazz")]
        public FileProperties FileProperties
        {
            get
            {
                // A new object on every read, sharing this extender's cache, so its changes follow
                // the same Apply and Clear.
                return new FileProperties(cache);
            }
        }
    }
}
