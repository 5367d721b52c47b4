using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using com.ibm.team.foundation.notificationframework.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.notificationframework.resources;
using com.ibm.team.foundation.notificationframework.internalimpl;

namespace com.ibm.team.foundation.notificationframework.model {
    /// <summary>
    /// View Model representing <code>NotificationPreferenceView</code>.
    /// </summary>
    ///
    internal class NotificationPreferencesViewModel : INotifyPropertyChanged {

        /// <summary>
        /// Object representing user selection
        /// type can be one of <code>EventCategory, EventType or ApplicationId</code>
        /// </summary>
        private object selection;
        /// <summary>
        /// Working copies of the triggers edited on the page, at most one per trigger Id in normal
        /// use. Edits go to these clones and reach the live triggers only through
        /// SaveCachedChanges. DiscardCache drops them.
        /// </summary>
        private List<NotificationTrigger> TriggerCache = new List<NotificationTrigger>();
        private readonly object lockInstance = new object();

        /// <summary>
        /// List of <code>TriggerLabelProvider</code>'s representing  <code>NotificationTrigger</code>'s
        /// </summary>
        public List<TriggerLabelProvider> Triggers {
            // Rebuilt on every read from the current selection, so raising PropertyChanged for
            // "Triggers" is enough to refresh the list.
            get {
                return GetNotificationTriggers(selection);
            }
        }

        /// <summary>
        /// Get list of all notification event types registered to the <code>NotificationManager</code>
        /// for display in Events tree
        /// </summary>
        /// <returns>
        ///     list of <code>TreeItem</code>'s representing
        ///     <code>EventCategory</code>'s with
        ///     <code>EventType</code>'s  being the child nodes
        /// </returns>
        public List<TreeItem> GetEventsList() {
            EventCategory[] categories = NotificationManager.Instance.GetCategories();

            List<TreeItem> events = new List<TreeItem>(categories.Length);
            TreeItem categoryItem = null, typeItem = null;
            // Each category becomes a root node whose children are its event types. Each
            // event-type node keeps a reference to its category node as parent.
            foreach (EventCategory category in categories) {
                categoryItem = new TreeItem(category.Name, category.ImageUrl, null, category);

                foreach (EventType eventType in category.getEventTypes()) {
                    typeItem = new TreeItem(eventType.Name,  null, categoryItem, eventType);
                    categoryItem.Add(typeItem);
                }

                events.Add(categoryItem);
            }

            return events;
        }

        /// <summary>
        /// Fiinds the notification triggers belonging to a given source
        /// </summary>
        /// <param name="source">a TreeItem whose handle is the EventCategory or EventType from where the notification is raised</param>
        /// <returns>the label providers of the triggers found in the given category or event type, an empty list otherwise</returns>
        private List<TriggerLabelProvider> GetNotificationTriggers(object source) {
            List<TriggerLabelProvider> uiTriggers = new List<TriggerLabelProvider>();
            NotificationTrigger[] triggers = null;
            // A null selection, a selection that is not a TreeItem, or a handle that is neither
            // EventCategory nor EventType yields an empty list, never null.
            if (source == null) {
                return uiTriggers;
            }

            if (!(source is TreeItem)) {
                return uiTriggers;
            }

            object handle = ((TreeItem)source).Handle;
            if (handle is EventCategory) {
                triggers = NotificationManager.Instance.GetTriggerForCategory(handle as EventCategory);
            } else if (handle is EventType) {
                triggers = NotificationManager.Instance.GetTriggerForType(handle as EventType);
            }
            if (triggers == null) {
                return uiTriggers;
            }

            // Each trigger is swapped for its cached clone, so reselecting a node shows the same
            // edited copies rather than fresh ones from the manager.
            List<NotificationTrigger> sortedTriggers = new List<NotificationTrigger>(triggers.Length);
            foreach (NotificationTrigger trigger in triggers) {
                sortedTriggers.Add(GetCacheCopyForTrigger(trigger));
            }

            // Contributed triggers sort before the rest. The comparison only returns -2, 0 or 2
            // (contributed vs. not: -1 - 1 = -2). Order within each group depends on List.Sort,
            // which is not a stable sort.
            sortedTriggers.Sort(delegate(NotificationTrigger t1, NotificationTrigger t2) {
                int first = t1.Contributed ? -1 : 1;
                int second = t2.Contributed ? -1: 1;
                return first - second;
            });

            foreach (NotificationTrigger t in sortedTriggers) {
                uiTriggers.Add(new TriggerLabelProvider(t));
            }

            return uiTriggers;
        }

        /// <summary>
        /// Changes the selection, clears off the older triggers
        /// and updates <code>Triggers()</code> for newer selection
        /// </summary>
        /// <param name="newSelection">type can be any of <code>EventCategory, EventType or ApplicationId</code></param>
        public void SelectionChanged(object newSelection) {
            // Only "Triggers" is raised. Its getter recomputes from the new selection.
            selection = newSelection;
            OnPropertyChanged("Triggers");
        }

        /// <summary>
        /// Gets tirgger from cache for a given notification trigger
        /// </summary>
        /// <param name="trigger"></param>
        /// <returns></returns>
        internal NotificationTrigger GetCacheCopyForTrigger(NotificationTrigger trigger) {

            // Matching is by Id. The first cached trigger with an equal Id is returned.
            NotificationTrigger triggerToUpdate = null;
            lock (lockInstance) {
                foreach (NotificationTrigger t in TriggerCache) {
                    if (t.Id.Equals(trigger.Id)) {
                        triggerToUpdate = t;
                        break;
                    }
                }
            }

            if (triggerToUpdate != null) {
                return triggerToUpdate;
            }

            // On a miss the trigger is cloned, so the manager's own instance is untouched until
            // SaveCachedChanges merges the clone back.
            triggerToUpdate = (NotificationTrigger)trigger.Clone();
            TriggerCache.Add(triggerToUpdate);
            return triggerToUpdate;
        }


        /// <summary>
        /// Returns the cache list itself, not a copy.
        /// </summary>
        internal List<NotificationTrigger> GetCachedTriggers() {
            return TriggerCache;
        }

        internal void DiscardCache() {
            lock (lockInstance) {
                TriggerCache.Clear();
            }
        }

        /// <summary>
        /// Cached triggers whose Id no longer resolves in NotificationManager are skipped. The rest
        /// are merged into their originals and persisted one at a time. The cache is not cleared
        /// here.
        /// </summary>
        internal void SaveCachedChanges() {
            NotificationTrigger original;
            lock (lockInstance) {
                foreach (NotificationTrigger t in TriggerCache) {
                    original = NotificationManager.Instance.GetTrigger(t.Id);
                    if (original != null) {
                        SyncTriggerWithCache(original, t);
                        NotificationPreferenceManager.Instance.SaveTrigger(original);
                    }
                }
            }
        }

        private void SyncTriggerWithCache(NotificationTrigger original, NotificationTrigger cache) {
            original.Merge(cache);
        }

        #region PropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies to any <code>PropertyChanged</code>'s registered listeners about changing value of the propery
        /// </summary>
        /// <param name="propertyName">the name of the property being updated</param>
        protected void OnPropertyChanged(String propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
