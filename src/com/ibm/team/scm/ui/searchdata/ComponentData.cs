/*
 * Turns a component from any of three source types into a combo entry that holds its id, name,
 * owner and icon. A private constructor builds placeholder entries, such as "any component",
 * "browse" and "processing", with an empty id and owner. Each static node property returns a fresh
 * placeholder on every access. Callers tell placeholders apart through the Is...Node checks, not
 * by reference, because no two calls return the same object. DisplayName is the text shown for an
 * entry.
 */
using com.ibm.team.repository;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.foundation.ui.labels;
using scm_resources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using System.Globalization;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;



namespace com.ibm.team.scm.ui.searchdata
{
    /// <summary>
    /// A component entry in a chooser combo. Special nodes are identified by IsSpecial together
    /// with their localized name.
    /// </summary>
    public class ComponentData : ComboData
    {
        /// <summary>
        /// These localized labels are read once, when the type is initialized. The node properties
        /// and the Is...Node checks use the same cached strings, so a placeholder's Name always
        /// matches its check.
        /// </summary>
        private static string ANY_COMPONENT = scm_resources.AnyComponent;
        private static string BROWSE = scm_resources.Browse;
        private static string PROCESSING = scm_resources.Processing;
        private static string SELECT_A_COMPONENT = scm_resources.Select_A_Component;

        public string ItemID { get; private set; }

        public string Name { get; private set; }

        public string Owner { get; private set; }

        public bool IsSpecial { get; private set; }

        /// <summary>
        /// Throws if component or its inner Component is null.
        /// </summary>
        public ComponentData(ComponentDTO component, string owner)
        {
            ItemID = component.Component.ItemId;
            Name = component.Component.Name;
            Owner = owner;
            IsSpecial = false;
            Icon = SetIcon();
        }

        public ComponentData(ScmComponent component, string owner)
        {
            ItemID = component.ItemId;
            Name = component.Name;
            Owner = owner;
            IsSpecial = false;
            Icon = SetIcon();
        }

        public ComponentData(com.ibm.team.scm.Component component, string owner)
        {
            ItemID = component.ItemId;
            Name = component.Name;
            Owner = owner;
            IsSpecial = false;
            Icon = SetIcon();
        }

        /// <summary>
        /// Every entry gets the same relative icon path, placeholders included.
        /// </summary>
        private string SetIcon()
        {
            return "..\\compont_obj.gif";
        }

        /// <summary>
        /// The empty owner makes DisplayName return only the localized label for a placeholder.
        /// </summary>
        private ComponentData(string name)
        {
            ItemID = string.Empty;
            Name = name;
            Owner = string.Empty;
            IsSpecial = true;
            Icon = SetIcon();
        }

        public static ComponentData AnyComponentNode
        {
            get
            {
                // A new instance is built on each get, so comparing two AnyComponentNode results
                // by reference is false.
                return new ComponentData(ANY_COMPONENT);
            }
        }

        public static ComponentData SelectAComponentNode
        {
            get
            {
                return new ComponentData(SELECT_A_COMPONENT);
            }
        }

        public static ComponentData ProcessingNode
        {
            get
            {
                return new ComponentData(PROCESSING);
            }
        }

        /// <summary>
        /// The ProcessingNode and SelectAComponentNode have no matching Is...Node checks.
        /// </summary>
        public bool IsBrowseNode
        {
            get
            {
                // string.Equals compares ordinally and is case-sensitive. Because IsSpecial is
                // checked first, a real component whose name happens to equal the label is never
                // treated as the browse node.
                return this.IsSpecial && this.Name.Equals(BROWSE);
            }
        }

        public bool IsAnyComponentNode
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(ANY_COMPONENT);
            }
        }

        public static ComponentData BrowseComponetNode
        {
            get
            {
                return new ComponentData(BROWSE);
            }
        }

        public string DisplayName
        {
            get
            {
                // An owner, when present, is shown in brackets after the name. For example, "Core"
                // and "Team" become "Core[Team]".
                if (!string.IsNullOrEmpty(this.Owner))
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0}[{1}]", LabelUtil.PreserveAcceleratorCharacter(this.Name), LabelUtil.PreserveAcceleratorCharacter(this.Owner));  //$NON-NLS-1$}
                }
                return this.Name;
            }
        }
    }
}
