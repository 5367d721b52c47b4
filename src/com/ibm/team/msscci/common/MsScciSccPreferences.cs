/*
 * Keeps the source-control integration's user settings (lock, unlock, deliver and keep-local
 * choices for checkout, checkin, undo checkout, remove and rename, plus pending-changes startup,
 * get overwrite, property fetching and the global trace level) in one named UserPreferences store,
 * mirrored in private fields. The constructor first makes sure every settings group exists in the
 * store. After that, each property getter reloads all fields from the store, and each setter
 * reloads, changes one field, writes every field back and raises PropertyChanged.
 * LoadSccPreferences and SaveSccPreferences do the reading and writing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// This class represents an instance of the <code>UserPreferences</code> for use 
    /// with the Ms Scci component.
    /// </summary>
    public class MsScciSccPreferences : INotifyPropertyChanged
    {
        /// <summary>
        /// Every method passes this name to UserPreferences, so all instances read and write the
        /// same store and see each other's saved changes on their next load.
        /// </summary>
        public static readonly string SCC_PREFERENCES_FILE_NAME = "msscci.prefs";

        // preference types
        public static readonly string PREFERENCE_TYPE_SCC = "msscci";
        /// <summary>
        /// Each PREFERENCE_TYPE_ value names a group in the store. Load and save only ever use
        /// element 0 of the array returned for a group.
        /// </summary>
        public static readonly string PREFERENCE_TYPE_CHECKOUT = "checkout";
        public static readonly string PREFERENCE_TYPE_CHECKIN = "checkin";
        public static readonly string PREFERENCE_TYPE_UNDOCHECKOUT = "undocheckout";
        public static readonly string PREFERENCE_TYPE_PENDING_CHANGES = "pending_changes";
        public static readonly string PREFERENCE_TYPE_GET = "get";
        public static readonly string PREFERENCE_TYPE_MISCELLANEOUS = "miscellaneous";
        public static readonly string PREFERENCE_TYPE_REMOVE = "remove";
        public static readonly string PREFERENCE_TYPE_RENAME = "rename";

        // Rename preference types
        public static readonly string PREFERENCE_RENAME_KEEPLOCALFILE = "rename_keeplocalfile";

        /// <summary>
        /// Each key has a DEFAULT_ partner that is used in three places: the field initializer, the
        /// group created when it is missing, and the fallback when loading finds no parseable
        /// value. Changing a default affects new or unparseable entries but not a value already
        /// saved.
        /// </summary>
        public static readonly bool DEFAULT_PREFERENCE_RENAME_KEEPLOCALFILE = true;

        public static readonly string PREFERENCE_RENAME_DELIVERFILES = "rename_deliverfiles";

        public static readonly bool DEFAULT_PREFERENCE_RENAME_DELIVERFILES = true;

        // Remove preference types
        public static readonly string PREFERENCE_REMOVE_KEEPLOCALFILE = "remove_keeplocalfile";

        public static readonly bool DEFAULT_PREFERENCE_REMOVE_KEEPLOCALFILE = true;

        public static readonly string PREFERENCE_REMOVE_DELIVERFILES = "remove_deliverfiles";

        public static readonly bool DEFAULT_PREFERENCE_REMOVE_DELIVERFILES = true;

        // checkout preference types
        public static readonly string PREFERENCE_CHECKOUT_LOCKFILE = "checkout_lockfile";

        public static readonly bool DEFAULT_PREFERENCE_CHECKOUT_LOCKFILE = false;

        // checkin preference types
        public static readonly string PREFERENCE_CHECKIN_DELIVERCHANGES = "checkin_deliverchanges";

        public static readonly bool DEFAULT_PREFERENCE_CHECKIN_DELIVERCHANGES = true;

        /// <summary>
        /// This key is also passed as a group type, so the work-item flag lives in its own group
        /// with the same name as its key, not in the checkin group.
        /// </summary>
        public static readonly string PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN = "associate_workitem_checkin";

        public static readonly bool DEFAULT_PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN = true;

        public static readonly string PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING = "checkin_unlockfileafterdelivering";

        public static readonly bool DEFAULT_PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING = false;

        // UndoCheckout preferences types

        public static readonly string PREFERENCE_UNDOCHECKOUT_UNLOCKFILE = "undocheckout_unlockfile";

        public static readonly bool DEFAULT_PREFERENCE_UNDOCHECKOUT_UNLOCKFILE = false;

        // Pending changes preferences types
        public static readonly string PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP = "pendingchanges_autoopen";

        public static readonly bool DEFAULT_PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP = true;

        // Get

        public static readonly string PREFERENCE_GET_OVERWRITELOCAL = "get_overwritelocals";

        public static readonly bool DEFAULT_PREFERENCE_GET_OVERWRITELOCAL = false;

        // Miscellaneous
        public static readonly string PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER = "misc_alwaysFetchPropertiesFromServer";

        public static readonly bool DEFAULT_PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER = false;

        /// <summary>
        /// Unlike the boolean settings, this one is stored as the integer value of the TraceLevel
        /// enum.
        /// </summary>
        public static readonly string PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL = "misc_globalTraceLevel";

        /// <summary>
        /// TraceLevel.Warning has the value 2, so a newly created miscellaneous group stores "2".
        /// </summary>
        public static readonly TraceLevel DEFAULT_PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL = TraceLevel.Warning;

        /// <summary>
        /// The fields hold the defaults until the first load. Every LoadSccPreferences call
        /// overwrites all of them, and every SaveSccPreferences call writes all of them back.
        /// </summary>
        private bool m_lockFileOnCheckout = DEFAULT_PREFERENCE_CHECKOUT_LOCKFILE;
        private bool m_unlockFileOnUndoCheckout = DEFAULT_PREFERENCE_UNDOCHECKOUT_UNLOCKFILE;
        private bool m_deliverChangesOnCheckin = DEFAULT_PREFERENCE_CHECKIN_DELIVERCHANGES;
        private bool m_unlockFileOnDeliver = DEFAULT_PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING;
        private bool m_autoOpenPendingChangesOnStartup = DEFAULT_PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP;
        private bool m_associateWorkItemOnCheckin = DEFAULT_PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN;
        private bool m_getOverwriteLocals = DEFAULT_PREFERENCE_GET_OVERWRITELOCAL;
        private bool m_alwaysFetchPropertiesFromServer = DEFAULT_PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER;
        private TraceLevel m_globalTraceLevel = DEFAULT_PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL;
        private bool m_keepLocalAfterRemove = DEFAULT_PREFERENCE_REMOVE_KEEPLOCALFILE;
        private bool m_deliverFilesAfterRemove = DEFAULT_PREFERENCE_REMOVE_DELIVERFILES;
        private bool m_keepLocalAfterRename = DEFAULT_PREFERENCE_RENAME_KEEPLOCALFILE;
        private bool m_deliverFilesAfterRename = DEFAULT_PREFERENCE_RENAME_DELIVERFILES;

        /// <summary>
        /// Running the group creation before any property is used matters because
        /// SaveSccPreferences indexes element 0 of each group without checking whether the group
        /// exists.
        /// </summary>
        public MsScciSccPreferences()
        {
            CreateSccPreferenceFileIfNecessary();
        }

        #region Notification logic

        /// <summary>
        /// Listeners receive the preference key constant as the property name (for example
        /// "rename_keeplocalfile"), not the C# property name, so they must compare against those
        /// constants.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The argument is always one of the PREFERENCE_ key constants.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Every property follows one pattern. The getter reloads the whole file before returning,
        /// so changes written by another instance show up on the next read. The setter reloads,
        /// stores the field, saves, then notifies, so a handler that reads the property back gets
        /// the saved value.
        /// </summary>
        public bool KeepLocalFileAfterRename
		{
			get
			{
				LoadPreferences();
				return m_keepLocalAfterRename;
			}
			set
			{
				// The reload comes before the assignment because SavePreferences writes all
				// fields. Without it, other fields still holding older values would overwrite
				// newer values saved by another instance.
				LoadPreferences();
				m_keepLocalAfterRename = value;
				SavePreferences();
				NotifyPropertyChanged(PREFERENCE_RENAME_KEEPLOCALFILE);
			}
		}

		/// <summary>
		/// Stored in the rename group under PREFERENCE_RENAME_DELIVERFILES. It reads as true when
		/// the group or value is absent or unparseable.
		/// </summary>
		public bool DeliverFilesAfterRename
		{
			get
			{
				LoadPreferences();
				return m_deliverFilesAfterRename;
			}
			set
			{
				LoadPreferences();
				m_deliverFilesAfterRename = value;
				SavePreferences();
				NotifyPropertyChanged(PREFERENCE_RENAME_DELIVERFILES);
			}
		}

		/// <summary>
		/// Stored in the remove group. A missing or unparseable value reads as
		/// DEFAULT_PREFERENCE_REMOVE_KEEPLOCALFILE (true).
		/// </summary>
		public bool KeepLocalFileAfterRemove
		{
			get
			{
				LoadPreferences();
				return m_keepLocalAfterRemove;
			}
			set
			{
				LoadPreferences();
				m_keepLocalAfterRemove = value;
				SavePreferences();
				NotifyPropertyChanged(PREFERENCE_REMOVE_KEEPLOCALFILE);
			}
		}

		/// <summary>
		/// Stored in the remove group next to KeepLocalFileAfterRemove. Both are written together
		/// on every save.
		/// </summary>
		public bool DeliverFilesAfterRemove
		{
			get
			{
				LoadPreferences();
				return m_deliverFilesAfterRemove;
			}
			set
			{
				LoadPreferences();
				m_deliverFilesAfterRemove = value;
				SavePreferences();
				NotifyPropertyChanged(PREFERENCE_REMOVE_DELIVERFILES);
			}
		}

        /// <summary>
        /// Read back from its integer form by LoadSccPreferences. A stored "3", for example, gives
        /// TraceLevel.Info.
        /// </summary>
        public TraceLevel GlobalTraceLevel
        {
            get
            {
                LoadPreferences();
                return m_globalTraceLevel;
            }
			set
			{
				LoadPreferences();
				m_globalTraceLevel = value;
				SavePreferences();
				// The logger's switch is updated only here. A level that another instance saves
				// and this one loads changes m_globalTraceLevel but not the switch. This step runs
				// after the save and before listeners are notified.
				com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level = m_globalTraceLevel;
				NotifyPropertyChanged(PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL);
			}
        }

        /// <summary>
        /// Stored in the miscellaneous group next to the trace level. The default is false.
        /// </summary>
        public bool MiscAlwaysFetchPropertiesFromServer
        {
            get
            {
                LoadPreferences();
                return m_alwaysFetchPropertiesFromServer;
            }
            set
            {
                LoadPreferences();
                m_alwaysFetchPropertiesFromServer = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER);
            }
        }

        /// <summary>
        /// Stored in the get group. The default is false.
        /// </summary>
        public bool GetOverwriteLocal
        {
            get
            {
                LoadPreferences();
                return m_getOverwriteLocals;
            }
            set
            {
                LoadPreferences();
                m_getOverwriteLocals = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_GET_OVERWRITELOCAL);
            }
        }

        /// <summary>
        /// Stored in the checkout group. The default is false.
        /// </summary>
        public bool LockFileOnCheckout
        {
            get
            {
                LoadPreferences();
                return m_lockFileOnCheckout;
            }
            set
            {
                LoadPreferences();
                m_lockFileOnCheckout = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_CHECKOUT_LOCKFILE);
            }
        }

        /// <summary>
        /// Stored in the undo-checkout group. The default is false.
        /// </summary>
        public bool UnlockFileOnUndoCheckout
        {
            get
            {
                LoadPreferences();
                return m_unlockFileOnUndoCheckout;
            }
            set
            {
                LoadPreferences();
                m_unlockFileOnUndoCheckout = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_UNDOCHECKOUT_UNLOCKFILE);
            }
        }

        /// <summary>
        /// Stored in the checkin group together with UnlockFileOnDeliver. The default is true.
        /// </summary>
        public bool DeliverChangesOnCheckIn
        {
            get
            {
                LoadPreferences();
                return m_deliverChangesOnCheckin;
            }
            set
            {
                LoadPreferences();
                m_deliverChangesOnCheckin = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_CHECKIN_DELIVERCHANGES);
            }
        }

        /// <summary>
        /// Shares the checkin group with DeliverChangesOnCheckIn. The default is false.
        /// </summary>
        public bool UnlockFileOnDeliver
        {
            get
            {
                LoadPreferences();
                return m_unlockFileOnDeliver;
            }
            set
            {
                LoadPreferences();
                m_unlockFileOnDeliver = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING);
            }
        }

        /// <summary>
        /// Stored in the pending-changes group. The default is true.
        /// </summary>
        public bool AutoOpenPendingChanges
        {
            get
            {
                LoadPreferences();
                return m_autoOpenPendingChangesOnStartup;
            }
            set
            {
                LoadPreferences();
                m_autoOpenPendingChangesOnStartup = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP);
            }
        }

        /// <summary>
        /// Stored in its own group whose type equals its key. The default is true.
        /// </summary>
        public bool AssociateWorkitemOnCheckIn
        {
            get
            {
                LoadPreferences();
                return m_associateWorkItemOnCheckin;
            }
            set
            {
                LoadPreferences();
                m_associateWorkItemOnCheckin = value;
                SavePreferences();
                NotifyPropertyChanged(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN);
            }
        }

        /// <summary>
        /// Every getter and setter goes through this wrapper, so every property access reloads all
        /// thirteen fields.
        /// </summary>
        private void LoadPreferences()
        {
            LoadSccPreferences();
        }

        /// <summary>
        /// Only setters call this, and always after LoadPreferences, so the fields match the store
        /// before it is written.
        /// </summary>
        private void SavePreferences()
        {
            SaveSccPreferences();
        }

        /// <summary>
        /// Static because it works only on the shared store and touches no instance fields.
        /// </summary>
        private static void CreateSccPreferenceFileIfNecessary()
        {
            UserPreferences prefs = UserPreferences.GetCurrentPreferences(SCC_PREFERENCES_FILE_NAME);

            UserPreference[] checkout = prefs.GetPreferences(PREFERENCE_TYPE_CHECKOUT);
            UserPreference[] checkin = prefs.GetPreferences(PREFERENCE_TYPE_CHECKIN);
            UserPreference[] undocheckout = prefs.GetPreferences(PREFERENCE_TYPE_UNDOCHECKOUT);
            UserPreference[] pendingchanges = prefs.GetPreferences(PREFERENCE_TYPE_PENDING_CHANGES);
            // The work-item group is looked up by its key, matching how it is created below.
            UserPreference[] associateWorkItem = prefs.GetPreferences(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN);
            UserPreference[] get = prefs.GetPreferences(PREFERENCE_TYPE_GET);
            UserPreference[] miscellaneous = prefs.GetPreferences(PREFERENCE_TYPE_MISCELLANEOUS);
            UserPreference[] remove = prefs.GetPreferences(PREFERENCE_TYPE_REMOVE);
            UserPreference[] rename = prefs.GetPreferences(PREFERENCE_TYPE_RENAME);

            // Only a group that is null or empty gets filled in. An existing group that lacks a
            // key is left as it is. Loading then uses the default for that key, and the next save
            // adds it.
            if (remove == null || remove.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_REMOVE, PREFERENCE_TYPE_REMOVE);
                pref.Put(PREFERENCE_REMOVE_KEEPLOCALFILE, DEFAULT_PREFERENCE_REMOVE_KEEPLOCALFILE.ToString());
                pref.Put(PREFERENCE_REMOVE_DELIVERFILES, DEFAULT_PREFERENCE_REMOVE_DELIVERFILES.ToString());
                prefs.AddPreference(pref);
            }
            if (rename == null || rename.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_RENAME, PREFERENCE_TYPE_RENAME);
                pref.Put(PREFERENCE_RENAME_KEEPLOCALFILE, DEFAULT_PREFERENCE_RENAME_KEEPLOCALFILE.ToString());
                pref.Put(PREFERENCE_RENAME_DELIVERFILES, DEFAULT_PREFERENCE_RENAME_DELIVERFILES.ToString());
                prefs.AddPreference(pref);
            }
            if (checkout == null || checkout.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_CHECKOUT, PREFERENCE_TYPE_CHECKOUT);
                pref.Put(PREFERENCE_CHECKOUT_LOCKFILE, DEFAULT_PREFERENCE_CHECKOUT_LOCKFILE.ToString());
                prefs.AddPreference(pref);
            }
            if (checkin == null || checkin.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_CHECKIN, PREFERENCE_TYPE_CHECKIN);
                pref.Put(PREFERENCE_CHECKIN_DELIVERCHANGES, DEFAULT_PREFERENCE_CHECKIN_DELIVERCHANGES.ToString());
                pref.Put(PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING, DEFAULT_PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING.ToString());
                prefs.AddPreference(pref);
            }
            // This group is created with its key as both the type and the single entry, like the
            // other groups are with their PREFERENCE_TYPE_ constants.
            if(associateWorkItem == null || associateWorkItem.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN, PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN);
                pref.Put(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN, DEFAULT_PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN.ToString());
                prefs.AddPreference(pref);
            }
            if (undocheckout == null || undocheckout.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_UNDOCHECKOUT, PREFERENCE_TYPE_UNDOCHECKOUT);
                pref.Put(PREFERENCE_UNDOCHECKOUT_UNLOCKFILE, DEFAULT_PREFERENCE_UNDOCHECKOUT_UNLOCKFILE.ToString());
                prefs.AddPreference(pref);
            }

            if (pendingchanges == null || pendingchanges.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_PENDING_CHANGES, PREFERENCE_TYPE_PENDING_CHANGES);
                pref.Put(PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP, DEFAULT_PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP.ToString());
                prefs.AddPreference(pref);
            }

            if (get == null || get.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_GET, PREFERENCE_TYPE_GET);
                pref.Put(PREFERENCE_GET_OVERWRITELOCAL, DEFAULT_PREFERENCE_GET_OVERWRITELOCAL.ToString());
                prefs.AddPreference(pref);
            }

            if (miscellaneous == null || miscellaneous.Length <= 0)
            {
                UserPreference pref = new UserPreference(PREFERENCE_TYPE_MISCELLANEOUS, PREFERENCE_TYPE_MISCELLANEOUS);
                pref.Put(PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER, DEFAULT_PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER.ToString());
                // Written as the integer text "2" for Warning, the form that LoadSccPreferences
                // parses with int.TryParse.
                pref.Put(PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL, ((int)DEFAULT_PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL).ToString());
                prefs.AddPreference(pref);
            }

            // Runs even when no group was added, so each construction ends with a save.
            prefs.Save();
        }

        /// <summary>
        /// Public, so callers can refresh the fields directly. Every field is assigned on every
        /// path, either from the store or from its default, so nothing from an earlier load or set
        /// survives.
        /// </summary>
        public void LoadSccPreferences()
        {
            // Asks for a fresh read of the store. If that returns null, it falls back to
            // GetCurrentPreferences.
            UserPreferences prefs = UserPreferences.ReloadCurrentPreferences(SCC_PREFERENCES_FILE_NAME);
            if (prefs == null)
            {
                // no file loaded yet, load file now
                prefs = UserPreferences.GetCurrentPreferences(SCC_PREFERENCES_FILE_NAME);
            }
            UserPreference[] checkout = prefs.GetPreferences(PREFERENCE_TYPE_CHECKOUT);
            UserPreference[] checkin = prefs.GetPreferences(PREFERENCE_TYPE_CHECKIN);
            UserPreference[] undocheckout = prefs.GetPreferences(PREFERENCE_TYPE_UNDOCHECKOUT);
            UserPreference[] pendingchanges = prefs.GetPreferences(PREFERENCE_TYPE_PENDING_CHANGES);
            UserPreference[] associateWorkItem = prefs.GetPreferences(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN);
            UserPreference[] get = prefs.GetPreferences(PREFERENCE_TYPE_GET);
            UserPreference[] miscellaneous = prefs.GetPreferences(PREFERENCE_TYPE_MISCELLANEOUS);
            UserPreference[] remove = prefs.GetPreferences(PREFERENCE_TYPE_REMOVE);
            UserPreference[] rename = prefs.GetPreferences(PREFERENCE_TYPE_RENAME);

            {
                // keepLocalFile is reused as the out target for every boolean setting, not only
                // the keep-local ones. val starts at -1 but TryParse always overwrites it.
                bool keepLocalFile = false;
                int val = -1;

                // A value is taken only when the group is non-empty and Boolean.TryParse succeeds.
                // It accepts "True" or "false" in any case, and rejects null, so a saved "False"
                // gives false and a missing key gives the default.
                if (remove != null && remove.Length > 0 && (Boolean.TryParse(remove[0].Get(PREFERENCE_REMOVE_KEEPLOCALFILE), out keepLocalFile)))
                {
                    m_keepLocalAfterRemove = keepLocalFile;
                }
                else
                {
                    m_keepLocalAfterRemove = DEFAULT_PREFERENCE_REMOVE_KEEPLOCALFILE;
                }
                // The reused variable here holds the deliver flag. The same test-then-default
                // shape repeats for each boolean key below.
                if (remove != null && remove.Length > 0 && (Boolean.TryParse(remove[0].Get(PREFERENCE_REMOVE_DELIVERFILES), out keepLocalFile)))
                {
                    m_deliverFilesAfterRemove = keepLocalFile;
                }
                else
                {
                    m_deliverFilesAfterRemove = DEFAULT_PREFERENCE_REMOVE_DELIVERFILES;
                }
                if (rename != null && rename.Length > 0 && (Boolean.TryParse(rename[0].Get(PREFERENCE_RENAME_KEEPLOCALFILE), out keepLocalFile)))
                {
                    m_keepLocalAfterRename = keepLocalFile;
                }
                else
                {
                    m_keepLocalAfterRename = DEFAULT_PREFERENCE_RENAME_KEEPLOCALFILE;
                }
                if (rename != null && rename.Length > 0 && (Boolean.TryParse(rename[0].Get(PREFERENCE_RENAME_DELIVERFILES), out keepLocalFile)))
                {
                    m_deliverFilesAfterRename = keepLocalFile;
                }
                else
                {
                    m_deliverFilesAfterRename = DEFAULT_PREFERENCE_RENAME_DELIVERFILES;
                }
                if (checkout != null && checkout.Length > 0 && (Boolean.TryParse(checkout[0].Get(PREFERENCE_CHECKOUT_LOCKFILE), out keepLocalFile)))
                {
                    m_lockFileOnCheckout = keepLocalFile;
                }
                else
                {
                    m_lockFileOnCheckout = DEFAULT_PREFERENCE_CHECKOUT_LOCKFILE;
                }
		        // Both checkin flags come from element 0 of the same checkin group. Each one falls
		        // back to its own default independently.
		        if (checkin != null && checkin.Length > 0 && (Boolean.TryParse(checkin[0].Get(PREFERENCE_CHECKIN_DELIVERCHANGES), out keepLocalFile)))
                {
                    m_deliverChangesOnCheckin = keepLocalFile;
                }
                else
                {
                    m_deliverChangesOnCheckin = DEFAULT_PREFERENCE_CHECKIN_DELIVERCHANGES;
                }
                if (checkin != null && checkin.Length > 0 && (Boolean.TryParse(checkin[0].Get(PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING), out keepLocalFile)))
                {
                    m_unlockFileOnDeliver = keepLocalFile;
                }
                else
                {
                    m_unlockFileOnDeliver = DEFAULT_PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING;
                }
                // Read from the work-item group fetched by its key, which is separate from the
                // checkin group.
                if (associateWorkItem != null && associateWorkItem.Length > 0 && (Boolean.TryParse(associateWorkItem[0].Get(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN), out keepLocalFile)))
                {
                    m_associateWorkItemOnCheckin = keepLocalFile;
                }
                else
                {
                    m_associateWorkItemOnCheckin = DEFAULT_PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN;
                }
                if (undocheckout != null && undocheckout.Length > 0 && (Boolean.TryParse(undocheckout[0].Get(PREFERENCE_UNDOCHECKOUT_UNLOCKFILE), out keepLocalFile)))
                {
                    m_unlockFileOnUndoCheckout = keepLocalFile;
                }
                else
                {
                    m_unlockFileOnUndoCheckout = DEFAULT_PREFERENCE_UNDOCHECKOUT_UNLOCKFILE;
                }
                if (pendingchanges != null && pendingchanges.Length > 0 && (Boolean.TryParse(pendingchanges[0].Get(PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP), out keepLocalFile)))
                {
                    m_autoOpenPendingChangesOnStartup = keepLocalFile;
                }
                else
                {
                    m_autoOpenPendingChangesOnStartup = DEFAULT_PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP;
                }
                if (get != null && get.Length > 0 && (Boolean.TryParse(get[0].Get(PREFERENCE_GET_OVERWRITELOCAL), out keepLocalFile)))
                {
                    m_getOverwriteLocals = keepLocalFile;
                }
                else
                {
                    m_getOverwriteLocals = DEFAULT_PREFERENCE_GET_OVERWRITELOCAL;
                }
                if (miscellaneous != null && miscellaneous.Length > 0 && (Boolean.TryParse(miscellaneous[0].Get(PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER), out keepLocalFile)))
                {
                    m_alwaysFetchPropertiesFromServer = keepLocalFile;
                }
                else
                {
                    m_alwaysFetchPropertiesFromServer = DEFAULT_PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER;
                }
                // The integer is cast straight to TraceLevel. For example, "4" gives Verbose,
                // while non-numeric text such as "Warning" fails int.TryParse and gives the
                // default, Warning.
                if (miscellaneous != null && miscellaneous.Length > 0 && (int.TryParse(miscellaneous[0].Get(PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL), out val)))
                {
                    m_globalTraceLevel = (TraceLevel)val;
                }
                else
                {
                    m_globalTraceLevel = DEFAULT_PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL;
                }
            }
        }

		/// <summary>
		/// Writes the current field values over every key without reading the store first. Calling
		/// it on a fresh instance before any load therefore writes the defaults. It needs every
		/// group to exist, because element 0 of each is indexed directly and a missing group would
		/// throw.
		/// </summary>
		public void SaveSccPreferences()
		{
			// Uses GetCurrentPreferences rather than a reload, so it updates the preferences
			// object that the preceding LoadSccPreferences worked from.
			UserPreferences prefs = UserPreferences.GetCurrentPreferences(SCC_PREFERENCES_FILE_NAME);
			UserPreference[] checkout = prefs.GetPreferences(PREFERENCE_TYPE_CHECKOUT);
			UserPreference[] checkin = prefs.GetPreferences(PREFERENCE_TYPE_CHECKIN);
			UserPreference[] undocheckout = prefs.GetPreferences(PREFERENCE_TYPE_UNDOCHECKOUT);
			UserPreference[] pendingchanges = prefs.GetPreferences(PREFERENCE_TYPE_PENDING_CHANGES);
			UserPreference[] associateWorkItem = prefs.GetPreferences(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN);
			UserPreference[] get = prefs.GetPreferences(PREFERENCE_TYPE_GET);
			UserPreference[] miscellaneous = prefs.GetPreferences(PREFERENCE_TYPE_MISCELLANEOUS);
			UserPreference[] remove = prefs.GetPreferences(PREFERENCE_TYPE_REMOVE);
			UserPreference[] rename = prefs.GetPreferences(PREFERENCE_TYPE_RENAME);
            // remove
			remove[0].Put(PREFERENCE_REMOVE_KEEPLOCALFILE, m_keepLocalAfterRemove.ToString());
			remove[0].Put(PREFERENCE_REMOVE_DELIVERFILES, m_deliverFilesAfterRemove.ToString());
			// Each group is written with Put and then handed to UpdatePreference. Only after every
			// group is updated does the single Save below persist them.
			prefs.UpdatePreference(remove[0]);
            // rename
			rename[0].Put(PREFERENCE_RENAME_KEEPLOCALFILE, m_keepLocalAfterRename.ToString());
			rename[0].Put(PREFERENCE_RENAME_DELIVERFILES, m_deliverFilesAfterRename.ToString());
			prefs.UpdatePreference(rename[0]);
			// checkout
			checkout[0].Put(PREFERENCE_CHECKOUT_LOCKFILE, m_lockFileOnCheckout.ToString());
			// Boolean settings are written with bool.ToString, giving "True" or "False", which
			// Boolean.TryParse reads back.
			prefs.UpdatePreference(checkout[0]);
			// checkin
			checkin[0].Put(PREFERENCE_CHECKIN_DELIVERCHANGES, m_deliverChangesOnCheckin.ToString());
			checkin[0].Put(PREFERENCE_CHECKIN_UNLOCKFILEAFTERDELIVERING, m_unlockFileOnDeliver.ToString());
			prefs.UpdatePreference(checkin[0]);
			// undo checkout
			undocheckout[0].Put(PREFERENCE_UNDOCHECKOUT_UNLOCKFILE, m_unlockFileOnUndoCheckout.ToString());
			prefs.UpdatePreference(undocheckout[0]);
			// pending changes
			pendingchanges[0].Put(PREFERENCE_PENDINGCHANGES_AUTOOPENATSTARTUP, m_autoOpenPendingChangesOnStartup.ToString());
			prefs.UpdatePreference(pendingchanges[0]);
            // associate work items
            associateWorkItem[0].Put(PREFERENCE_ASSOCIATE_WORKITEM_CHECKIN, m_associateWorkItemOnCheckin.ToString());
            // Written into the work-item group fetched by its key, mirroring how it is loaded.
            prefs.UpdatePreference(associateWorkItem[0]);
			// get
			get[0].Put(PREFERENCE_GET_OVERWRITELOCAL, m_getOverwriteLocals.ToString());
			prefs.UpdatePreference(get[0]);
			// misc
			miscellaneous[0].Put(PREFERENCE_MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER, m_alwaysFetchPropertiesFromServer.ToString());
			// Written as an integer, so Verbose is stored as "4", matching the int.TryParse in
			// LoadSccPreferences.
			miscellaneous[0].Put(PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL, ((int)m_globalTraceLevel).ToString());
			// Every group is updated before the save that follows, so one save covers all thirteen
			// settings.
			prefs.UpdatePreference(miscellaneous[0]);
			// save all preference updates
			prefs.Save();
		}
    }
}
