/*
 * Declares an empty public class that has no members or behavior.
 */
namespace com.ibm.team.scm.common.wrappers { 
public class OslcLinkDataInChangeet
{
	}
}
