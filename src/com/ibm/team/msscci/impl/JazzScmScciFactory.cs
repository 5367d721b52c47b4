/*
 * COM-visible factory that creates provider instances and keeps a static, lock-guarded table from
 * each instance's UniqueKey to the instance, so later calls can find a provider again by key.
 * Creation registers the instance and subscribes to its shutdown event, and the shutdown callback
 * removes it from the table. GetInstance returns null for keys that are not in the table.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.impl
{
	[System.Runtime.InteropServices.ComVisible(true),
	System.Runtime.InteropServices.Guid("CCF49423-8835-4B4B-A677-7A9E09CF4B93")]
	public class JazzScmScciFactory : IJazzScmScciFactory
	{
		/// <summary>
		/// Maintains a mapping of Unique Ids to instances of IJazzScmSccI
		/// </summary>
		public static IDictionary<int, IJazzScmScci> s_instances = new Dictionary<int, IJazzScmScci>();
		private static object s_lockObject = new object();

		public JazzScmScciFactory()
		{
		}

		public IJazzScmScci GetJazzScmScciProvider(String callerName, out int uniqueKey)
		{
			// On any exception during creation or registration, the key is set back to -1 and null
			// is returned after tracing.
			uniqueKey = -1;
			IJazzScmScci ifaceProvider = null;
			try
			{
				ifaceProvider = new JazzScmScciImpl();

				if (ifaceProvider != null)
				{
					uniqueKey = ifaceProvider.UniqueKey;
					lock (s_lockObject)
					{
						// Assigning through the indexer replaces an entry already held under the
						// same key rather than throwing.
						s_instances[uniqueKey] = ifaceProvider;
					}

					// ignoring memory leaks, not keen on some class going away on us
					// in the provider....
					ifaceProvider.InstanceShutdownEvent += new EventHandler<EventArgs>(InstanceShutdownCb);
				}
			}
			catch (Exception ex)
			{
				uniqueKey = -1;
				ifaceProvider = null;
				RTCTrace.Exception(ex);
			}
			return ifaceProvider;
		}

		public IJazzScmScci GetInstance(int uniqueKey)
		{
			IJazzScmScci ifaceProvider = null;
			lock (s_lockObject)
			{
				if (s_instances.ContainsKey(uniqueKey))
				{
					ifaceProvider = s_instances[uniqueKey];
				}
			}
			return ifaceProvider;
		}

		public void InstanceShutdownCb(object sender, EventArgs ea)
		{
			if (sender != null && sender is IJazzScmScci)
			{
				lock (s_lockObject)
				{
					IJazzScmScci iface = sender as IJazzScmScci;
					if (s_instances.ContainsKey(iface.UniqueKey))
					{
						s_instances.Remove(iface.UniqueKey);
					}
				}
			}
		}
	}
}
