/*
 * Holds a file's executable flag, MIME type and line delimiter. It is filled from a
 * file-properties DTO when one is given, and otherwise keeps the defaults.
 */
using System;

using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.itemssources
{
    public class FilePropertyData
    {
        public bool Executable { get; internal set; }
        public String MimeType { get; internal set; }
        public String DelimType { get; internal set; }

        public FilePropertyData()
        {
            SetDefaults();
        }

        /// <summary>
        /// A null DTO gives the same defaults as the parameterless constructor: not executable,
        /// with a null MIME type and a null delimiter.
        /// </summary>
        public FilePropertyData(FilePropertiesDTO filePropsDTO)
        {
            SetDefaults();

            if (filePropsDTO == null)
            {
                return;
            }

            Executable = filePropsDTO.Executable;
            MimeType = filePropsDTO.ContentType;
            DelimType = filePropsDTO.LineDelimiter;
        }

        private void SetDefaults()
        {
            Executable = false;
            MimeType = null;
            DelimType = null;
        }
    }
}
