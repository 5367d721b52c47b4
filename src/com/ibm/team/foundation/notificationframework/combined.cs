namespace com.ibm.team.foundation.notificationframework
{
    using System;

    public abstract class Notifier
	{
		public String Id { get; set; }

		public String Name { get; set; }

		public abstract void notify(String eventCategoryId, String eventTypeId, String triggerId, NotificationInfo notification);
		/// <summary>
		/// Equality and hash use only Id, so a null Id hashes to 31 and two notifiers of the same
		/// type with the same Id are interchangeable in collections.
		/// </summary>
		public override int GetHashCode()
		{
			int prime = 31;
			int result = 1;
			result = prime * result + ((Id == null) ? 0 : Id.GetHashCode());
			return result;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			// Instances of different subclasses are never equal, even with the same Id.
			if (GetType() != obj.GetType())
				return false;
			Notifier other = (Notifier) obj;
			if (Id == null)
			{
				if (other.Id != null)
					return false;
			}
			else if (!Id.Equals(other.Id))
				return false;
			return true;
		}
	}
}
namespace com.ibm.team.foundation.notificationframework.alerts
{
    using System;
    using System.Diagnostics;
    using System.Windows.Threading;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.notificationframework.resources;
    /// <summary>
	/// A Notifier that triggers an animated popup
	/// </summary>
	class AlertNotifier : Notifier
	{
        public AlertNotifier() 
		{
			Name = NotificationResources.AlertNotifier_Name;
		}

		public override void notify(String eventCategoryId, String eventTypeId, String triggerId, NotificationInfo notification)
		{
			// Notifications triggered by the user are not shown as popups
			if (notification.TriggeredByUser) return;

			// Get the manager and check if running
			InfoPopManager popManager = InfoPopManager.Instance;
			if (popManager.Stopped) return;

			// Popup creation runs through an OperationRunner with a hidden progress viewer; the
			// completion callback ignores the result, cancellation and errors.
			OperationRunner<NotificationInfo, object> opGetIcon = new OperationRunner<NotificationInfo, object>(new HiddenProgressViewer());
			opGetIcon.Run(delegate(NotificationInfo notificationInfo, IProgressMonitor monitor) {
				if (monitor.Canceled) return null;
					InfoPop infoPop = new InfoPop(notificationInfo) {TriggerId = triggerId};
					popManager.Open(infoPop);
					monitor.Done();
					return null;
			}, notification, delegate(NotificationInfo notificationInfo, Object result, bool isCancelled, Exception error) {});
		}
	}
}
namespace com.ibm.team.foundation.notificationframework.alerts
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

	public class InfoPop
    {
		private const Int32 INFO_TIMEOUT = 5000;
		private const Int32 WARNING_TIMEOUT = 8000;
		private const Int32 ERROR_TIMEOUT = 30000;
		public const Int32 INFOPOP_WIDTH = 200;
		/// <summary>
		/// Lifecycle driven by InfoPopManager, one step per pass: REQUEST_OPEN (0), OPEN (1),
		/// REQUEST_DISPOSE (2), DISPOSED (3), after which the popup leaves the queue.
		/// </summary>
		internal const Int32 STATE_REQUEST_OPEN = 0;
		internal const Int32 STATE_DISPOSED = 3;
		internal const Int32 STATE_OPEN = 1;
		internal const Int32 STATE_REQUEST_DISPOSE = 2;

		/// <summary>
		/// Falls back to the dispatcher of the thread reading this property when the event carries
		/// none.
		/// </summary>
		public System.Windows.Threading.Dispatcher Dispatcher { get { return Event.Dispatcher ?? System.Windows.Threading.Dispatcher.CurrentDispatcher; } }

		// Properties
		public Int32 AutoCloseTimeout { get; private set; }
		public int State { get; set; }
		public DateTime VisibleSince { get; set; }
		public Boolean MouseInPopup { get; set; }
		public NotificationInfo Event { get; private set; }
		public Boolean Sticky { get; private set; }

		public string TriggerId { get; set; }

		public Boolean HasEvents { get { return fEvents.Count > 0; } }
		private System.Collections.Generic.List<NotificationInfo> fEvents = new System.Collections.Generic.List<NotificationInfo>();
		private System.Collections.Generic.List<IInfoPopChangeListener> eventChangeListeners;


		// Constructors
		public InfoPop(NotificationInfo info)
		{
			Event = info;
			fEvents.Add(Event);
			eventChangeListeners = new System.Collections.Generic.List<IInfoPopChangeListener>(1);

			// Init visibility timeout based on severity
			UpdateAutoCloseTimeout(info);

		}

		/// <summary>
		/// The timeout only grows, except that an error always sets the maximum. Example: an info
		/// popup starts at 5000 ms, a warning raises it to 8000, a later info leaves it at 8000,
		/// and an error raises it to 30000.
		/// </summary>
		private void UpdateAutoCloseTimeout(NotificationInfo info)
		{
			if (info.Severity == NotificationInfo.ERROR)
			{
				AutoCloseTimeout = ERROR_TIMEOUT;
				return;
			}
			else
				if (info.Severity == NotificationInfo.WARNING && AutoCloseTimeout < WARNING_TIMEOUT)
				{
					AutoCloseTimeout = WARNING_TIMEOUT;
					return;
				}

			// Reached for info events, and for warnings when the timeout is already 8000 or more;
			// it only lifts a value below 5000.
			if (AutoCloseTimeout < INFO_TIMEOUT)
				AutoCloseTimeout = INFO_TIMEOUT;
		}

		internal void AddEvent(NotificationInfo info)
		{
			lock (fEvents)
			{
				foreach (NotificationInfo i in fEvents)
				{
					if (i.IsSameTo(info))
					{
						// A duplicate is ignored entirely: the countdown is not restarted and
						// listeners are not called.
						return;
					}
				}
				fEvents.Add(info);
			}
			
			// Always reset timeout when the infopop is still being displayed
			VisibleSince = DateTime.Now;

			// Keep it visible
			if (State == STATE_REQUEST_DISPOSE)
				State = STATE_OPEN;

			// Update timeout based on severity
			UpdateAutoCloseTimeout(info);

			NotifyAddEventListeners();
		}

		internal void RemoveEvent(NotificationInfo info)
		{
			lock (fEvents)
			{
				fEvents.Remove(info);
			}
		}

		public List<NotificationInfo> GetEvents()
		{
			// Returns the live list, not a copy; changes made through it do not take the lock used
			// by AddEvent and RemoveEvent.
			return fEvents;
		}

		public void RegisterEventChangeListener(IInfoPopChangeListener listener)
		{
			if (!eventChangeListeners.Contains(listener))
			{
				eventChangeListeners.Add(listener);
			}
		}

		private void NotifyAddEventListeners()
		{
			foreach(IInfoPopChangeListener listener in eventChangeListeners)
			{
				listener.EventAdded();
			}
		}
    }

	/// <summary>
	/// This class is a singleton class, clients can retrieve the unique instance by using the Instance
	/// property. Clients cannot create a new instance because the constructor is private.
	/// </summary>
	class InfoPopAnimator
	{

		/// <summary>
		/// The only instance of this class
		/// </summary>
		private static InfoPopAnimator instance;

		/// <summary>
		/// The object that actually shows and handles the Popup window
		/// </summary>
		private com.ibm.team.foundation.notificationframework.view.AlertPopup notificationHandler;

		/// <summary>
		/// Returns whether the animator is currently showing a popup or not
		/// </summary>
		public bool IsAnimationRunning { get; private set; }

		/// <summary>
		/// Returns the instance; creates it if it does not exist
		/// </summary>
		public static InfoPopAnimator Instance
		{
			get
			{
				if (instance == null)
					instance = new InfoPopAnimator();
				return instance;
			}
		}

		/// <summary>
		/// Private constructior: hiding it from external classes
		/// </summary>
		private InfoPopAnimator()
		{
		}

		/// <summary>
		/// Designates a popup event to be animated, starting the execution of the animation window
		/// </summary>
		/// <param name="infoPop">An InfoPop to be animated</param>
		public void Animate(InfoPop infoPop)
		{
			if (infoPop.HasEvents)
			{
				// Set before the window is created on the dispatcher, so the manager does not
				// start a second popup in that gap; it is cleared only by the window's Closed
				// event.
				IsAnimationRunning = true;
				try
				{
					// Send is the highest dispatcher priority, so the window is created ahead of
					// other queued work on that dispatcher.
					infoPop.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
						new ShowPopup(delegate
						{
                            notificationHandler = new com.ibm.team.foundation.notificationframework.view.AlertPopup(infoPop);
							notificationHandler.Closed += PopupClosed;
						}));
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Handles the close event from the Notification window, updating the isAnimationRunning variable
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PopupClosed(object sender, EventArgs e)
		{
			IsAnimationRunning = false;
		}

		/// <summary>
		/// Closes the window, ending the animation
		/// </summary>
		/// <param name="infoPop">The corresponding popup</param>
		public void EndAnimate(InfoPop infoPop)
		{
			// infoPop only supplies the dispatcher; the window closed is the one Animate created
			// last.
			if (notificationHandler != null && IsAnimationRunning)
			{
				infoPop.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
					new ClosePopup(delegate
					{
						notificationHandler.ClosePopup();
					}));
			}
		}

		private delegate void ShowPopup();
		private delegate void ClosePopup();
	} // /END class
}

namespace com.ibm.team.foundation.notificationframework.alerts
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Diagnostics;
	using System.Reflection;
	using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;
	using com.ibm.team.foundation.core.operationrunner;

	class InfoPopManager
	{
		private const bool STACK_ALERTS = true;
		private const bool STACK_EVERY_ALERT = true;
		private const bool ANIMATE = true;
		/// <summary>
		/// Delay in milliseconds between passes of DisplayRunner; it also bounds how late a popup
		/// closes after its timeout.
		/// </summary>
		private const int DISPATCH_INTERVAL = 220; // We're using about 220ms as the Display interval for our run...

		private InfoPopAnimator fAnimator;
		private List<InfoPop> fPopupQueue;

		// Pretty much should always be running
		private bool fStopped = false;
		public Boolean Stopped { get; private set; }

		private OperationRunner<List<InfoPop>, Object> runner;

		/// <summary>
		/// The only instance of this class
		/// </summary>
		private static InfoPopManager instance;

		/// <summary>
		/// Returns the instance; creates it if it does not exist
		/// </summary>
		public static InfoPopManager Instance
		{
			get
			{
				if (instance == null)
					instance = new InfoPopManager();
				return instance;
			}
		}

		// The constructor is private so that no other instance can be created
		// besides the one returned by the Instance property.
		private InfoPopManager()
		{
			Init();
		}

		private void Init()
		{
			fPopupQueue = new List<InfoPop>();
			fAnimator = InfoPopAnimator.Instance;

			// Perform a single execution of DisplayRunner
			InitRunner();
			// This first run finds an empty queue, so its completion does not reschedule; later
			// runs are started by RequestOpen.
			SchedulePopupDisplay(DISPATCH_INTERVAL);

		}

		private void InitRunner()
		{
			runner = new OperationRunner<List<InfoPop>, object>(new HiddenProgressViewer());
		}

		private Object DisplayRunner(ICollection<InfoPop> popupQueue, IProgressMonitor monitor)
		{
			// While the mouse is over any popup the whole pass is skipped, so no popup opens,
			// expires or closes. VisibleSince is not reset meanwhile, so a popup whose time ran
			// out during the hover can close on the first pass after the mouse leaves all popups.
			if (!IsMouseInAnyPopup())
			{
				for (int i = 0; i < popupQueue.Count; i++)
				{
					InfoPop infoPop = fPopupQueue[i];
					if (infoPop == null)
						continue;

					switch (infoPop.State)
					{
						case InfoPop.STATE_DISPOSED:
							lock (fPopupQueue)
							{
								fPopupQueue.Remove(infoPop);
							}
							break;

						// Closing takes two passes: this one asks the animator to close the
						// window, the next one removes the popup from the queue.
						case InfoPop.STATE_REQUEST_DISPOSE:
							fAnimator.EndAnimate(infoPop);
							infoPop.State = InfoPop.STATE_DISPOSED;
							break;

						case InfoPop.STATE_REQUEST_OPEN:
							// Only one popup window is shown at a time; the others stay in
							// REQUEST_OPEN until the animator's window has closed.
							if (!fAnimator.IsAnimationRunning)
							{
								fAnimator.Animate(infoPop);
								infoPop.State = InfoPop.STATE_OPEN;
								// The timeout counts from when the popup is shown, not from when
								// it was queued.
								infoPop.VisibleSince = DateTime.Now;
							}
							break;

						case InfoPop.STATE_OPEN:
							// An AutoCloseTimeout of -1 disables auto close; hovering this popup
							// also holds it open.
							if (!infoPop.Sticky && infoPop.AutoCloseTimeout != -1 && !infoPop.MouseInPopup)
							{
								DateTime now = DateTime.Now;
								// Example: with 8000 ms the popup expires on the first pass after
								// VisibleSince plus 8 s, so it can close up to one 220 ms interval
								// late.
								if (now.CompareTo(infoPop.VisibleSince.AddMilliseconds(infoPop.AutoCloseTimeout)) > 0)
								{
									infoPop.State = InfoPop.STATE_REQUEST_DISPOSE;
								}
							}
							break;
					}
				}
			}
			return null;
		}

		private void DisplayRunnerCompleted(ICollection<InfoPop> popupQueue, object result, bool isCancelled, Exception error)
		{
			// The loop reschedules itself only while the queue holds popups; once it is empty it
			// stops until RequestOpen schedules it again.
			if (!isCancelled && fPopupQueue.Count > 0)
			{
				SchedulePopupDisplay(DISPATCH_INTERVAL);
			}
		}

		private void SchedulePopupDisplay(int timeInMillis)
		{
			if (runner == null)
			{
				InitRunner();
			}
			// A run that can still be cancelled is cancelled first, so each call leaves a single
			// pending run of DisplayRunner.
			if (runner.CanCancel)
			{
				runner.Cancel();
			}
			runner.Schedule(timeInMillis,
				DisplayRunner, fPopupQueue,
				DisplayRunnerCompleted);
		}

		/// <summary>
		/// True if the mouse is hovering over any autoclose popup
		/// </summary>
		/// <returns></returns>
		private Boolean IsMouseInAnyPopup()
		{
			for (int i = 0; i < fPopupQueue.Count; i++)
			{
				InfoPop infoPop = fPopupQueue[i];
				if (infoPop.MouseInPopup)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Opens a popup window
		/// </summary>
		public void Open(InfoPop infoPop)
		{
			RequestOpen(infoPop);
		}

		/// <summary>
		/// Request to open a popup window
		/// </summary>
		private void RequestOpen(InfoPop infoPop)
		{
			infoPop.State = InfoPop.STATE_REQUEST_OPEN;

			lock (fPopupQueue)
			{
				foreach (InfoPop openInfoPop in fPopupQueue)
				{
					String eventCategory = openInfoPop.Event.Category;

					bool isTransitioningState = openInfoPop.State == InfoPop.STATE_DISPOSED;
					// The new event joins the first queued popup that is not yet DISPOSED, and the
					// return then leaves this InfoPop out of the queue, so its own TriggerId is
					// dropped and only the first popup's one remains.
					if (!isTransitioningState)
					{
						openInfoPop.AddEvent(infoPop.Event);
						return; // With the new popup stacking, the event is added to the popup that is still in the queue
					}
				}
				// If the popup queue was empty previously, restart the load routine (after a little while...)
				if (fPopupQueue.Count == 0) 
					SchedulePopupDisplay(DISPATCH_INTERVAL);

				// Scheduling above happens only when the queue was empty before this add; with
				// popups already queued the running loop keeps rescheduling itself.
				if (!fPopupQueue.Contains(infoPop))
				{
					fPopupQueue.Add(infoPop);
				}
			}
		}

	} // /END class
}
namespace com.ibm.team.foundation.notificationframework.contributions
{
    class EventCategoryContributions
    {
    }
}
namespace com.ibm.team.foundation.notificationframework.contributions
{
    class EventTypeContributions
    {
    }
}
namespace com.ibm.team.foundation.notificationframework.internalimpl
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public class EventCategory
    {
		private const string MEMENTO_EVENTTYPE = "eventtype"; //$NON-NLS-1$
		private const string PREF_IMAGEURL = "imageUrl"; //$NON-NLS-1$
		private const string PREF_NAME = "name"; //$NON-NLS-1$
		private const string PREF_ID = "id"; //$NON-NLS-1$

		private Dictionary<String, EventType> fEventTypes;
		public string Id { get; private set; }
		public string Name { get; private set; }
		public Uri ImageUrl { get; set; }

		public EventCategory(string id, string name)
		{
			Id = id;
			// A null name falls back to the id.
			Name = name ?? id;
			fEventTypes = new Dictionary<String, EventType>();
		}

		public void addEventType(EventType type)
		{
			// Only types whose Category equals this one by Id are accepted. Another EventType
			// object with the same category and Id counts as already present, since EventType
			// equality uses just those two.
			if (Equals(type.Category) && !fEventTypes.ContainsValue(type))
			{
				fEventTypes.Add(type.Id, type);
			}
		}

		public EventType[] getEventTypes()
		{
			EventType[] eventTypesTemp = new EventType[fEventTypes.Count];
			fEventTypes.Values.CopyTo(eventTypesTemp, 0);
			return eventTypesTemp;
		}

		public Boolean hasTypes()
		{
			return fEventTypes.Count > 0;
		}
		public EventType getEventType(String id)
		{
			// Throws KeyNotFoundException for an unknown id; contains can be checked first.
			return fEventTypes[id];
		}

		/// <summary>
		/// does this category contain the eventType with the given id?
		/// </summary>
		/// <param name="id">eventTypeId</param>
		/// <returns>true if and only if the eventType with given id is contained in this category.</returns>
		public Boolean contains(String id)
		{
			return fEventTypes.ContainsKey(id);
		}

		public void merge(EventCategory category)
		{
			// Categories with another id are ignored. The other category's Name and ImageUrl
			// replace these even when its ImageUrl is null, and new types are added as the other
			// category's instances, whose Category stays that object.
			if (Id.Equals(category.Id))
			{
				Name = category.Name;
				ImageUrl = category.ImageUrl;
				foreach (EventType t in category.getEventTypes())
				{
					if (fEventTypes.ContainsKey(t.Id))
					{
						fEventTypes[t.Id].merge(t);
					}
					else
					{
						fEventTypes.Add(t.Id, t);
					}
				}
			}
		}

		public EventCategory duplicate()
		{
			EventCategory category = new EventCategory(Id, Name);
			category.ImageUrl = ImageUrl;
			foreach (EventType type in fEventTypes.Values)
			{
				// The EventType constructor registers the copy with the new category, so the
				// return value is not needed.
				type.duplicate(category);
			}
			return category;
		}

		/// <summary>
		/// two category are identical if and only if they have the same ID, name, image URL and they contain the same eventTypes.
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public Boolean isIdenticalTo(EventCategory category)
		{
			// Only the argument's types are checked against this category; types held only here do
			// not change the result.
			if (!this.Id.Equals(category.Id)) { return false; }
			if (!this.Name.Equals(category.Name)) { return false; }
			if (this.ImageUrl == null)
			{
				if (category.ImageUrl != null) { return false; }
			}
			else if (!this.ImageUrl.Equals(category.ImageUrl)) { return false; }
			
			//compare eventTypes.
			foreach(EventType type in category.getEventTypes()){
				if(this.fEventTypes.ContainsKey(type.Id)){
					Boolean flag = this.fEventTypes[type.Id].IsIdenticalTo(type);
					if(!flag){return false;}
				}else{
					return false;
				}
			}

			// all is passed no difference!
			return true;
		}

		/// <summary>
		/// Only Id is compared; name, image and types are ignored, which lets AddEventCategory
		/// treat same-id categories as one.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			EventCategory other = (EventCategory) obj;
			if (Id == null)
			{
				if (other.Id != null)
					return false;
			}
			else if (!Id.Equals(other.Id))
				return false;
			return true;
		}

		public override int GetHashCode()
		{
			const int prime = 31;
			int result = 1;
			result = prime * result + ((Id == null) ? 0 : Id.GetHashCode());
			return result;
		}
	}
	public class EventType
    {
		private const string PREF_NAME = "name"; //$NON-NLS-1$
		private const string PREF_ID = "id"; //$NON-NLS-1$
		private readonly EventCategory fCategory;
		public EventCategory Category
		{
			get { return fCategory; }
		}
		public string Id { get; private set; }
		public string Name { get; private set; }

		public EventType(EventCategory category, String id, String name)
		{
			fCategory = category;
			Id = id;
			Name = name ?? id;
			// Registration happens here, so creating an EventType is enough to add it to its
			// category.
			fCategory.addEventType(this);
		}

        public void merge(EventType eventType)
		{
			// Only the name changes; category and id stay fixed.
			if (Id.Equals(eventType.Id) && fCategory.Equals(eventType.fCategory))
			{
				Name = eventType.Name;
			}
		}

		/// <summary>
		/// two event type are identical if and only if they have the same category, id and name.
		/// </summary>
		/// <param name="eventType"></param>
		/// <returns></returns>
		public Boolean IsIdenticalTo(EventType eventType)
		{
			if (!this.Id.Equals(eventType.Id) || !this.fCategory.Equals(eventType.Category)) { return false; }
			if (!this.Name.Equals(eventType.Name)) { return false; }

			return true;
		}

		public EventType duplicate(EventCategory category)
		{
			EventType eventType = new EventType(category, Id, Name);
			return eventType;
		}

		public override int GetHashCode()
		{
			const int prime = 31;
			int result = 1;
			// Example: with a null category and a null Id the result is 31 * 31 = 961.
			result = prime * result + ((fCategory == null) ? 0 : fCategory.GetHashCode());
			result = prime * result + ((Id == null) ? 0 : Id.GetHashCode());
			return result;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			EventType other = (EventType) obj;
			if (fCategory == null)
			{
				if (other.fCategory != null)
					return false;
			}
			else if (!fCategory.Equals(other.fCategory))
				return false;
			if (Id == null)
			{
				if (other.Id != null)
					return false;
			}
			else if (!Id.Equals(other.Id))
				return false;
			return true;
		}
	}
   
}
namespace com.ibm.team.foundation.notificationframework.internalimpl
{
    using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;
	using com.ibm.team.foundation.notificationframework.alerts;
	using com.ibm.team.foundation.core.operationrunner;

	/// <summary>
	/// manager to manage all notification events, categories, notifiers and triggers.
	/// </summary>
	public class NotificationManager
	{
		private static NotificationManager instance;

		private const String ALERT_NOTIFIER = "com.ibm.team.jface.AlertNotifier";

		/// <summary>
		/// Categories by ID.
		/// </summary>
		private readonly Dictionary<String, EventCategory> fCategories;

		/// <summary>
		/// Notifiers by ID.
		/// </summary>
		private readonly Dictionary<String, Notifier> fNotifiers;

		/// <summary>
		/// Triggers by ID.
		/// </summary>
		private readonly Dictionary<String, NotificationTrigger> fTriggers;
		public static NotificationManager Instance
		{
			get
			{
				if (instance == null)
					instance = new NotificationManager();
				return instance;
			}
		}

		private NotificationManager()
		{
			fCategories = new Dictionary<String, EventCategory>();
			fNotifiers = new Dictionary<String, Notifier>();
			fTriggers = new Dictionary<String, NotificationTrigger>();
			// The alert notifier is registered here and nothing in this class removes entries from
			// fNotifiers, so GetDefaultNotifier always finds it.
			fNotifiers.Add(ALERT_NOTIFIER, new com.ibm.team.foundation.notificationframework.alerts.AlertNotifier());
		}

		public static Boolean isInstantiated()
		{
			return !(instance == null);
		}
		/// <summary>
		/// use for config process: merge triggers from configuration with local storage triggers.If same id trigger exists, it is merged with the configured one; otherwise the configured one is added.
		/// </summary>
		/// <param name="triggers">Triggers to set.</param>
		public void ConfigureTriggers(List<NotificationTrigger> triggers)
		{
			foreach (NotificationTrigger trigger in triggers)
			{
				// An existing trigger keeps its instance and takes the configured values through
				// Merge.
				if (fTriggers.ContainsKey(trigger.Id))
				{
					NotificationTrigger storedTrigger = fTriggers[trigger.Id];
					storedTrigger.Merge(trigger);
				}
				else
				{
					AddTrigger(trigger);
				}
			}
		}

		/// <summary>
		/// Adds a trigger
		/// </summary>
		/// <param name="trigger">The trigger to add.</param>
		public void AddTrigger(NotificationTrigger trigger)
		{
			if (!fTriggers.ContainsKey(trigger.Id))
			{
				fTriggers.Add(trigger.Id, trigger);
			}

		}

		/// <summary>
		/// Removes a given trigger (based on the id)
		/// </summary>
		/// <param name="trigger">The trigger to remove</param>
		public void RemoveTrigger(NotificationTrigger trigger)
		{
			fTriggers.Remove(trigger.Id);
		}

		/// <summary>
		/// Returns a trigger based on the given id
		/// </summary>
		/// <param name="id">The trigger id</param>
		public NotificationTrigger GetTrigger(String id)
		{
			foreach (NotificationTrigger trig in fTriggers.Values)
			{
				if (trig.Id.Equals(id))
				{
					return trig;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the triggers that apply to the given EventType instance
		/// </summary>
		public NotificationTrigger[] GetTriggerForType(EventType type)
		{
			List<NotificationTrigger> forType = new List<NotificationTrigger>();

			foreach (NotificationTrigger trig in fTriggers.Values)
			{
				if (trig.belongsTo(type))
				{
					forType.Add(trig);
				}
			}

			return forType.ToArray();
		}

		/// <summary>
		/// Gets the triggers that apply to the given EventCategory instance
		/// </summary>
		public NotificationTrigger[] GetTriggerForCategory(EventCategory category)
		{
			List<NotificationTrigger> forCategory = new List<NotificationTrigger>();

			foreach (NotificationTrigger trig in fTriggers.Values)
			{
				if (trig.belongsTo(category))
				{
					forCategory.Add(trig);
				}
			}

			return forCategory.ToArray();
		}

		/// <summary>
		/// Sends a notification based on the given triggers
		/// </summary>
		/// <param name="eventTypeId">The unique id of the event that caused the notification </param>
		/// <param name="info">Info object that provides the notification details</param>
		public void SendNotification(String eventTypeId, NotificationInfo info)
		{
			//Get the Event Type, Event category and the triggers pertaining to the event
			EventType type = GetEventType(eventTypeId);
			if (type == null)
			{
				RTCTrace.Msg(TraceLevel.Warning, "No event type found for eventTypeId: " + eventTypeId);
				return;
			}
			EventCategory category = type.Category;

			NotificationTrigger[] categoryTriggers = GetTriggerForCategory(category);
			NotificationTrigger[] typeTriggers = GetTriggerForType(type);

			List<NotificationTrigger> allTriggers = new List<NotificationTrigger>();

			// Category triggers are consulted before type triggers.
			foreach (NotificationTrigger trigger in categoryTriggers)
			{
				allTriggers.Add(trigger);
			}
			foreach (NotificationTrigger trigger in typeTriggers)
			{
				allTriggers.Add(trigger);
			}
			// The title defaults to the type name, and the change stays on the caller's info
			// object.
			if (info.Title == null)
			{
				info.Title = type.Name;
			}
			/** Delegate notification */
			foreach (NotificationTrigger trigger in allTriggers)
			{
				if (trigger.Enabled && trigger.shouldHandle(category.Id, type.Id, info))
				{
					// A null or unregistered NotifierId falls back to the alert notifier.
					Notifier mgr = GetNotifierWithDefault(trigger.NotifierId);
					mgr.notify(category.Id, type.Id, trigger.Id, info);
				}
			}
		}

		/// <summary>
		/// Returns the event type with the given ID from any of the event categories.
		/// </summary>
		/// <param name="eventTypeId">The unique id for this EventType</param>
		public EventType GetEventType(String eventTypeId)
		{
			// Returns the first match; if two categories hold the same type id, which one wins
			// depends on dictionary enumeration order.
			foreach (EventCategory cat in fCategories.Values)
			{
				foreach (EventType t in cat.getEventTypes())
				{
					if (t.Id.Equals(eventTypeId))
					{
						return t;
					}
				}
			}
			return null;
		}

		public EventCategory[] GetCategories()
		{
			EventCategory[] catTemp = new EventCategory[fCategories.Count];
			fCategories.Values.CopyTo(catTemp, 0);
			return catTemp;
		}
		/// <summary>
		/// Gets the category with the given id
		/// </summary>
		/// <param name="id">Category id</param>
		public EventCategory GetCategory(String id)
		{

			foreach (EventCategory cat in fCategories.Values)
			{
				if (cat.Id.Equals(id))
				{
					return cat;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets all notifiers. Optionally sorts the notifiers using their name.
		/// </summary>
		/// <param name="sorted">Whether the results should be sorted or not.</param>
		public Notifier[] GetNotifier(Boolean sorted)
		{
			Notifier[] notifierTemp = new Notifier[fNotifiers.Count];
			fNotifiers.Values.CopyTo(notifierTemp, 0);
			if (!sorted)
			{
				return notifierTemp;
			}
			// Names must not be null here; String.CompareTo compares using the current culture.
			Array.Sort(notifierTemp, delegate(Notifier notifier1, Notifier notifier2) {
				return notifier1.Name.CompareTo(notifier2.Name);  });

			return notifierTemp;
		}

		/// <summary>
		/// Gets the notifier with the given id, defaulting to the 
		/// AlertNotifier (if no such notifier is registered)
		/// </summary>
		/// <param name="notifierId">Notifier id</param>
		public Notifier GetNotifierWithDefault(String notifierId)
		{
			Notifier notifier;
			if (notifierId != null && fNotifiers.TryGetValue(notifierId, out notifier) && notifier != null)
			{
				return notifier;
			}
			else
			{
				return GetDefaultNotifier();
			}
		}

		/// <summary>
		/// Adds a category, or adds its event types to the already known category with the same id.
		/// </summary>
		/// <param name="category">The new category</param>
		public void AddEventCategory(EventCategory category)
		{

			if (fCategories != null)
			{
				// ContainsValue uses EventCategory.Equals, which compares only Id; a second
				// category with a known id contributes only its event types, and its Name and
				// ImageUrl are dropped.
				if (!fCategories.ContainsValue(category))
				{
					fCategories.Add(category.Id, category);
				}
				else
				{
					EventCategory cat = fCategories[category.Id];
					foreach (EventType eventType in category.getEventTypes())
					{
						cat.addEventType(eventType);
					}
				}
			}
		}

		/// <summary>
		/// Gets the default notifier: The AlertNotifier.
		/// </summary>
		/// <returns>A notifier of the default type: AlertNotifier.</returns>
		public Notifier GetDefaultNotifier()
		{
			return fNotifiers[ALERT_NOTIFIER];
		}

		/// <summary>
		/// Adds the given trigger if it is not known yet.
		/// </summary>
		/// <param name="trigger">The added trigger</param>
		public void TriggerAdded(NotificationTrigger trigger)
		{
			if (fTriggers != null && !fTriggers.ContainsValue(trigger))
			{
				// ContainsValue relies on NotificationTrigger equality; if a different trigger
				// already uses this Id, Dictionary.Add throws ArgumentException.
				fTriggers.Add(trigger.Id, trigger);
			}
		}

		/// <summary>
		/// Called when triggers are removed; nothing is done here.
		/// </summary>
		/// <param name="removed">Removed triggers</param>
		public void TriggerRemoved(List<NotificationTrigger> removed)
		{
		}

		/// <summary>
		/// Adds the given notifier if it is not known yet.
		/// </summary>
		/// <param name="notifier">The added notifier</param>
		public void NotifierAdded(Notifier notifier)
		{
			if (fNotifiers != null && !fNotifiers.ContainsValue(notifier))
			{
				// Notifiers equal by type and Id are skipped; a notifier of another type with a
				// known Id makes Add throw ArgumentException, and a null Id throws
				// ArgumentNullException.
				fNotifiers.Add(notifier.Id, notifier);
			}
		}

		/// <summary>
		/// Called when notifiers are removed; nothing is done here.
		/// </summary>
		/// <param name="removed">Removed notifiers</param>
		public void NotifierRemoved(List<Notifier>removed)
		{
		}
	}
}
