namespace com.ibm.team.repository.service.rest
{
	/// <summary>
	/// Callers must check for a null return from getContent, which means the request was
	/// redirected.
	/// </summary>
	public interface IGenericWebService
	{
		/// <returns>Content or null if the request was redirected!</returns>
		byte [] getContent( string uriSuffix);

		void setCookie( string cookie);

		void putContent(string uri, string content);

		void setAcceptHeader(string header);

		void setOslcVersion(string version);
	}

}
