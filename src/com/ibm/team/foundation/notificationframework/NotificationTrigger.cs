/*
 * Describes one notification rule: which event category, and optionally which event type, it
 * covers, which notifier presents it, and its filters on text, minimum priority and severity.
 * shouldHandle applies those filters to an incoming NotificationInfo and then matches category and
 * type. belongsTo answers the same scope question for an EventType or an EventCategory. Merge,
 * duplicate and isIdenticalTo copy or compare settings between instances, while Equals and
 * GetHashCode use only the identity and naming fields. ToLabel builds the display text from Name,
 * or, when Name is null, from the severity, filter, priority and notifier settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.ibm.team.foundation.notificationframework.resources;
using com.ibm.team.foundation.notificationframework.internalimpl;

namespace com.ibm.team.foundation.notificationframework
{
    public class NotificationTrigger : Object, ICloneable
    {
        /// <summary>
        /// Identifier that Merge checks before copying another trigger's settings in; only the
        /// constructor sets it.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Category the trigger covers; shouldHandle and belongsTo call Equals on it directly, so
        /// it must be non-null for those calls.
        /// </summary>
        public string CategoryId  {get; private set;}
        
        /// <summary>
        /// Either a specific event type id or ALL_TYPES_MARKER, which makes the trigger cover every
        /// type in its category.
        /// </summary>
        public string TypeId { get; private set; }
    
        /// <summary>
        /// When non-null, ToLabel returns it unchanged instead of a generated description.
        /// </summary>
        public string Name { get; set; }

        public string NotifierId { get; set; }

        /// <summary>
        /// shouldHandle does not read this flag; isIdenticalTo compares it, and Merge and duplicate
        /// copy it.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Makes ToLabel append a default marker; duplicate copies it but Merge does not, and
        /// neither isIdenticalTo nor Equals compares it.
        /// </summary>
        public bool Contributed { get; set; }

        /// <summary>
        /// Wildcard pattern matched against the notification's title and message joined together;
        /// null or empty turns text filtering off.
        /// </summary>
        public string TextFilter { get; set; }

        /// <summary>
        /// Defaults to 1, the lowest level ToLabel names, so a new trigger passes any notification
        /// with priority 1 or higher; the setter stores any int without a range check.
        /// </summary>
        private int fMinPriority = 1;
        public int MinPriority 
        {
            get
            {
                return fMinPriority;
            }
            set
            {
                fMinPriority = value;
            }
        }

        /// <summary>
        /// Recomputed by ToLabel on every read, so it always reflects the current settings.
        /// </summary>
        public string Label
        {
            get
            {
                return ToLabel();
            }
        }

        /// <summary>
        /// Each severity flag lets shouldHandle pass notifications of that severity; all three
        /// start false, so a new trigger rejects INFO, WARNING and ERROR notifications until they
        /// are set.
        /// </summary>
        public bool ShowInfo { get; set; }

        public bool ShowWarning { get; set; }

        public bool ShowError { get; set; }

        private const string PREF_ENABLED = "enabled";
        
        private const string PREF_SHOW_ERROR = "showError";
        
        private const string PREF_SHOW_WARNING = "showWarning";
        
        private const string PREF_SHOW_INFO = "showInfo";
        
        private const string PREF_TEXT_FILTER = "textFilter";
        
        private const string PREF_MIN_PRIORITY = "minPriority";
        
        private const string PREF_NOTIFIER_ID = "notifierId";
        
        private const string PREF_NAME = "name";
        
        private const string PREF_TYPEID = "typeId";
        
        private const string PREF_CATEGORYID = "categoryId";
        
        private const string PREF_ID = "id";

        /// <summary>
        /// Sentinel TypeId meaning all event types of the category; with it, shouldHandle skips the
        /// event id comparison.
        /// </summary>
        private const string ALL_TYPES_MARKER = "com.ibm.team.foundation.rcp.core.events.AllTypes";

        /// <summary>
        /// Creates a category-wide trigger by passing ALL_TYPES_MARKER as the type id.
        /// </summary>
        public NotificationTrigger(string id, string categoryId, string notifierId) :
            this(id, categoryId, ALL_TYPES_MARKER, notifierId){}

        /// <summary>
        /// Sets only the four identity fields: Name and TextFilter stay null, Enabled, Contributed
        /// and the severity flags stay false, and MinPriority stays 1.
        /// </summary>
        public NotificationTrigger(String id, String categoryId, String typeId, String notifierId)
        {
            Id = id;
            CategoryId = categoryId;
            TypeId = typeId;
            NotifierId = notifierId;
        }

        /// <summary>
        /// Filters run in the order text, priority, severity, and the first one that fails returns
        /// false before the scope is checked. Example: with MinPriority 3, a notification of
        /// priority 2 returns false at the priority check even when its category matches.
        /// notificationInfo is dereferenced without a null check.
        /// </summary>
        public bool shouldHandle(String categoryId, String eventId, NotificationInfo notificationInfo)
        {
            // handle TextFilter
            if (!string.IsNullOrEmpty(TextFilter))
            {
                // Title and message are appended with no separator, so a pattern can match text
                // that spans the end of the title and the start of the message; a null part is
                // left out.
                var buf = new StringBuilder();
                if (notificationInfo.Title != null)
                {
                    buf.Append(notificationInfo.Title);
                }
                if (notificationInfo.Message != null)
                {
                    buf.Append(notificationInfo.Message);
                }
                if(!core.utils.WildcardSearchUtil.IsMatch(buf.ToString(), TextFilter))
                {
                    return false;
                }
            }
            // handle Priority
            if (notificationInfo.Priority < fMinPriority)
            {
                return false;
            }
            // handle Severity
            if (!ShowInfo && ( notificationInfo.Severity == NotificationInfo.INFO ))
            {
                return false;
            }
            // Each flag blocks only its own severity, so a notification whose Severity equals none
            // of the three constants passes all three checks.
            if (!ShowWarning && ( notificationInfo.Severity == NotificationInfo.WARNING ))
            {
                return false;
            }
            if (!ShowError && ( notificationInfo.Severity == NotificationInfo.ERROR ))
            {
                return false;
            }
            // belongsTo
            if (TypeId.Equals(ALL_TYPES_MARKER))
            {
                // Category-wide trigger: eventId is ignored, so any event in the matching category
                // passes.
                return CategoryId.Equals(categoryId);
            }
            // Specific-type trigger: both the category and the event id must match exactly, using
            // ordinal string Equals.
            return CategoryId.Equals(categoryId) && TypeId.Equals(eventId);
        }

        /// <summary>
        /// True only for a trigger bound to exactly this type; a category-wide trigger returns
        /// false here unless type.Id itself equals ALL_TYPES_MARKER.
        /// </summary>
        public bool belongsTo(EventType type)
        {
            return CategoryId.Equals(type.Category.Id) && TypeId.Equals(type.Id);
        }

        /// <summary>
        /// True only for a category-wide trigger of this category; a trigger bound to a specific
        /// type in the category returns false.
        /// </summary>
        public bool belongsTo(EventCategory category)
        {
            return CategoryId.Equals(category.Id) && TypeId.Equals(ALL_TYPES_MARKER);
        }

        /// <summary>
        /// Copies every editable setting, plus CategoryId and TypeId, from trigger, but only when
        /// the Ids match; otherwise it does nothing. Contributed keeps this instance's value. Both
        /// trigger and this Id must be non-null.
        /// </summary>
        public void Merge(NotificationTrigger trigger){
            if (Id.Equals(trigger.Id))
            {
                Name = trigger.Name;
                NotifierId = trigger.NotifierId;
                CategoryId = trigger.CategoryId;
                TypeId = trigger.TypeId;
                TextFilter = trigger.TextFilter;
                Enabled = trigger.Enabled;
                ShowInfo = trigger.ShowInfo;
                ShowWarning = trigger.ShowWarning;
                ShowError = trigger.ShowError;
                MinPriority = trigger.MinPriority;
            }
        }

        /// <summary>
        /// Compares every setting except Contributed, whereas Equals looks at only five fields.
        /// This instance's Id, CategoryId, TypeId and NotifierId must be non-null because Equals is
        /// called on them directly; Name and TextFilter are compared null-safely.
        /// </summary>
        public bool isIdenticalTo(NotificationTrigger trigger){
            if (!Id.Equals(trigger.Id))
            {
                return false;
            }
            if (!CategoryId.Equals(trigger.CategoryId))
            {
                return false;
            }
            if (!TypeId.Equals(trigger.TypeId))
            {
                return false;
            }
            if (Name == null)
            {
                if (trigger.Name != null)
                {
                    return false;
                }
            }
            else if (!Name.Equals(trigger.Name))
            {
                return false;
            }
            if (!NotifierId.Equals(trigger.NotifierId))
            {
                return false;
            }
            if (TextFilter == null)
            {
                if (trigger.TextFilter != null)
                {
                    return false;
                }
            }
            else if (!TextFilter.Equals(trigger.TextFilter))
            {
                return false;
            }
            if (MinPriority != trigger.MinPriority)
            {
                return false;
            }
            if (ShowInfo != trigger.ShowInfo)
            {
                return false;
            }
            if (ShowWarning != trigger.ShowWarning)
            {
                return false;
            }
            if (ShowError != trigger.ShowError)
            {
                return false;
            }
            if (Enabled != trigger.Enabled)
            {
                return false;
            }
            return true;
        }
    
        /// <summary>
        /// Builds a new instance field by field through the four-argument constructor, Contributed
        /// included, so the copy can be edited without changing this one.
        /// </summary>
        public NotificationTrigger duplicate()
        {
            var trigger = new NotificationTrigger(Id, CategoryId, TypeId, NotifierId);
            trigger.Name = Name;
            trigger.TextFilter = TextFilter;
            trigger.Enabled = Enabled;
            trigger.Contributed = Contributed;
            trigger.ShowInfo = ShowInfo;
            trigger.ShowWarning = ShowWarning;
            trigger.ShowError = ShowError;
            trigger.MinPriority = MinPriority;
            return trigger;
        }

        /// <summary>
        /// Combines the same five fields that Equals compares, so equal triggers get equal hashes;
        /// a null field contributes 0. Example: with all five null the result is 31^5 = 28629151.
        /// Name and NotifierId have public setters, so changing them changes the hash of a trigger
        /// already stored in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            const int prime = 31;
            int result = 1;
            result = prime * result + ((CategoryId == null) ? 0 : CategoryId.GetHashCode());
            result = prime * result + ((Id == null) ? 0 : Id.GetHashCode());
            result = prime * result + ((Name == null) ? 0 : Name.GetHashCode());
            result = prime * result + ((NotifierId == null) ? 0 : NotifierId.GetHashCode());
            result = prime * result + ((TypeId == null) ? 0 : TypeId.GetHashCode());
            return result;
        }

        /// <summary>
        /// The runtime types must match exactly, so a subclass instance never equals a base
        /// instance. Only CategoryId, Id, Name, NotifierId and TypeId are compared, each
        /// null-safely; the filters, flags and priority are ignored.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            var other = (NotificationTrigger)obj;
            if (CategoryId == null)
            {
                if (other.CategoryId != null)
                {
                    return false;
                }
            }
            else if (!CategoryId.Equals(other.CategoryId))
            {
                return false;
            }
            if (Id == null)
            {
                if (other.Id != null)
                {
                    return false;
                }
            }
            else if (!Id.Equals(other.Id))
            {
                return false;
            }
            if (Name == null)
            {
                if (other.Name != null)
                {
                    return false;
                }
            }
            else if (!Name.Equals(other.Name))
            {
                return false;
            }
            if (NotifierId == null)
            {
                if (other.NotifierId != null)
                {
                    return false;
                }
            }
            else if (!NotifierId.Equals(other.NotifierId))
            {
                return false;
            }
            if (TypeId == null)
            {
                if (other.TypeId != null)
                {
                    return false;
                }
            }
            else if (!TypeId.Equals(other.TypeId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A non-null Name is returned at once. Otherwise the severity text is built first, and if
        /// no severity is shown the disabled text is returned without the notifier name. A
        /// priority-specific resource is then chosen for MinPriority 1 to 5; for any other value
        /// nothing is added before the notifier name.
        /// </summary>
        public string ToLabel()
        {
            if (Name != null)
            {
                return Name;
            }
            var buf = new StringBuilder();
            var sev = new StringBuilder();
            if (ShowInfo && ShowWarning && ShowError)
            {
                sev.Append(NotificationResources.NotificationTrigger_TRIGGER_ALL_TYPES);
            } 
            else if (ShowInfo || ShowWarning || ShowError)
            {
                if (ShowInfo)
                {
                    sev.Append(NotificationResources.NotificationTrigger_TRIGGER_INFOS).Append(", ");
                }
                if (ShowWarning)
                {
                    sev.Append(NotificationResources.NotificationTrigger_TRIGGER_WARNINGS).Append(", ");
                }
                if (ShowError)
                {
                    sev.Append(NotificationResources.NotificationTrigger_TRIGGER_ERRORS).Append(", ");
                }
                // Removes the trailing comma and space left by the last appended part; for
                // example, with ShowInfo and ShowError set, the info text, separator, error text
                // and separator are appended, and this leaves only the separator between the two
                // texts.
                sev.Remove(sev.Length-2, 2);
            }
            if (!ShowError && !ShowWarning && !ShowInfo)
                return NotificationResources.NotificationTrigger_TRIGGER_DISABLED;
            if (!string.IsNullOrEmpty(TextFilter))
            {
                // With a filter, format argument 0 is TextFilter and argument 1 is the severity
                // text; priority 1 uses the format without a priority qualifier.
                if (fMinPriority == 1)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_N_ON_M, TextFilter, sev));
                }
                else if (fMinPriority == 2)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_N_ON_M_LOW_PRIO, TextFilter, sev));
                }
                else if (fMinPriority == 3)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_N_ON_M_NORMAL_PRIO, TextFilter, sev));
                }
                else if (fMinPriority == 4)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_N_ON_M_HIGH_PRIO, TextFilter, sev));
                }
                else if (fMinPriority == 5)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_N_ON_M_HIGHEST_PRIO, TextFilter, sev));
                }
            }
            else
            {
                if (fMinPriority == 1)
                {
                    // Priority 1 without a filter uses no resource: the severity text is followed
                    // by a colon and a space, then the notifier name.
                    buf.Append(sev).Append(": ");
                }
                else if (fMinPriority == 2)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_LOW_PRIO, sev));
                }
                else if (fMinPriority == 3)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_NORMAL_PRIO, sev));
                }
                else if (fMinPriority == 4)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_HIGH_PRIO, sev));
                }
                else if (fMinPriority == 5)
                {
                    buf.Append(string.Format(NotificationResources.NotificationTrigger_MATCH_HIGHEST_PRIO, sev));
                }
            }
            // The notifier is looked up through NotificationManager.Instance on every call, using
            // GetNotifierWithDefault with NotifierId.
            buf.Append(NotificationManager.Instance.GetNotifierWithDefault(NotifierId).Name);
            if (Contributed)
            {
                buf.Append(String.Format(" ({0})", NotificationResources.NotificationTrigger_TRIGGER_DEFAULT));
            }
            return buf.ToString();
        }

        /// <summary>
        /// Shallow copy through MemberwiseClone: every property and the fMinPriority field are
        /// copied as they are into a new object, and no constructor runs.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
