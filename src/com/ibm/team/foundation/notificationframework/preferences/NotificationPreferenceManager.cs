/*
 * Stores notification settings in a user preference file as a tree: a "notification" root node
 * with id "1" holding the enabled flag, a "triggers" child, and one "trigger" child per
 * NotificationTrigger keyed by the trigger's Id. The singleton is built on first access; its
 * constructor opens the file, copies the enabled flag into the client preference provider, hands
 * the loaded triggers to NotificationManager and subscribes to preference-change events.
 * SaveTrigger either rewrites an existing trigger node or adds a new one, then saves the whole
 * file. Missing root and triggers nodes are created on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.preferences.args;

namespace com.ibm.team.foundation.notificationframework.preferences {
    public class NotificationPreferenceManager {
        /// <summary>
        /// The default file name of the file holding all notification preferences.
        /// </summary>
        private const string DEFAULT_FILE_NAME = "notification.prefs";
        private const string NOTIFICATION = "notification";
        private const string TRIGGERS = "triggers";
        private const string TRIGGER = "trigger";
        private const string NAME = "name";
        private const string ID = "id";
        private const string ENABLED = "enabled";
        private const string CATEGORY_ID = "categoryId";
        private const string TYPE_ID = "typeId";
        private const string NOTIFIER_ID = "notifierId";
        private const string TEXT_FILTER = "textFilter";
        private const string SHOW_INFO = "showInfo";
        private const string SHOW_ERROR = "showError";
        private const string SHOW_WARNING = "showWarning";
        private const string MIN_PRIORITY = "minPriority";
        private const string DEFAULT_ID ="1";

        /// <summary>
        /// Both nodes are looked up in notificationPreferences: RootNode once in the constructor,
        /// TriggerParentNode lazily on the first load or save.
        /// </summary>
        readonly private UserPreferences notificationPreferences = null;
        private UserPreference RootNode;
        private UserPreference TriggerParentNode;
       
        /// <summary>
        /// Created on first use of Instance, so that first access also loads the file, configures
        /// NotificationManager and registers the event handler.
        /// </summary>
        private static NotificationPreferenceManager instance;
        public static NotificationPreferenceManager Instance
        {
            get
            {
                return instance ?? (instance = new NotificationPreferenceManager());
            }
        }
        
        #region constructor
        private NotificationPreferenceManager() : this(DEFAULT_FILE_NAME) {
        }

        /// <summary>
        /// Order matters: RootNode must be resolved before IsNotificationEnabled and LoadTriggers,
        /// because both read it (LoadTriggers through GetTriggerParentNode), and on a first run
        /// GetRootNode adds a root with enabled set to true.
        /// </summary>
        private NotificationPreferenceManager(String fileName){
            notificationPreferences = UserPreferences.GetCurrentPreferences(fileName);
            RootNode = GetRootNode();
            core.client.ClientEnvironment.CurrentPreferenceProvider.EnableNotification = IsNotificationEnabled();
            
            internalimpl.NotificationManager.Instance.ConfigureTriggers(LoadTriggers());
            
            // Keeps the file in step when another component raises NotificationPreferenceChanged
            // with an enable or disable request.
            CoreEventsMediator.DefaultInstance.NotificationPreferenceChanged += UpdatePreferenceCache;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Does nothing when there is no preference store or root node; otherwise rewrites the
        /// enabled attribute and saves the whole file at once.
        /// </summary>
        public void ChangeNotificationStatus(bool enabled) {
            if (notificationPreferences == null || RootNode == null) { 
                return;
            }
              
            UpdateRootElement(RootNode, enabled);
            notificationPreferences.Save();
        }

        private void UpdatePreference(bool enabled) {

        }

        /// <summary>
        /// With no store or root this reports enabled. Otherwise it parses the stored string:
        /// Convert.ToString writes "True" or "False", which bool.TryParse reads back regardless of
        /// case. A missing or unreadable value leaves flag false, so notifications read as
        /// disabled.
        /// </summary>
        public bool IsNotificationEnabled() {
            if (notificationPreferences == null || RootNode == null) {
                return true;
            }
           
            string enabled = RootNode.Get(ENABLED);
            bool flag = false;
            bool.TryParse(enabled, out flag);
            return flag;            
        }

        /// <summary>
        /// Resolving the parent node may create it and save the file. Trigger nodes that lack a
        /// required id come back null from CreateTriggerFromPreference and are left out of the
        /// list, so the result can be shorter than the number of stored nodes.
        /// </summary>
        private List<NotificationTrigger> LoadTriggers() {
            List<NotificationTrigger> triggers = new List<NotificationTrigger>();
                       
            if (TriggerParentNode == null) {
                TriggerParentNode = GetTriggerParentNode();
            }
            if (TriggerParentNode == null) {
                return triggers;
            }

            UserPreference[] triggerPrefs = TriggerParentNode.GetAllChildPreferencesOfType(TRIGGER);
            NotificationTrigger t;
            foreach (UserPreference tp in triggerPrefs) {
                t = CreateTriggerFromPreference(tp);
                if (t != null) {
                    triggers.Add(t);
                }
            }

            return triggers;
        }
         
        /// <summary>
        /// A null trigger, or a manager without a preference store, is ignored without an error.
        /// </summary>
        public void SaveTrigger(NotificationTrigger trigger) {
            if (trigger == null || notificationPreferences == null) {
                return;
            }

            SaveTriggerNode(trigger);
        }
        #endregion
      
        #region Manage Root
        /// <summary>
        /// A newly added root is only registered with the store here and is not saved. It reaches
        /// the file with the next Save, which on a first run comes from AddTriggerParentNode during
        /// LoadTriggers.
        /// </summary>
        private UserPreference GetRootNode() {
            UserPreference root = null;
            if (notificationPreferences != null) {
                root = notificationPreferences.GetPreferences(NOTIFICATION, DEFAULT_ID);
                if (root == null) {
                    root = AddRootElement(true);
                }                
            }
            
            return root;
        }

        /// <summary>
        /// Returns null when there is no root, which makes LoadTriggers return an empty list and
        /// SaveTriggerNode return without saving.
        /// </summary>
        private UserPreference GetTriggerParentNode() {
            UserPreference parenttrigger = null;
            if (RootNode != null) {
                parenttrigger = RootNode.GetChildPreference(TRIGGERS, DEFAULT_ID);

                if (parenttrigger == null) {
                    parenttrigger = AddTriggerParentNode();
                }
            }
            return parenttrigger;
        }

        /// <summary>
        /// The old enabled value is removed before the new one is put. The node is then handed back
        /// to the store, and the caller is responsible for saving.
        /// </summary>
        private void UpdateRootElement(UserPreference node, bool enabled) {
            node.Remove(ENABLED);
            node.Put(ENABLED, Convert.ToString(enabled));
            notificationPreferences.UpdatePreference(node);
        }

        private UserPreference AddRootElement(bool enabled) {
            UserPreference root = new UserPreference(NOTIFICATION, DEFAULT_ID);
            root.Put(ENABLED, Convert.ToString(enabled));

            notificationPreferences.AddPreference(root);

            return root;
        }

        /// <summary>
        /// Unlike AddRootElement, this saves the file right away, after re-registering the root
        /// that now contains the new child.
        /// </summary>
        private UserPreference AddTriggerParentNode() {
            UserPreference triggers = new UserPreference(TRIGGERS, DEFAULT_ID);

            RootNode.AddChildPreference(triggers);
            notificationPreferences.UpdatePreference(RootNode);
            notificationPreferences.Save();
            return triggers;
        }
        #endregion

        #region Manage Triggers
        /// <summary>
        /// The trigger Id is the lookup key. If a node with that Id exists, its properties are
        /// rewritten in place; otherwise a new node is attached under the triggers node. The file
        /// is saved in both cases, even when node creation failed and nothing was added.
        /// </summary>
        private void SaveTriggerNode(NotificationTrigger trigger) {
            if (TriggerParentNode == null) {
                TriggerParentNode = GetTriggerParentNode();
            }
            if (TriggerParentNode == null) {
                return;
            }
            string key = trigger.Id;
            UserPreference nodeToUpdate = TriggerParentNode.GetChildPreference(TRIGGER, key);
            if (nodeToUpdate != null) {
                UpdateTriggerNode(nodeToUpdate, trigger);
            } else {
                nodeToUpdate = CreateTriggerNode(trigger);
                if (nodeToUpdate != null) {
                    TriggerParentNode.AddChildPreference(nodeToUpdate);
                    notificationPreferences.UpdatePreference(RootNode);
                }
            }
            notificationPreferences.Save();
        }

        /// <summary>
        /// Other event argument types are ignored. A null IsNotificationEnabled becomes false
        /// through GetValueOrDefault, so it turns notifications off.
        /// </summary>
        private void UpdatePreferenceCache(object sender, EventArgs e) {
            if (e is EnableNotificationEventArgs) {
                EnableNotificationEventArgs enable = (EnableNotificationEventArgs)e;
                ChangeNotificationStatus(enable.IsNotificationEnabled.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Any exception thrown while building the node is traced as a warning and turned into
        /// null, so SaveTriggerNode skips adding it.
        /// </summary>
        private UserPreference CreateTriggerNode(NotificationTrigger trigger) {
            try {
                UserPreference trigpref = new UserPreference(TRIGGER, trigger.Id);
                AddTriggerProperties(trigpref, trigger);
                return trigpref;
            } catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, "Failed to create Trigger node: " + e);
                return null;
            }
        }

        /// <summary>
        /// All known keys are cleared and then written again from the trigger, so the node ends up
        /// holding exactly the current values. Failures are only traced.
        /// </summary>
        private void UpdateTriggerNode(UserPreference node, NotificationTrigger trigger) {
            try {

                RemoveAllTriggerProperties(node);
                AddTriggerProperties(node, trigger);
                notificationPreferences.UpdatePreference(RootNode);
               
            } catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, "Failed to update trigger node: " + e);
                return;
            }
        }

        /// <summary>
        /// A trigger is built only when the node's Id, categoryId, typeId and notifierId are all
        /// non-empty. Otherwise each of the four values is traced and null is returned. Name and
        /// TextFilter are copied as stored, and the flags and MinPriority are parsed from the
        /// strings written by AddTriggerProperties.
        /// </summary>
        private NotificationTrigger CreateTriggerFromPreference(UserPreference node) {
            NotificationTrigger trigger = null;
            if (node != null) {
                string triggerId = node.Id;
                string categoryId = node.Get(CATEGORY_ID);
                string typeId = node.Get(TYPE_ID);
                string notifierId = node.Get(NOTIFIER_ID);
                if (!string.IsNullOrEmpty(triggerId) &&
                    !string.IsNullOrEmpty(categoryId) &&
                    !string.IsNullOrEmpty(typeId) &&
                    !string.IsNullOrEmpty(notifierId)) {
                    trigger = new NotificationTrigger(triggerId, categoryId, typeId, notifierId);
                    trigger.Name = node.Get(NAME);
                    trigger.TextFilter = node.Get(TEXT_FILTER);

                    bool flag = true;
                    bool.TryParse(node.Get(ENABLED), out flag);
                    trigger.Enabled = flag;

                    flag = true;
                    bool.TryParse(node.Get(SHOW_INFO), out flag);
                    trigger.ShowInfo = flag;

                    flag = true;
                    bool.TryParse(node.Get(SHOW_WARNING), out flag);
                    trigger.ShowWarning = flag;

                    flag = true;
                    bool.TryParse(node.Get(SHOW_ERROR), out flag);
                    trigger.ShowError = flag;

                    int i = 2;
                    int.TryParse(node.Get(MIN_PRIORITY), out i);
                    trigger.MinPriority = i;
                } else {
                    RTCTrace.Msg(TraceLevel.Warning, "Failed to create Notification Trigger from Preference. One of the necessary attributes might be missing: ");
                    RTCTrace.Msg(TraceLevel.Warning, "TriggerId: " + triggerId);
                    RTCTrace.Msg(TraceLevel.Warning, "CategoryId: " + categoryId);
                    RTCTrace.Msg(TraceLevel.Warning, "TypeId: " + typeId);
                    RTCTrace.Msg(TraceLevel.Warning, "NotifierId: " + notifierId);
                }
            }
            return trigger;
        }

        /// <summary>
        /// Every value is stored as a string. A null TextFilter becomes empty, flags become "True"
        /// or "False", and MinPriority becomes its decimal text, so a MinPriority of 3 is stored as
        /// "3".
        /// </summary>
        private void AddTriggerProperties(UserPreference node, NotificationTrigger trigger) {
            if (node != null && trigger != null) {
                node.Put(NAME, trigger.Name);
                node.Put(CATEGORY_ID, trigger.CategoryId);
                node.Put(TYPE_ID, trigger.TypeId);
                node.Put(NOTIFIER_ID, trigger.NotifierId);
                node.Put(TEXT_FILTER, trigger.TextFilter ?? string.Empty);
                node.Put(ENABLED, Convert.ToString(trigger.Enabled));
                node.Put(SHOW_INFO, Convert.ToString(trigger.ShowInfo));
                node.Put(SHOW_WARNING, Convert.ToString(trigger.ShowWarning));
                node.Put(SHOW_ERROR, Convert.ToString(trigger.ShowError));
                node.Put(MIN_PRIORITY, Convert.ToString(trigger.MinPriority));
            }
        }

        /// <summary>
        /// This key list must match AddTriggerProperties; a key missing here would keep its stale
        /// value through an update.
        /// </summary>
        private void RemoveAllTriggerProperties(UserPreference node) {
            if (node != null) {
                node.Remove(NAME);
                node.Remove(CATEGORY_ID);
                node.Remove(TYPE_ID);
                node.Remove(NOTIFIER_ID);
                node.Remove(TEXT_FILTER);
                node.Remove(ENABLED);
                node.Remove(SHOW_INFO);
                node.Remove(SHOW_WARNING);
                node.Remove(SHOW_ERROR);
                node.Remove(MIN_PRIORITY);
            }
        }
        #endregion
    }
}
