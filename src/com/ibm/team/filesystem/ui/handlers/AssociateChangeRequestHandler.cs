/*
 * Links the selected change sets to change requests on a server linked through a project area.
 * CreateOperation runs GetChangeRequestInfo in a blocking runner to fetch link info for the
 * repository's connected project areas. ProcessChangeRequestInfo then lets the user pick a link
 * and runs GetOslcPicker, which copies session cookies into the WinINet store and fetches picker
 * descriptions, falling back to HandleAuthentication when the server demands OAuth.
 * GetChangeRequest shows the OSLC picker, reads each chosen request's repository id and URL, and
 * stores an AssociateChangeRequestOperation in the operation field. CreateOperation returns that
 * field once the blocking runs finish, and it stays null if any step stops early.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.core.wrappers;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.foundation.ui.operationrunner;
	using com.ibm.team.foundation.ui.client;
	using com.ibm.team.filesystem.service.rest;
	using com.ibm.team.filesystem.client;
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.filesystem.ui.resources;
	using com.ibm.team.filesystem.ui.util;
	using com.ibm.team.foundation.ui.util;
	using com.ibm.team.scm.common.events;
	using com.ibm.team.scm.common.wrappers;
	using com.ibm.team.filesystem.rest.client.changeset;
	using com.ibm.team.repository;
	using com.ibm.team.repository.common;
	using com.ibm.team.process.common;
	using com.ibm.team.repository.common.exception;
	using com.ibm.team.calm.foundation.rest.dto;
	using System;
	using System.Text;
	using System.Threading;
	using System.Windows;
	using System.Windows.Input;
	using com.ibm.team.process.client.internalimpl;
	using com.ibm.team.repository.client.internalimpl;
	using com.ibm.team.foundation.ui.dialogs;
	using com.ibm.team.foundation.ui.wpf;
	using System.Collections.Generic;
	using System.Linq;
	using com.ibm.team.repository.service.rest;
	using com.ibm.team.filesystem.client.rest.parameters;
	using com.ibm.team.repository.service.rest.internalimpl;
	using System.Web;
	using com.ibm.team.RTC.NET.diagnostic;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Windows.Threading;
	using com.ibm.team.process.ui.authentication;
	using com.ibm.team.process.ui.utils;
	using com.ibm.team.process.ui.web;
	using System.Xml;
	using System.IO;
	using com.ibm.team.repository.client;
	using com.ibm.team.scm.client;

	public class AssociateChangeRequestHandler : OperationCommandHandler
	{
		/// <summary>
		/// The selected change sets. The helpers take the repository URL from the first element,
		/// and EvaluateCanExecute only enables the command when every element shares that same
		/// non-empty URL.
		/// </summary>
		private readonly ChangeSetWrapper[] csWrappers;
		/// <summary>
		/// Assigned only in GetChangeRequest after the picker is confirmed. It stays null when the
		/// user cancels or a lookup fails, so CreateOperation then returns null.
		/// </summary>
		private AbstractOperation operation;
		/// <summary>
		/// The UI dispatcher that background work uses to show dialogs synchronously. It is also
		/// handed to the operation's arguments.
		/// </summary>
		private readonly Dispatcher dispatcher;

		/// <summary>
		/// Called with a zero size first so WinINet reports the buffer length it needs in size. It
		/// is then called again with a buffer of that length; see GetInternetCookie.
		/// </summary>
		[DllImport("wininet.dll", SetLastError = true)]
		public static extern bool InternetGetCookie(string url, string cookieName, StringBuilder cookieData, ref int size);

		/// <summary>
		/// Used by SetSessionCookies to put repository session cookies into the WinINet store that
		/// the browser-based dialogs read.
		/// </summary>
		[DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

		public AssociateChangeRequestHandler(DependencyObject parentControl, ChangeSetWrapper[] csWrappers, ICommand command)
			: base(parentControl, command)
		{
			this.csWrappers = csWrappers;
			this.dispatcher = parentControl.Dispatcher;
			this.operation = null;
		}

		/// <summary>
		/// For callers that have a dispatcher but no control; the base handler gets a null parent.
		/// </summary>
		public AssociateChangeRequestHandler(Dispatcher dispatcher, ChangeSetWrapper[] csWrappers, ICommand command)
			: base(null, command)
		{
			this.csWrappers = csWrappers;
			this.dispatcher = dispatcher;
			this.operation = null;
		}

		public override string ActionTitle { get { return FilesystemUIResourceUtil.AssociateChangeRequest; } }
		protected override  string ErrorMessage { get { return FilesystemUILibraryResources.ErrorAssociateChangeRequest; } }

		/// <summary>
		/// Both runners are marked blocking, so by the time Run returns the callback chain has
		/// either assigned operation or left it null.
		/// </summary>
		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
		{
			OperationRunner<string, AssociateChangeRequestInfoDTO[]> runner = new OperationRunner<string, AssociateChangeRequestInfoDTO[]>(
				new ProgressMonitorDialog(null, FilesystemUILibraryResources.SearchingThroughProjectAreas)) { IsBlocking = true, };
			runner.Run(GetChangeRequestInfo, GetRepositoryUrl(), ProcessChangeRequestInfo);
			return operation;
		}
		
		/// <summary>
		/// Refreshes the change sets only when an operation was built and it finished without an
		/// exception or cancellation. It returns true in every case.
		/// </summary>
		public override bool PostRun(AbstractOperation oper, bool exceptionOrCancelled)
		{
			if (oper != null && !exceptionOrCancelled)
			{
				// fire an event to notify that changesets have been modified
				ScmEventMediator.DefaultInstance.OnChangeSetsRefreshed(Command, GetRepositoryUrl(), GetChangeSetIDs());
			}
			return true;
		}

		/// <summary>
		/// Retries the operation after a sign-in the change request server asks for, as removing a
		/// change request does.
		/// </summary>
		protected override bool RunOperationInBackground(AbstractOperation operation, IProgressMonitor monitor)
		{
			return RemoveChangeRequestHandler.RunSigningIn(dispatcher, () => base.RunOperationInBackground(operation, monitor),
				suffix => (operation as AssociateChangeRequestOperation).Suffix = suffix);
		}

		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			return AreUnderRepository(csWrappers);
		}

		/// <summary>
		/// Progress is split into 20 units for getting the client and 70 for the server call, out
		/// of 100. When there are no connected project areas, the server is not called and null is
		/// returned; the callback reports null as "no change request type".
		/// </summary>
		private static AssociateChangeRequestInfoDTO[] GetChangeRequestInfo(string repoUrl, IProgressMonitor monitor)
		{
			AssociateChangeRequestInfoDTO[] changeRequestTypes = null;
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.GeneralProgressMessage, 100);
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));
				monitor.Worked(20);
				ParmsAssociateChangeRequestInfo parms = new ParmsAssociateChangeRequestInfo
				{
					projectAreaItemIds = GetConnectedProjectAreas(repoUrl)
				};
				if (parms.projectAreaItemIds != null && parms.projectAreaItemIds.Length > 0)
				{
					parms.repositoryUrl = repoUrl;
					changeRequestTypes = client.getAssociateChangeRequestInfo(parms, new SubProgressMonitor(monitor, 70));
					monitor.Worked(70);
				}
			}
			finally
			{
				// Closing the monitor in finally ends the progress even when the rest client
				// throws.
				monitor.Done();
			}
			return changeRequestTypes;
		}

		/// <summary>
		/// Checks run in this order: cancellation returns silently, an exception is reported, and
		/// an empty result shows an info message. Only a non-empty result reaches the selection
		/// dialog.
		/// </summary>
		private void ProcessChangeRequestInfo(string repoUrl, AssociateChangeRequestInfoDTO[] result, bool iscanceled, Exception exception)
		{
			if (iscanceled)
			{
				return;
			}
			if (exception != null)
			{
				ExceptionHandler.HandleException(FilesystemUILibraryResources.SearchingThroughProjectAreas, FilesystemUILibraryResources.GeneralFailedMessage, exception);
				return;
			}
			if (result == null || result.Length == 0)
			{
				MessageDialog.Info(null, FilesystemUIResourceUtil.AssociateChangeRequest, FilesystemUILibraryResources.NoChangeRequestType);
				return;
			}

			List<SelectionListItem> items = new List<SelectionListItem>(result.Length);
			// Each item shows the link label and carries the DTO as its Handle, which is read back
			// after selection.
			items.AddRange(result.Select(infoDto => new SelectionListItem(infoDto.ProjectLinkLabel, infoDto)));
			ProjectAreaSelectionDialog projectAreaDlg = new ProjectAreaSelectionDialog(null, FilesystemUILibraryResources.SelectTypeDlgTitle, items, 300, 300);
			projectAreaDlg.ShowModalDialog();

			// DialogResult is a nullable bool, so "!= true" also covers a dialog closed without
			// OK.
			if (projectAreaDlg.DialogResult != true || projectAreaDlg.GetSelectedItem() == null)
			{
				return;
			}

			// createCR decides later whether a CREATION or a SELECTION picker is used and which
			// title the picker gets.
			AssociateChangeRequestInfo argument = new AssociateChangeRequestInfo()
			{
				Dto = projectAreaDlg.GetSelectedItem().Handle as AssociateChangeRequestInfoDTO,
				ConsumerRepoUri = repoUrl,
				ParentDispatcher = dispatcher,
				IsCreateRequestTrue = projectAreaDlg.createCR
			};

			OperationRunner<AssociateChangeRequestInfo, PickerDescriptionDTO> runner = new OperationRunner<AssociateChangeRequestInfo, PickerDescriptionDTO>(
				ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, FilesystemUILibraryResources.SearchingThroughProjectAreas)) { IsBlocking = true, };
			runner.Run(GetOslcPicker, argument, GetChangeRequest);
		}

		/// <summary>
		/// Cookies are set before the picker request so the browser dialogs opened later can share
		/// the repository session. Any OSLCTeamRepositoryException from the first request goes to
		/// HandleAuthentication, which may retry with OAuth parameters.
		/// </summary>
		private PickerDescriptionDTO GetOslcPicker(AssociateChangeRequestInfo argument, IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.GeneralProgressMessage, 100);
				ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.ConsumerRepoUri);
				ICALMFoundationRestService workitemClient = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(teamRepository).GetCALMRestServiceInterface<ICALMFoundationRestService>();
				SetSessionCookies(teamRepository);
				ParmsGetCALMPickerDescription param = new ParmsGetCALMPickerDescription
				{
					serviceDocumentUrl = argument.Dto.ProjectLinkTargetServiceUrl,
					itemLinkType = "com.ibm.team.filesystem.oslc_cm.change_request.change_set"
				};
				try
				{
					PickerDescriptionDTO[] pickerList = workitemClient.getAllPickerDescriptions(param);
					return GetPickerDtoFromPickerArray(pickerList, argument.IsCreateRequestTrue);
				}
				catch (OSLCTeamRepositoryException exp)
				{
					return HandleAuthentication(exp, workitemClient, param, argument.IsCreateRequestTrue);
				}
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Builds the operation arguments even if the picker is cancelled. The operation itself is
		/// created only when the picker returns OK with a non-null selection.
		/// </summary>
		private void GetChangeRequest(AssociateChangeRequestInfo argument, PickerDescriptionDTO pickerInfo, bool iscanceled, Exception exception)
		{
			if (iscanceled)
			{
				return;
			}
			if (exception != null)
			{
				ExceptionHandler.HandleException(FilesystemUIResourceUtil.AssociateChangeRequest, FilesystemUILibraryResources.GeneralFailedMessage, exception);
				return;
			}
			if (pickerInfo == null || string.IsNullOrEmpty(pickerInfo.Url))
			{
				MessageDialog.Info(null, FilesystemUIResourceUtil.AssociateChangeRequest, FilesystemUILibraryResources.ErrorFetchingChangeRequestLink);
				return;
			}

			OSLCPicker picker = new OSLCPicker(
				null,
				argument.IsCreateRequestTrue ? pickerInfo.Title : FilesystemUIResourceUtil.SelectChangeRequestTitle,
				GetSize(pickerInfo.WidthHint),
				GetSize(pickerInfo.HeightHint));
			picker.ShowPicker(pickerInfo.Url);
			List<AssociateChangeRequestOperation.Arguments.OslcData> oslclist = new List<AssociateChangeRequestOperation.Arguments.OslcData>();
			AssociateChangeRequestOperation.Arguments rcArgument = new AssociateChangeRequestOperation.Arguments()
			{
				SourceRepo = GetRepositoryUrl(),
			};
			// These three arrays are parallel, each indexed in csWrappers order. They are null
			// when there are no wrappers.
			rcArgument.ChangesetIDs = GetChangeSetIDs() != null ? GetChangeSetIDs().ToArray() : null;
			rcArgument.dispatcher = dispatcher;
			rcArgument.changesetUri = GetChangeSetUrIs() != null ? GetChangeSetUrIs().ToArray() : null;
			rcArgument.changesetComment = GetChangeSetComments() != null ? GetChangeSetComments().ToArray() : null;

			IGenericWebService webService = null;
			// webService stays null when no consumer repository URI is known. In that case the XML
			// lookup below is skipped and the links carry null repository data.
			if (!string.IsNullOrEmpty(argument.ConsumerRepoUri))
			{
				webService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.ConsumerRepoUri)).GetGenericContentInterface();
			}

			if (picker.DialogResult == true && picker.SelectedElements != null)
			{
				foreach (OSLCPicker.PickerResult istr in picker.SelectedElements)
				{
					string URLRepo = null;
					string repoItemId = null;
					try
					{
						if (webService != null)
						{
							// The Accept header and OSLC version 2.0 are set before each fetch.
							// The finally block then resets the version to 1.0 so later calls on
							// this service object use 1.0.
							webService.setAcceptHeader("application/xml");
							webService.setOslcVersion("2.0");

							XmlDocument doc = new XmlDocument();
							// A null XmlResolver stops Load from fetching external resources
							// referenced by the document.
							doc.XmlResolver = null;
							// The query string asks the change request for its repository property
							// only. The first Repository element in the response supplies the id
							// and, optionally, the public URI.
							doc.Load(new MemoryStream(webService.getContent(istr.URL + "?oslc.properties=rtc_cm:repository{*}")));
							XmlNode node = doc.GetElementsByTagName("rtc_cm:Repository")[0];

							if (node != null)
							{
								// When publicUri is absent, URLRepo stays null while repoItemId is
								// still set.
								repoItemId = node["rtc_cm:id"].FirstChild.Value;

								if (node["rtc_cm:publicUri"] != null)
								{
									URLRepo = node["rtc_cm:publicUri"].GetAttribute("rdf:resource");
								}
							}
						}
					}
					catch (Exception e)
					{
						// A failed lookup is only traced. The link is still added below, with
						// whatever repository values were read before the failure.
						RTCTrace.Msg(TraceLevel.Error, e);
					}
					finally
					{
						webService.setOslcVersion("1.0");
					}
					oslclist.Add(new AssociateChangeRequestOperation.Arguments.OslcData() { Label = istr.Label, OslcLink = istr.URL, repoId = repoItemId, repoUrl = URLRepo });
				}
				rcArgument.OslcLinks = oslclist.ToArray() ;
				operation = new AssociateChangeRequestOperation(rcArgument);
			}
		}

		/// <summary>
		/// Parses a "px" hint and adds 50. For example, "640px" gives 640 + 50 = 690. Null, or a
		/// value without "px" such as "640", keeps 500 and gives 550. "abcpx" fails TryParse, which
		/// sets the value to 0, so it is reset to 500 and gives 550.
		/// </summary>
		private int GetSize(string size)
		{
			int widthHeight = 500;
			if (!string.IsNullOrEmpty(size) && size.EndsWith("px") && !int.TryParse(size.Substring(0, size.Length - 2), out widthHeight))
			{
				widthHeight = 500;
			}
			return widthHeight + 50;
		}

		private string GetRepositoryUrl()
		{
			if (csWrappers != null && csWrappers.Length > 0)
				return csWrappers[0].RepositoryURL;
			return null;
		}

		/// <summary>
		/// Returns one ID per wrapper in wrapper order, or null when there are no wrappers. The two
		/// sibling methods follow the same rule for web URIs and comments.
		/// </summary>
		private List<string> GetChangeSetIDs()
		{
			// get the list of change sets.
			if (csWrappers != null && csWrappers.Length > 0)
			{
				List<string> changesetIDs = new List<string>(csWrappers.Length);
				changesetIDs.AddRange(csWrappers.Select(csWrapper => csWrapper.ChangeSetId));
				return changesetIDs;
			}
			return null;
		}

		private List<string> GetChangeSetUrIs()
		{
			// get the list of change sets.
			if (csWrappers != null && csWrappers.Length > 0)
			{
				List<string> changesetIDs = new List<string>(csWrappers.Length);
				changesetIDs.AddRange(csWrappers.Select(csWrapper =>  csWrapper.GetWebURI()));
				return changesetIDs;
			}
			return null;
		}

		private List<string> GetChangeSetComments()
		{
			// get the list of change sets.
			if (csWrappers != null && csWrappers.Length > 0)
			{
				List<string> changesetIDs = new List<string>(csWrappers.Length);
				changesetIDs.AddRange(csWrappers.Select(csWrapper => csWrapper.ChangeSetComment));
				return changesetIDs;
			}
			return null;
		}

		/// <summary>
		/// Returns null rather than an empty array when no project areas are connected, so
		/// GetChangeRequestInfo skips the server call.
		/// </summary>
		private static string[] GetConnectedProjectAreas(string repoUri)
		{
			ITeamRepository iTeamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUri);
			List<ProjectAreaWorkingCopy> pacList = ProcessClient.DefaultInstance.GetConnectedProjectAreas(iTeamRepository, true);
			if (pacList == null || pacList.Count == 0)
				return null;
			List<string> idList = new List<string>(pacList.Count);
			idList.AddRange(pacList.Select(copy => copy.DTO.ItemId));
			return idList.ToArray();
		}

		/// <summary>
		/// For example, URLs {"u","u"} give true, while {"u","v"} give false. An empty first URL, a
		/// null array or an empty array all give false.
		/// </summary>
		private static bool AreUnderRepository(ChangeSetWrapper[] wrappers)
		{
			if (wrappers != null && wrappers.Length > 0)
			{
				string repoUrl = wrappers[0].RepositoryURL;
				if (!string.IsNullOrEmpty(repoUrl))
				{
					return wrappers.All(csWrapper => string.Equals(repoUrl, csWrapper.RepositoryURL));
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the OAuth URL from the response header and URL-decodes it. It proceeds only if
		/// splitting on '?' yields exactly three parts. For example, "a?b?t=1&amp;p=x" gives query
		/// pairs from "t=1&amp;p=x". A duplicate key makes ToDictionary throw, and a pair without
		/// '=' throws on the missing index.
		/// </summary>
		private PickerDescriptionDTO HandleAuthentication(OSLCTeamRepositoryException exp, ICALMFoundationRestService workitemClient, ParmsGetCALMPickerDescription param, bool isShowCreateRequestTrue)
		{
			if (exp == null)
				return null;
			string head = "X-jazz-web-oauth-url";
			string headers = exp.httpResponse.Headers.Get(head);
			string attUrl = HttpUtility.UrlDecode(HtmlToStringConverter.Convert(headers));

			if (string.IsNullOrEmpty(attUrl))
			{
				return null;
			}

			string[] splitUrl = attUrl.Split(new char[] { '?' });
			if (splitUrl.Length == 3)
			{
				Dictionary<string, string> queryParams = splitUrl[2].Split(new char[] { '&' })
					.Select(sa => sa.Split(new char[] { '=' }))
					.ToDictionary(mapArraay => mapArraay[0], mapArraay => mapArraay[1]);
				if (queryParams.ContainsKey("oauth_token")) param.oauth_token = queryParams["oauth_token"];
				if (queryParams.ContainsKey("request_token_secret")) param.request_token_secret = queryParams["request_token_secret"];
				if (queryParams.ContainsKey("oauth_provider")) param.oauth_provider = HttpUtility.UrlDecode(queryParams["oauth_provider"]);

				try
				{
					string cookie = null;
					// With no provider, the parameter is sent as "undefined" and no cookie is
					// looked up, so the full header URL is shown.
					if (string.IsNullOrEmpty(param.oauth_provider))
					{
						param.oauth_provider = "undefined";
					}
					else
					{
						cookie = GetInternetCookie(param.oauth_provider);
					}

					// If a session cookie exists for the provider, a shorter URI is shown: the
					// first part plus the third part's query, with the middle part dropped.
					// Otherwise the whole header URL is shown for sign-in.
					if (!string.IsNullOrEmpty(cookie))
					{
						// if session is there , try to get content again
						string uri = splitUrl[0] + "?" + splitUrl[2];
						GetAuthenticatedUri(dispatcher, uri);
					}
					else
					{
						GetAuthenticatedUri(dispatcher, headers);
					}

					PickerDescriptionDTO[] pickerList = workitemClient.getAllPickerDescriptions(param);
					return GetPickerDtoFromPickerArray(pickerList, isShowCreateRequestTrue);
				}
				catch (OSLCTeamRepositoryException)
				{
					GetAuthenticatedUri(dispatcher, headers);
					PickerDescriptionDTO[] pickerList = workitemClient.getAllPickerDescriptions(param);
					return GetPickerDtoFromPickerArray(pickerList, isShowCreateRequestTrue);
				}
			}

			return null;
		}

		/// <summary>
		/// Keeps only the pickers whose PickerType is "CREATION" (create mode) or "SELECTION"
		/// (select mode). A single match is returned directly, and no match returns null. Several
		/// matches are offered to the user on the UI thread; Invoke is synchronous, so pickerDto is
		/// assigned before it is returned.
		/// </summary>
		private PickerDescriptionDTO GetPickerDtoFromPickerArray(IEnumerable<PickerDescriptionDTO> descriptionDto, bool isShowCreateRequestTrue)
		{
			if (isShowCreateRequestTrue)
			{
				List<PickerDescriptionDTO> creationDtoList = descriptionDto.Where(dto => dto.PickerType.Equals("CREATION")).ToList();
				if (creationDtoList.Count > 1)
				{
					List<SelectionListItem> items = new List<SelectionListItem>(creationDtoList.Count);
					PickerDescriptionDTO pickerDto = null;
					items.AddRange(creationDtoList.Select(item => new SelectionListItem(item.Label, item)));
					dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(() =>
						{
							pickerDto = GetChangeRequestType(items);
						}));
					return pickerDto;
				}
				else if (creationDtoList.Count == 1)
				{
					return creationDtoList[0];
				}
			}
			else
			{
				List<PickerDescriptionDTO> selectionDtoList = descriptionDto.Where(dto => dto.PickerType.Equals("SELECTION")).ToList();
				if (selectionDtoList.Count > 1)
				{
					List<SelectionListItem> items = new List<SelectionListItem>(selectionDtoList.Count);
					PickerDescriptionDTO pickerDto = null;
					items.AddRange(selectionDtoList.Select(item => new SelectionListItem(item.Label, item)));
					dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(() =>
					{
						pickerDto = GetChangeRequestType(items);
					}));
					return pickerDto;
				}
				else if (selectionDtoList.Count == 1)
				{
					return selectionDtoList[0];
				}
			}

			return null;
		}

		/// <summary>
		/// The synchronous Invoke blocks the calling background thread until the browser dialog
		/// closes. The cookie the dialog returns is discarded.
		/// </summary>
		private void GetAuthenticatedUri(Dispatcher d, string oauthUri)
		{
			d.Invoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(() =>
			{
				ShowPickerInUiThread(oauthUri);
			}));

		}

		private static string GetInternetCookie(string uri)
		{
			int dataSize1 = 0;
			int i = 0;
			StringBuilder sb = new StringBuilder(dataSize1);
			Uri url = new Uri(uri);

			string cUri = uri.Split(new string[] { url.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries)[0];

			// Get the cookie data from Internet Explorer store
			do
			{
				try
				{
					InternetGetCookie(cUri, null, sb, ref dataSize1);
				}
				catch (Exception)
				{
					// eat exception as we are not looking at exact url.
				}
				if (dataSize1 == 0)
				{
					cUri += url.Segments[i++];
				}
			}
			while (dataSize1 < 1 && i != url.Segments.Length);

			// The first calls only measure the cookie data. The second call reads it into a buffer
			// of the reported size.
			if (dataSize1 > 0)
			{
				sb = new StringBuilder(dataSize1);
				InternetGetCookie(cUri, null, sb, ref dataSize1);

				string webKeyValues = sb.ToString();
				// Only cookie data containing "JSESSION" counts as a session. Anything else, or no
				// data, yields an empty string.
				if (!string.IsNullOrEmpty(webKeyValues) && webKeyValues.Contains("JSESSION"))
				{
					return sb.ToString();
				}
			}

			return string.Empty;
		}

		private static string ShowPickerInUiThread(string oauthUri)
		{
			WebBrowserDialog authenticatePickerDialog = new WebBrowserDialog();
			authenticatePickerDialog.show(oauthUri);
			return authenticatePickerDialog.ResultCookie;
		}

		private static PickerDescriptionDTO GetChangeRequestType(List<SelectionListItem> items)
		{
			  SimpleSelectionDialog ssd = new SimpleSelectionDialog(null, FilesystemUILibraryResources.SelectChangeRequestType, items, 300, 300);
			  ssd.ShowModalDialog();
			if (ssd.DialogResult == true && ssd.GetSelectedItem() != null)
			{
				return ssd.GetSelectedItem().Handle as PickerDescriptionDTO;
			}
			return null;
		}

		/// <summary>
		/// Returns the cookies used to track sessions without reauthentication. 
		/// If authentication is required, it reauthenticates or shows the login dialog.
		/// </summary>
		/// <param name="repository">The repository on which the request will be addressed</param>
		/// <returns>Returns the set of cookies used for session cookies.</returns>
		private static System.Net.CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
		{
			try
			{
				return WebUIUtils.GetRepositorySessionCookies(repository);
			}
			catch (AuthenticationRequiredException)
			{
				// Re-authenticates if possible, otherwise shows the login dialog, then tries once
				// more. A second AuthenticationRequiredException propagates to SetSessionCookies,
				// which traces it.
				if (repository.CanReauthenticate())
				{
					repository.ReAuthenticate();
				}
				else
				{
					CommonLoginUtils.Login(null, repository);
				}
				// Sessions cannot be calculated without UI so pop up your login dialog
				return WebUIUtils.GetRepositorySessionCookies(repository);
			}
		}

		/// <summary>
		/// Copies each unexpired repository cookie into WinINet under the repository URI. Every
		/// exception is traced and swallowed, so the picker request goes ahead without cookies.
		/// </summary>
		private static void SetSessionCookies(ITeamRepository repo)
		{
			try
			{
				if (repo == null)
					return;
				System.Net.CookieCollection cookies = GetRepositorySessionCookies(repo);
				if (cookies != null)
					foreach (System.Net.Cookie cookie in cookies)
					{
						if (!cookie.Expired)
						{
							InternetSetCookie(repo.ConnectionInfo.RepositoryURI, cookie.Name, cookie.Value);
						}
					}
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Error, "Exception during evaluating and setting session cookies");
				RTCTrace.Exception(e);
			}
		}
	}
}
