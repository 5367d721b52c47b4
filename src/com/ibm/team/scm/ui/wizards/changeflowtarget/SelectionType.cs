/*
 * Same members as the picker's SelectionType, yet a separate type needing explicit casts.
 */
namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public enum SelectionType 
    {
        STREAM, 
        WORKSPACE,
        COMMON,
    }
}
