/*
 * A single shared instance, created by the static constructor, chooses the property editor for a
 * build property: EditEnumBuildProperty when BuildPropertyData.IsEnumBuildProperty accepts the
 * data, otherwise EditBuildProperty. Each call creates a new editor with the given parent,
 * repository and data.
 */
using System.Windows;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.ui
{
    public class BuildPropertyEditorFactory
    {
        private static BuildPropertyEditorFactory instance;

        public static BuildPropertyEditorFactory Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Runs once before the first use of the type, so Instance is never null.
        /// </summary>
        static BuildPropertyEditorFactory()
        {
            instance = new BuildPropertyEditorFactory();
        }

        public BuildPropertyEditor GetBuildPropertyEditor(DependencyObject parent, ITeamRepository repository, BuildPropertyData bpData)
        {
            BuildPropertyEditor buildPropertyEditor;
		    if (BuildPropertyData.IsEnumBuildProperty(bpData))
            {
                buildPropertyEditor = new EditEnumBuildProperty(parent, repository, bpData);
            }
            else
            {
                buildPropertyEditor = new EditBuildProperty(parent, repository, bpData);
            }
            return buildPropertyEditor;
        }
    }
}
