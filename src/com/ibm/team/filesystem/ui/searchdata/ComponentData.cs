/*
 * Represents one entry of a component picker. An entry is either a real component, built from any
 * of three component types with its id, name and optional owner, or a placeholder for any
 * component, browse or processing. Placeholders are marked by IsSpecial and told apart by
 * comparing Name with resource strings that are captured once in static fields.
 */
using System;
using System.Globalization;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.labels;

using com.ibm.team.scm.rest.dto;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui.searchdata
{
	public class ComponentData : ComboData
	{

		private static string ANY_COMPONENT = FilesystemUILibraryResources.AnyComponent;
		private static string BROWSE = FilesystemUILibraryResources.Browse;
		private static string PROCESSING = FilesystemUILibraryResources.Processing;

		public string ItemID { get; private set; }
		public string Name { get; private set; }
		public string Owner { get; private set; }
        public bool IsSpecial { get; private set; }


        /// <summary>
        /// The three public constructors differ only in their source type. Each copies the id and
        /// name, marks the entry as real and sets the one shared component icon.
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

        private string SetIcon()
        {
            return "..\\images\\compont_obj.gif";
        }

		/// <summary>
		/// Placeholder entries get an empty id and an empty owner, so DisplayName shows just the
		/// resource name.
		/// </summary>
		private ComponentData(string name)
		{
			ItemID = string.Empty;
			Name = name;
			Owner = string.Empty;
			IsSpecial = true;
            Icon = SetIcon();
		}

		/// <summary>
		/// Each access builds a new instance, so placeholders must be recognised with
		/// IsAnyComponentNode or IsBrowseNode, not by reference.
		/// </summary>
		public static ComponentData AnyComponentNode
		{
			get { return new ComponentData(ANY_COMPONENT); }
		}

		public static ComponentData ProcessingNode
		{
			get { return new ComponentData(PROCESSING); }
		}

		public bool IsBrowseNode
		{
			// IsSpecial is tested first, so the name comparison runs only on placeholders, whose
			// names come from resources.
			get { return IsSpecial && Name.Equals(BROWSE); }
		}

		public bool IsAnyComponentNode
		{
			get { return IsSpecial && Name.Equals(ANY_COMPONENT); }
		}

		public static ComponentData BrowseComponetNode
		{
			get { return new ComponentData(BROWSE); }
		}

		public string DisplayName
		{
			get {
				// With an owner, Name and Owner each pass through PreserveAcceleratorCharacter and
				// are shown as Name[Owner], for example Core[Team] for name Core and owner Team,
				// before any change the helper makes. Without an owner, as for the entries that
				// RepositoryInfo.FillComponents creates with a null owner, Name is returned
				// unchanged.
				if (!string.IsNullOrEmpty(Owner)) {
					return string.Format(CultureInfo.CurrentCulture, "{0}[{1}]", LabelUtil.PreserveAcceleratorCharacter(Name),
					                 LabelUtil.PreserveAcceleratorCharacter(Owner));
				}
				return Name;
			}
        }
    }
}
