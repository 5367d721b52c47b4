/*
 * Kinds of node in the build tree; BuildUtil switches on these to choose icons, which children to
 * load and sort groups.
 */
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.data
{
    public enum BuildTreeItemType
    {
        BUILDS_FOLDER,
        BUILD_QUEUE,
        BUILD_ENGINES_ROOT_FOLDER,
        BUILD_ENGINE,
        BUILD_DEFINITIONS_ROOT_FOLDER,
        BUILD_DEFINITION,
        BUILD_FOLDER
    }
}
