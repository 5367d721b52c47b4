/*
 * A WPF dialog where the user picks how the pending-changes tree is filtered: no filter,
 * predefined filter flags, or a custom set of components picked by clicking them in a tree. Radio
 * buttons switch between these modes, and checkbox handlers fold flags into subType. Tree clicks
 * strike components through and add or remove them in customFilterList. On OK, the choice goes to
 * every RegisterFilter subscriber through FireEventHandler, and the sandbox's filter data is
 * stored through the filesystem mediator. The static ActivateFiltersForSandbox applies stored
 * settings without opening the dialog, building the custom list from saved
 * "workspaceId:componentId" keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.dialogs;
using System.Diagnostics;
using com.ibm.team.filesystem.ui.filters;
namespace com.ibm.team.filesystem.ui.uiutil
{
    public partial class FilterSelection : RTCDialog
    {
        /// <summary>
        /// Static, so subscribers get filter changes both from dialog instances and from
        /// ActivateFiltersForSandbox; FireEventHandler calls each handler on its own.
        /// </summary>
        public static event EventHandler<SubFilterArgs> RegisterFilter;
        private BaseFilterType baseType;
        private SubFilterType subType;
        /// <summary>
        /// Flags that were already active when the dialog opened in predefined mode; passed
        /// unchanged to listeners so they can compare them with the new subType.
        /// </summary>
        private SubFilterType initSubType;
        private PCTreeItem currentItem;

        public BaseFilterType BaseType
        {
            get { return baseType; }
        }
        public SubFilterType SubType
        {
            get { return subType; }
        }

        /// <summary>
        /// Write-only: resets the previously highlighted item's background before highlighting the
        /// new one, so at most one item looks highlighted.
        /// </summary>
        private PCTreeItem HighLightedItem
        {
            set
            {
                if (currentItem != null)
                {
                    currentItem.Background = PCTreeItem.DEFAULT;
                }            
                currentItem = value;
                currentItem.Background = PCTreeItem.HIGHLIGHTED;
            }
        }

        /// <summary>
        /// Uses the event's sync view when given, otherwise the cached one, and sets activated only
        /// when that view has workspaces. With no stored ids, an empty item goes out as the custom
        /// list, so FireEventHandler turns isFilterOn off if baseType is CUSTOM.
        /// </summary>
        public static void ActivateFiltersForSandbox(object o, SyncEventsMediator.SyncViewEventArgs e, 
            string[] storedComponentIds, SubFilterType subType, BaseFilterType baseType, 
            out bool activated)
        {
            activated = false;
            var syncDTO = e != null ? e.SyncViewDTO : SyncCache.Instance.GetSyncView();
            if (syncDTO == null || syncDTO.Workspaces == null)
                return;
            PCTreeItem dataContext = new PCTreeItem();
            //create an in memory filter to start with.
            if(storedComponentIds != null && storedComponentIds.Length > 0)
                dataContext = GenerateCustomFilterList(TreeItemsUtil.GetComponentOnlyTree(syncDTO), storedComponentIds);
            activated = true;
            FireEventHandler(o, subType, baseType, SubFilterType.NONE, dataContext);

        }

        /// <summary>
        /// Flattens the component-only tree into one list of fresh component items whose
        /// "workspaceId:componentId" key appears in storedComponentIds; e.g. workspace W1 with
        /// component C7 matches the stored key "W1:C7". Each kept item's Parent is a new workspace
        /// item that is not itself added to the list.
        /// </summary>
        private static PCTreeItem GenerateCustomFilterList(PCTreeItem dataContext, string[] storedComponentIds)
        {
            PCTreeItem customFilterList = new PCTreeItem();
            try
            {
                foreach (var item in dataContext)
                {
                    if (item != null)
                    {
                        PCTreeItem allloadedComponents = new PCTreeItem();
                        var ws = item.Handle as com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO;
                        if (ws != null)
                        {
                            allloadedComponents.Name = ws.WorkspaceName;
                            allloadedComponents.Icon = ws.IsStream ? "images\\stream_obj.gif" : "images\\workspace_obj.gif";
                        }
                        allloadedComponents.Handle = item.Handle;
                        allloadedComponents.Type = PCTreeItemType.WORKSPACE;
                        foreach (var product in item)
                        {
                            if (product != null && product.Handle is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                            {
                                var componentDTO = product.Handle as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                                // The workspace cast has no null check, so a component under a
                                // non-workspace parent throws here; the catch below logs it and
                                // returns the components collected so far.
                                var uniqueItemId = (item.Handle as com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO).WorkspaceItemId + ":" + componentDTO.ComponentItemId;
                                if (storedComponentIds.Contains(uniqueItemId))
                                {
                                    PCTreeItem product2 = new PCTreeItem();
                                    product2.Name = componentDTO.ComponentName;
                                    product2.Icon = componentDTO.Loaded ? "images\\compont_obj.gif" : "images\\compont_unld_obj.gif";
                                    product2.Handle = componentDTO;
                                    product2.Type = PCTreeItemType.COMPONENT;
                                    product2.Parent = allloadedComponents;
                                    customFilterList.Add(product2);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "workspace not parent of component in PC view");
            }

            return customFilterList;
        }

        /// <summary>
        /// Components picked in custom mode: seeded from CustomFilter.CustomFilterList when the
        /// dialog opens in custom mode, toggled by tree clicks, and handed to listeners on OK.
        /// </summary>
        private PCTreeItem customFilterList = new PCTreeItem();
        public FilterSelection(BaseFilterType currentType, PCTreeItem dataContext)
        {           
            InitializeComponent();
            PopulateFilterSelectionWindow(currentType, dataContext);
            // Assigned after PopulateFilterSelectionWindow so the field ends up equal to
            // currentType, whatever that call changed.
            baseType = currentType;
            PCView.DataContext = dataContext;
        }      

        /// <summary>
        /// Marks in the dialog's tree every component whose ComponentItemId matches a component in
        /// CustomFilter.CustomFilterList, and seeds customFilterList with them.
        /// </summary>
        private void StrikeCustomFilteredItems(PCTreeItem dataContext)
        {
            if (CustomFilter.CustomFilterList == null) //shouldnt really happen but just in case
                return;
            if (dataContext == null) //no components found in data context!!
                return;

            // A component present in two workspaces is a separate tree item in each; both are
            // tracked so both get struck, while customFilterList keeps one entry per
            // ComponentItemId.
            var duplicateTrackerForMultiWorkspaceComponents = new List<PCTreeItem>();

            foreach (var workspace in dataContext)
            {
                if (workspace != null)
                {
                    foreach (var component in workspace)
                    {
                        if (component != null)
                        {
                            foreach (var customFilterComponent in CustomFilter.CustomFilterList)
                            {
                                if (customFilterComponent != null && customFilterComponent.Handle != null && component.Handle is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO && customFilterComponent.Handle is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO && (component.Handle as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO).ComponentItemId == (customFilterComponent.Handle as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO).ComponentItemId)
                                {
                                    if (!duplicateTrackerForMultiWorkspaceComponents.Contains(component))
                                        duplicateTrackerForMultiWorkspaceComponents.Add(component);

                                    if (!Contains(customFilterList, component))
                                        customFilterList.Add(component);
                                }
                            }
                        }
                    }
                }
            }

            // Striking runs after the scan, once per tracked item, so an item matched by several
            // custom-list entries is struck only once.
            foreach (var item in duplicateTrackerForMultiWorkspaceComponents)
            {
                item.StrikeItem(item.Name);
            }
        }

        /// <summary>
        /// Matches by reference or, for component handles, by equal ComponentItemId. The scan stops
        /// at the first null entry and reports no match.
        /// </summary>
        private static bool Contains(PCTreeItem collection, PCTreeItem itemToMatch)
        {
            if (collection == null || itemToMatch == null)
                return false;

            foreach (var item in collection)
            {
                if (item == null)
                    return false;
                if (ReferenceEquals(itemToMatch, item))
                    return true;
                if (itemToMatch.Handle is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO && item.Handle is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO && (itemToMatch.Handle as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO).ComponentItemId == (item.Handle as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO).ComponentItemId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Restores the controls to match the filter that is already active. For predefined mode,
        /// each flag set in FilterItem.CurrentFilterType checks its box and is copied into
        /// initSubType; e.g. UNLOADED_COMPONENT|SUSPENDED_CHANGESETS checks two boxes and gives
        /// initSubType those two flags.
        /// </summary>
        private void PopulateFilterSelectionWindow(BaseFilterType currentType, PCTreeItem datacontext)
        {
            if (currentType == BaseFilterType.NONE)
            {
                RadioButton_No_Filter.IsChecked = true;
                if (PredefinedFilters != null)
                    PredefinedFilters.IsEnabled = false;
                if (TreeGrid != null)
                    TreeGrid.IsEnabled = false;
            }
            else if (currentType == BaseFilterType.PREDEFINED)
            {
                RadioButton_Predefined.IsChecked = true;
                SubFilterType subType = FilterItem.CurrentFilterType;
                if ((subType & SubFilterType.UNLOADED_COMPONENT) > 0)
                {
                    Unloaded_Components.IsChecked = true;
                    initSubType |= SubFilterType.UNLOADED_COMPONENT;
                }
                if ((subType & SubFilterType.SOLUTION_ITEMS) > 0)
                {
                    Non_Solution_Items.IsChecked = true;
                    initSubType |= SubFilterType.SOLUTION_ITEMS;
                }

                if ((subType & SubFilterType.CHANGED_COMPONENTS) > 0)
                {
                    Components_WithoutChange.IsChecked = true;
                    initSubType |= SubFilterType.CHANGED_COMPONENTS;

                }
                if ((subType & SubFilterType.ALL_BASELINES) > 0)
                {
                    Baselines_NonImportant.IsChecked = true;
                    initSubType |= SubFilterType.ALL_BASELINES;

                }
                if ((subType & SubFilterType.SUSPENDED_CHANGESETS) > 0)
                {
                    Suspended_ChangeSets.IsChecked = true;
                    initSubType |= SubFilterType.SUSPENDED_CHANGESETS;
                }

                if (TreeGrid != null)
                    TreeGrid.IsEnabled = false;
            }
            else if (currentType == BaseFilterType.CUSTOM)
            {
                RadioButton_Custom.IsChecked = true;
                if (PredefinedFilters != null)
                    PredefinedFilters.IsEnabled = false;
                // Only custom mode needs the tree marked, since the tree is disabled in the other
                // modes.
                StrikeCustomFilteredItems(datacontext);
            }
        }

        /// <summary>
        /// The three radio handlers keep one rule: predefined checkboxes are enabled only in
        /// PREDEFINED mode, and the component tree only in CUSTOM mode.
        /// </summary>
        private void RadioButton_No_Filter_Checked(object sender, RoutedEventArgs e)
        {
            baseType = BaseFilterType.NONE;
            if (PredefinedFilters != null)
                PredefinedFilters.IsEnabled = false;
            if (TreeGrid != null)
                TreeGrid.IsEnabled = false;
        }

        private void RadioButton_Predefined_Checked(object sender, RoutedEventArgs e)
        {
            baseType = BaseFilterType.PREDEFINED;
            if (PredefinedFilters != null)
                PredefinedFilters.IsEnabled = true;
            if (TreeGrid != null)
                TreeGrid.IsEnabled = false;
        }

        private void RadioButton_Custom_Checked(object sender, RoutedEventArgs e)
        {
            baseType = BaseFilterType.CUSTOM;
            if (PredefinedFilters != null)
                PredefinedFilters.IsEnabled = false;
            if (TreeGrid != null)
                TreeGrid.IsEnabled = true;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Listeners get the raw subType before it is reset below, so in NONE or CUSTOM mode
            // they may still see flags left checked earlier; FireEventHandler's isFilterOn rule
            // does not read subType for those modes.
            FireEventHandler(sender, subType, baseType, initSubType, customFilterList);          
            if (baseType == BaseFilterType.NONE || baseType == BaseFilterType.CUSTOM)
            {
                // Flags are stored only for predefined mode, so a later ActivateFiltersForSandbox
                // does not bring back flags from an unused mode.
                subType = SubFilterType.NONE;
            }
           // Component ids are stored only for custom mode; other modes store null, which makes
           // ActivateFiltersForSandbox send an empty custom list.
           string[] componentIds = null;
            if (baseType == BaseFilterType.CUSTOM)
            {
                 componentIds = TreeItemsUtil.GetCustomFilterComponents(CustomFilter.CustomFilterList);
            }
            // Filter data is stored under the current sandbox's display name, with the flags as a
            // plain integer.
            FilesystemEventMediator.DefaultInstance.OnStoreFilterData(this,
                SyncCache.Instance.CurrentSandbox.DisplayName, componentIds,
                int.Parse(((int)subType).ToString())); 
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// A checked box ORs its flag into subType; an unchecked box XORs it, which clears a flag
        /// that is set. E.g. subType UNLOADED_COMPONENT|SOLUTION_ITEMS with SOLUTION_ITEMS
        /// unchecked becomes UNLOADED_COMPONENT.
        /// </summary>
        private void setSubType(object sender, SubFilterType subFilterType)
        {
            CheckBox comp = sender as CheckBox;
            if (comp != null)
            {
                subType = comp.IsChecked.Value ? subType | subFilterType : subType ^ subFilterType;
            }
        }

        private void Unloaded_Components_Checked(object sender, RoutedEventArgs e)
        {
            setSubType(sender, SubFilterType.UNLOADED_COMPONENT);
        }

        private void Non_Solution_Items_Checked(object sender, RoutedEventArgs e)
        {
            setSubType(sender, SubFilterType.SOLUTION_ITEMS);
        }

        private void Components_WithoutChange_Checked(object sender, RoutedEventArgs e)
        {
            setSubType(sender, SubFilterType.CHANGED_COMPONENTS);
        }

        private void Baselines_NonImportant_Checked(object sender, RoutedEventArgs e)
        {
            setSubType(sender, SubFilterType.ALL_BASELINES);
        }

        private void Suspended_ChangeSets_Checked(object sender, RoutedEventArgs e)
        {
            setSubType(sender, SubFilterType.SUSPENDED_CHANGESETS);
        }

        /// <summary>
        /// Builds the event args and calls each subscriber on its own, so one that throws is logged
        /// and the rest still run. DynamicInvoke wraps handler exceptions in
        /// TargetInvocationException, so the logged message is the wrapper's. The custom list goes
        /// into the args only in CUSTOM mode.
        /// </summary>
        private static void FireEventHandler(object sender, SubFilterType subType, BaseFilterType baseType, SubFilterType initSubType, PCTreeItem customFilterList)
        {
            SubFilterArgs args = new SubFilterArgs();
            args.baseType = baseType;
            args.subType = subType;
            args.initSubType = initSubType;
           
            if (baseType == BaseFilterType.CUSTOM)
            {
                args.customFilterList = customFilterList;
            }

            if (RegisterFilter != null)
            {
                foreach (EventHandler<SubFilterArgs> h in RegisterFilter.GetInvocationList())
                {
                    try
                    {
                        h.DynamicInvoke(new object[] { sender, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error Invoking delegate: " + e.Message);
                    }
                }
            }
            // The filter counts as on unless the mode is NONE, PREDEFINED with no flags, or CUSTOM
            // with a null or empty list; e.g. CUSTOM with two components gives true, PREDEFINED
            // with NONE gives false.
            FilterItem.isFilterOn = (baseType == BaseFilterType.NONE || (baseType == BaseFilterType.PREDEFINED && subType == SubFilterType.NONE) || (baseType == BaseFilterType.CUSTOM && (customFilterList == null || customFilterList.Count() == 0))) ? false : true;
            FilterItem.CurrentBaseType = baseType;
        }

        private void RadioButton_incoming_only_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void RadioButton_both_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void Modify_Details_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Finds the tree item behind the text under the pointer through its template's
        /// ContentPresenter and highlights it; a template without that presenter throws, which is
        /// caught and traced.
        /// </summary>
        private void PCView_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is TextBlock)
            {
                try
                {
                    Image icon = e.MouseDevice.DirectlyOver as Image;
                    TextBlock text = e.MouseDevice.DirectlyOver as TextBlock;
                    PCTreeItem daVinci = null;
                    daVinci = icon != null ? (icon.TemplatedParent as ContentPresenter).Content as PCTreeItem
                        : text != null ? (text.TemplatedParent as ContentPresenter).Content as PCTreeItem : null;

                    if (daVinci != null)
                    {
                        HighLightedItem = daVinci;
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, ex);
                }
            }
        }

        /// <summary>
        /// Only component items toggle. When StrikeItem returns true the item joins
        /// customFilterList, otherwise it leaves it.
        /// </summary>
        private void handleClick(PCTreeItem obj)
        {
            if (obj != null && (obj.Type == PCTreeItemType.COMPONENT))
            {
                if (obj.StrikeItem(obj.Name))
                    customFilterList.Add(obj);
                else
                    customFilterList.Remove(obj);
                // Clearing Selected stops the tree's SelectedItem from sending the next mouse-down
                // to this same item.
                obj.Selected = false;
            }
        }
        /// <summary>
        /// A selected tree item takes precedence; only with no selection does the click resolve the
        /// item from the icon or text under the pointer.
        /// </summary>
        private void PCView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (PCView.SelectedItem != null && PCView.SelectedItem is PCTreeItem)
            {
                var selectedItem = PCView.SelectedItem as PCTreeItem;
                handleClick(selectedItem); 
                return;
            }
            if (e.MouseDevice.DirectlyOver is TextBlock || e.MouseDevice.DirectlyOver is Image)
            {
                try
                {
                    Image icon = e.MouseDevice.DirectlyOver as Image;
                    TextBlock text = e.MouseDevice.DirectlyOver as TextBlock;
                    PCTreeItem daVinci = null;
                    daVinci = icon != null ? (icon.TemplatedParent as ContentPresenter).Content as PCTreeItem
                        : text != null ? (text.TemplatedParent as ContentPresenter).Content as PCTreeItem : null;
                    handleClick(daVinci);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, ex);
                }
            }
        }

    }

    /// <summary>
    /// Carries one filter choice to RegisterFilter subscribers; customFilterList is null except in
    /// CUSTOM mode.
    /// </summary>
    public class SubFilterArgs : EventArgs
    {
        public BaseFilterType baseType { get; set; }
        public SubFilterType subType { get; set; }
        public SubFilterType initSubType { get; set; }
        public PCTreeItem customFilterList;
    }
}
