/*
 * Two property edit modes; EDIT is an alias with ON_APPLY's value, 1.
 */
namespace com.ibm.team.scm.ui.jazzproperties                                                         
    {
    public enum PROPERTIES_EDIT_MODE
        {
        IN_PLACE,
        ON_APPLY,
        EDIT = ON_APPLY,
        }
    }
