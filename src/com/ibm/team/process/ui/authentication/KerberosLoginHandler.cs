using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.process.ui.authentication
{
	/// <summary>
	/// Login handler for Kerberos and Windows integrated logins. The credentials come from the
	/// system, so the user is only asked (for a user ID and password, the fallback) after the
	/// server rejected them; retries and errors are handled as for a password login.
	/// </summary>
	public class KerberosLoginHandler : AuthenticationDialog
	{
		public KerberosLoginHandler(DependencyObject parent)
			: base(parent)
		{
		}

		public KerberosLoginHandler(Dispatcher dispatcher)
			: base(dispatcher)
		{
		}
	}
}
