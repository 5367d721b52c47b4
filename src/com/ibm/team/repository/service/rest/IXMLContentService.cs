namespace com.ibm.team.repository.service.rest
{
	/// <summary>
	/// A null return from getContent means a redirect, not empty content.
	/// </summary>
	public interface IXMLContentService
	{
		/// <returns>Content or null if the request was redirected!</returns>
		byte [] getContent( string uriSuffix);
	}
}
