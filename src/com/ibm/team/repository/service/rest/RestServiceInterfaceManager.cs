/*
 * Caches REST client proxies per connection: it builds each one on first request through a proxy
 * factory and returns that same object on every later request for the same interface type.
 * ServiceInterfaceManager keeps one repository and one cookie-container delegate from construction
 * and passes both to every factory. Its getters differ only in which factory they call, and all of
 * them share one dictionary keyed by the requested type under a lock on the instance.
 * WebRequestServiceInterfaceManager applies the same pattern to a web connection and offers only
 * feed proxies.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.service.rest
{
	/// <summary>
	/// Nothing here removes or replaces entries, so a proxy stays cached for as long as the manager
	/// lives, bound to the repository and cookie delegate given at construction.
	/// </summary>
	public class ServiceInterfaceManager
	{
		/// <summary>
		/// Both arguments are stored without checks and handed later to every proxy factory; the
		/// constructor builds no proxies itself.
		/// </summary>
		public ServiceInterfaceManager(ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
		{
			this.repository = repository;
			this.acquireCookieContainer = acquireCookieContainer;
			this.serviceInterfaces = new Dictionary<System.Type, object>();
		}

		/// <summary>
		/// The check-then-create step runs inside lock(this), so two threads asking for the same T
		/// get one proxy and the Dictionary is never written concurrently. The factory call also
		/// runs inside the lock, so a slow first build holds up every other getter on this manager.
		/// </summary>
		public T GetModeledRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				// The key is only typeof(T) and is shared by every getter. If
				// GetFeedRestServiceInterface<IFoo>() runs first, it stores the object
				// FeedRestInvocationProxy built, and a later
				// GetAttachmentRestServiceInterface<IFoo>() finds the key and returns that object
				// without calling its own factory.
				if (this.serviceInterfaces.ContainsKey(type))
				{
					// The stored value was put there as a T under typeof(T), so the cast matches
					// it; a null factory result is stored too, and later calls return it without
					// building again.
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = ModeledRestInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					// Storing before returning is what lets later calls from any getter reuse this
					// proxy.
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetWorkItemRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = WorkItemRestInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetBuildRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					
					var t = BuildRestInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetBuildUrlServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = BuildUrlInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetBuildResultPutServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = BuildResultPutInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetBuildResultDeleteServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = BuildResultDeleteInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetBuildResultContributionServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = BuildRequestCheckInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetBuildRequestCheckServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = BuildRequestCheckInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetFeedRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = FeedRestInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetAttachmentRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = AttachmentRestInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetCALMRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = CALMLinkDocumentRestInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetResourceRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = ResourceRestInvocationProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetJazzHubRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = internalimpl.jazzhub.JazzHubRestInvocationProxy.CreateServerRestProxy<T>(
						repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetRemoteContentRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					// Remote content, resource content, OSLC content and compact rendering use
					// factory methods with their own names instead of CreateServerRestProxy, but
					// they receive the same repository and cookie delegate and share the same
					// cache.
					var t = RemoteContentRestInvocationProxy.CreateRemoteContentRestProxy<T>(repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetResourceContentInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = ResourceContentInvocationProxy.CreateResourceContentProxy<T>(repository,
					                                                                     acquireCookieContainer);
					serviceInterfaces[type] = t;
					return t;
				}
			}
		}
		
		public T GetResourceOSLCContentInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = ResourceContentOSLCInvocationProxy.CreateResourceContentOSLCProxy<T>(repository,
					                                                                     acquireCookieContainer);
					serviceInterfaces[type] = t;
					return t;
				}
			}
		}
		
		public T GetCompactRenderingInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = CompactRenderingInvocationProxy.CreateCompactRenderingInvocationProxy<T>(repository,
					                                                                     acquireCookieContainer);
					serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		/// <summary>
		/// The non-generic getters fix the key to their own interface type and read it back with
		/// 'as'. Any generic getter called with IXMLContentService stores under the same key, so
		/// whichever call ran first supplies the object returned here.
		/// </summary>
		public IXMLContentService GetXmlContentInterface()
		{
			lock (this)
			{
				var type = typeof (IXMLContentService);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return this.serviceInterfaces[type] as IXMLContentService;
				}
				else
				{
					var t = XmlContentInvocationProxy.CreateXmlContentProxy<IXMLContentService>(repository,
						acquireCookieContainer);
					serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		/// <summary>
		/// Every caller receives the same cached object, so calls such as setCookie or
		/// setAcceptHeader made through one caller's reference go to the object that all callers
		/// share.
		/// </summary>
		public IGenericWebService GetGenericContentInterface()
		{
			lock (this)
			{
				var type = typeof (IGenericWebService);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return this.serviceInterfaces[type] as IGenericWebService;
				}
				else
				{
					var t = GenericInvocationProxy.CreateXmlContentProxy<IGenericWebService>(repository,
					                                                                         acquireCookieContainer);
					serviceInterfaces[type] = t;
					return t;
				}
			}
		}
		

		public IRichHoverUrlService GetRichHoverContentInterface()
		{
			lock (this)
			{
				var type = typeof (IRichHoverUrlService);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return this.serviceInterfaces[type] as IRichHoverUrlService;
				}
				else
				{
					var t = RichHoverUrlInvocationProxy.CreateServerRestProxy<IRichHoverUrlService>(repository,
						acquireCookieContainer);
					serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		public T GetScriptProviderRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = ScriptProviderRestInvocationProxy.CreateServerRestProxy<T>(
						repository, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		/// <summary>
		/// Download proxies are cached like the REST ones, so every request after the first gets
		/// the proxy built on that first request.
		/// </summary>
		public T GetContentDownloadProxy<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = ContentDownloadProxy.CreateServerRestProxy<T>(repository, this.acquireCookieContainer);
					
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		/// <summary>
		/// Every factory receives this repository, so all proxies from this manager target it.
		/// </summary>
		private readonly ITeamRepository repository;
		/// <summary>
		/// Maps each requested interface type to the proxy built for it; it is written only inside
		/// lock(this) and is never cleared.
		/// </summary>
		private readonly IDictionary<System.Type, object> serviceInterfaces;
		/// <summary>
		/// Each factory is given this same delegate instance, unchanged.
		/// </summary>
		private readonly RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;
	}

	/// <summary>
	/// This counterpart for plain web connections keeps its own dictionary, so proxies cached here
	/// are independent of those in any ServiceInterfaceManager.
	/// </summary>
	public class WebRequestServiceInterfaceManager
	{
		public WebRequestServiceInterfaceManager(WebConnectionInfo webConnectionInfo,
			WebRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
		{
			this.serviceInterfaces = new Dictionary<System.Type, object>();
			this.webConnectionInfo = webConnectionInfo;
			this.acquireCookieContainer = acquireCookieContainer;
		}

		/// <summary>
		/// Calls the WebConnectionInfo overload of FeedRestInvocationProxy.CreateServerRestProxy;
		/// caching and locking work as in ServiceInterfaceManager.
		/// </summary>
		public T GetFeedRestServiceInterface<T>()
		{
			lock (this)
			{
				var type = typeof (T);
				if (this.serviceInterfaces.ContainsKey(type))
				{
					return (T) this.serviceInterfaces[type];
				}
				else
				{
					var t = FeedRestInvocationProxy.CreateServerRestProxy<T>(webConnectionInfo, this.acquireCookieContainer);
					this.serviceInterfaces[type] = t;
					return t;
				}
			}
		}

		/// <summary>
		/// Set once at construction and passed, with the cookie delegate, to each feed proxy built
		/// here.
		/// </summary>
		private readonly WebConnectionInfo webConnectionInfo;
		private readonly IDictionary<System.Type, object> serviceInterfaces;
		private readonly WebRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;
	}
}
