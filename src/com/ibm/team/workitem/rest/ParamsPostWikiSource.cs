/*
 * Carries a wiki source string as a single request parameter.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParamsPostWikiSource : IParameterWrapper {
	public string wikiSource;
}
}
