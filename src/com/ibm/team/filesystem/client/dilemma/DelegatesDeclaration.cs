/*
 * Declares delegate types for project operations; each takes a list of strings, and only the
 * filter delegate returns one.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.client.dilemma
{
    //Project Delegates
    public delegate IList<String> FilterProjectsDelegate(IList<String> fileList);
    public delegate void UnloadProjectsDelegate(IList<String> projectFileList);
    public delegate void ReloadProjectsDelegate(IList<String> projectFileList);
    public delegate void ShareProjectsDelegate(IList<String> fileList);
}
