using System;
using System.IO;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Added for holding Project Information 
    /// </summary>
    public class ProjectInfo
    {
        /// <summary>
        /// The project name
        /// </summary>
        public String ProjectName { get; set; }

        /// <summary>
        /// The build ouput path
        /// </summary>
        public String OutputPath { get; set; }

        /// <summary>
        /// The output file name
        /// </summary>
        public String OutFileName { get; set; }

        /// <summary>
        /// The project path in Uri form
        /// </summary>
        public String ProjectPath { get; set; }

        /// <summary>
        /// The unique name of the project
        /// </summary>
        public String UniqueName { get; set; }

        public String FullName { get; set; }

        public long LastModified { get; set; }


        /// <summary>
        /// Path.Combine throws when either part is null, and returns OutputPath alone when it is
        /// rooted. For example, "C:\proj" and "bin\Debug" give "C:\proj\bin\Debug".
        /// </summary>
        public String FullPath 
        {
            get
            {
                return Path.Combine(ProjectPath,OutputPath);
            }
        }

        public ProjectInfo(String uniqueName, String name,String fullName, String outPath, String outFileName, String projectPath)
        {
            FullName = fullName;
            UniqueName = uniqueName;
            ProjectName = name;
            OutputPath = outPath;
            OutFileName = outFileName;
            ProjectPath = projectPath;
            // Stays at -1 until a caller sets it.
            LastModified = -1;
        }

        /// <summary>
        /// Reads FullPath, so this throws too when ProjectPath or OutputPath is null.
        /// </summary>
        public override String ToString()
        {
            return "Project Name " + ProjectName + " \n FullPath " + FullPath + " \n OutputPath " + OutputPath
                + " \n OutputFileName " + OutFileName;
        }

    }

}
