/*
 * Exposes one method that returns a System.IServiceProvider.
 */
namespace com.ibm.team.scm.common
{
	public interface IDocumentOpenServiceProvider {

		System.IServiceProvider GetDocumentOpenServiceProvider();
	}
}
