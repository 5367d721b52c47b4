/*
 * Fills a WPF context menu with entries for adding links to a work item, taking the link types
 * from the editor presentation for the item's project area. Each entry gets its own handler object
 * whose command is set on the menu item and whose command binding is attached to it, so the click
 * reaches that handler. Source link types come first, each followed by its matching target type if
 * one exists, then target types with no source counterpart, then a separator and the related
 * change request types. The second overload does the same with a key filter.
 */
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.openworkitem;
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.workitem.ui.operationhandlers;
using System.Windows.Controls;
using System.Windows;

namespace com.ibm.team.workitem.ui.editors.utils
{
    /// <summary>
    /// Holds only static methods and no state; both overloads read the lookups again on each call
    /// and append to whatever the menu already holds.
    /// </summary>
    public class EditorLinksTabContextMenuUtil
    {
        /// <summary>
        /// Adds entries for every key of the three lookups without filtering. Items are only
        /// appended, never cleared, so calling this twice on the same menu duplicates the entries.
        /// </summary>
        public static void AddLinksTreeViewContextMenu(DependencyObject parent, ContextMenu contextMenu, OpenWorkItemEditorData data)
        {
            // Both lookups are keyed by link keys; a key may appear in either or both, and a null
            // or empty result skips its section.
            Dictionary<String, EditorLinksDataFields> linkSourceTypeHeaderInfo = WorkItemEditorPresentation.DefaultInstance.GetLinkSourceTypesHeaderInformation(data.ProjectArea,true);
            Dictionary<String, EditorLinksDataFields> linkTargetTypeHeaderInfo = WorkItemEditorPresentation.DefaultInstance.GetLinkTargetTypesHeaderInformation(data.ProjectArea, true);

            // Add Headers for Source Type Links
            if ((linkSourceTypeHeaderInfo != null) && (linkSourceTypeHeaderInfo.Count > 0))
            {
               Dictionary<String, EditorLinksDataFields>.KeyCollection sourceLinks = linkSourceTypeHeaderInfo.Keys;
               if (sourceLinks != null)
               {
                   foreach (string linkKey in sourceLinks)
                   {
                       EditorLinksDataFields sourceField = linkSourceTypeHeaderInfo[linkKey];

                       // Only types whose ItemType is "WorkItem" or unset get an entry; a type for
                       // another item kind is skipped here, but its target counterpart is still
                       // checked below.
                       if ((sourceField.ItemType == "WorkItem") || (sourceField.ItemType == null))
                       {
                           MenuItem item = new MenuItem();

                           // A new handler per entry, built from the item id, project area and
                           // this type's fields; its Command and Binding are both set on the menu
                           // item so the click reaches it, and the editor data goes along as the
                           // command parameter.
                           LinksTabAddItemsMenuHandler addHelper = new LinksTabAddItemsMenuHandler(parent, data.ItemId, data.ProjectArea, sourceField);
                           item.Header = sourceField.DisplayName;
                           item.IsEnabled = true;
                           item.Command = addHelper.Command;
                           item.CommandParameter = data;

                           System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(sourceField.IconUrl);
                           item.Icon = image;

                           item.CommandBindings.Add(addHelper.Binding);

                           contextMenu.Items.Add(item);
                       }

                       // A key found in both lookups gets its target entry right after its source
                       // entry, and the target loop below skips such keys, so each lookup adds at
                       // most one entry per key. With source {A, B} and target {B, C} the order is
                       // A, B (source), B (target), C.
                       if ((linkTargetTypeHeaderInfo != null) && (linkTargetTypeHeaderInfo.ContainsKey(linkKey)))
                       {
                           // sourceField is reused to hold the target type's fields for the entry
                           // built below.
                           sourceField = linkTargetTypeHeaderInfo[linkKey];
                           if ((sourceField.ItemType == "WorkItem") || (sourceField.ItemType == null))
                           {
                               MenuItem item = new MenuItem();

                               LinksTabAddItemsMenuHandler addHelper = new LinksTabAddItemsMenuHandler(parent, data.ItemId, data.ProjectArea, sourceField);
                               item.Header = sourceField.DisplayName;
                               item.IsEnabled = true;
                               item.Command = addHelper.Command;
                               item.CommandParameter = data;

                               System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(sourceField.IconUrl);
                               item.Icon = image;

                               item.CommandBindings.Add(addHelper.Binding);

                               contextMenu.Items.Add(item);
                           }
                       }
                   }
               }
            }

            // Add Headers for Target Type Links
            if ((linkTargetTypeHeaderInfo != null) && (linkTargetTypeHeaderInfo.Count > 0))
            {
                Dictionary<String, EditorLinksDataFields>.KeyCollection targetLinks = linkTargetTypeHeaderInfo.Keys;
                if ((targetLinks != null) && (targetLinks.Count > 0))
                {
                    foreach (string linkKey in targetLinks)
                    {
                        // Keys already handled with their source pair are skipped; when there is
                        // no source lookup at all, every target key is handled here.
                        if ((linkSourceTypeHeaderInfo == null) || (!linkSourceTypeHeaderInfo.ContainsKey(linkKey)))
                        {
                            EditorLinksDataFields targetField = linkTargetTypeHeaderInfo[linkKey];
                            if ((targetField.ItemType == "WorkItem") || (targetField.ItemType == null))
                            {
                                MenuItem item = new MenuItem();

                                LinksTabAddItemsMenuHandler addHelper = new LinksTabAddItemsMenuHandler(parent, data.ItemId, data.ProjectArea, targetField);
                                item.Header = targetField.DisplayName;
                                item.IsEnabled = true;
                                item.Command = addHelper.Command;
                                item.CommandParameter = data;

                                item.CommandBindings.Add(addHelper.Binding);
                                System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(targetField.IconUrl);
                                item.Icon = image;

                                contextMenu.Items.Add(item);
                            }
                        }
                    }
                }
            }

            // Related change request types form a third lookup; they get no ItemType check and,
            // unlike the link entries, no CommandParameter.
            Dictionary<String, EditorLinksDataFields> relatedChangeRequestFieldInfo = WorkItemEditorPresentation.DefaultInstance.GetAddRelatedTypesInformation(data.ProjectArea, true);
            // Add Header for Related Change Request added to Related Change Request Field
            if ((relatedChangeRequestFieldInfo != null) && (relatedChangeRequestFieldInfo.Count > 0))
            {
                Dictionary<String, EditorLinksDataFields>.KeyCollection relatedChangeRequests = relatedChangeRequestFieldInfo.Keys;
                if (relatedChangeRequests == null)
                {
                    return;
                }

                // The separator is added only when this lookup has at least one key, setting these
                // entries apart from the link entries above.
                Separator sep = new Separator();
                contextMenu.Items.Add(sep);

                foreach (string relatedKey in relatedChangeRequests)
                {
                    EditorLinksDataFields relatedField = relatedChangeRequestFieldInfo[relatedKey];

                    MenuItem item = new MenuItem();

                    // The handler receives the negation of data.IsNewFlagOn as its third argument,
                    // along with the item id, project area and field info.
                    RelatedChangeRequestHandler addHelper = new RelatedChangeRequestHandler(parent, data.ItemId, !data.IsNewFlagOn, 
                                                              data.ProjectArea, relatedField);
                    item.Header = relatedField.DisplayName;
                    item.IsEnabled = true;
                    item.Command = addHelper.Command;

                    item.CommandBindings.Add(addHelper.Binding);
                    System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(relatedField.IconUrl);
                    item.Icon = image;

                    contextMenu.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Same as the overload above, except that each key of all three lookups must appear in
        /// filteredList; an empty list disables filtering and lets every key through. filteredList
        /// must not be null, since its Count is read for each key. Matching uses List.Contains, so
        /// it is exact and case-sensitive.
        /// </summary>
        public static void AddLinksTreeViewContextMenu(DependencyObject parent, ContextMenu contextMenu, OpenWorkItemEditorData data, List<String> filteredList)
        {
            Dictionary<String, EditorLinksDataFields> linkSourceTypeHeaderInfo = WorkItemEditorPresentation.DefaultInstance.GetLinkSourceTypesHeaderInformation(data.ProjectArea, true);
            Dictionary<String, EditorLinksDataFields> linkTargetTypeHeaderInfo = WorkItemEditorPresentation.DefaultInstance.GetLinkTargetTypesHeaderInformation(data.ProjectArea, true);

            // Add Headers for Source Type Links
            if ((linkSourceTypeHeaderInfo != null) && (linkSourceTypeHeaderInfo.Count > 0))
            {
                Dictionary<String, EditorLinksDataFields>.KeyCollection sourceLinks = linkSourceTypeHeaderInfo.Keys;
                if (sourceLinks != null)
                {
                    foreach (string linkKey in sourceLinks)
                    {
                        // The filter is tested on the source key; the paired target entry below
                        // shares that key, so it passes or fails together with it.
                        if ((filteredList.Count <= 0) || (filteredList.Contains(linkKey)))
                        {
                            EditorLinksDataFields sourceField = linkSourceTypeHeaderInfo[linkKey];

                            if ((sourceField.ItemType == "WorkItem") || (sourceField.ItemType == null))
                            {
                                MenuItem item = new MenuItem();

                                LinksTabAddItemsMenuHandler addHelper = new LinksTabAddItemsMenuHandler(parent, data.ItemId, data.ProjectArea, sourceField);
                                item.Header = sourceField.DisplayName;
                                item.IsEnabled = true;
                                item.Command = addHelper.Command;
                                item.CommandParameter = data;

                                System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(sourceField.IconUrl);
                                item.Icon = image;

                                item.CommandBindings.Add(addHelper.Binding);

                                contextMenu.Items.Add(item);
                            }

                            if ((linkTargetTypeHeaderInfo != null) && (linkTargetTypeHeaderInfo.ContainsKey(linkKey)))
                            {
                                // sourceField is reused to hold the target type's fields for the
                                // paired entry.
                                sourceField = linkTargetTypeHeaderInfo[linkKey];
                                if ((sourceField.ItemType == "WorkItem") || (sourceField.ItemType == null))
                                {
                                    MenuItem item = new MenuItem();

                                    LinksTabAddItemsMenuHandler addHelper = new LinksTabAddItemsMenuHandler(parent, data.ItemId, data.ProjectArea, sourceField);
                                    item.Header = sourceField.DisplayName;
                                    item.IsEnabled = true;
                                    item.Command = addHelper.Command;
                                    item.CommandParameter = data;

                                    System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(sourceField.IconUrl);
                                    item.Icon = image;

                                    item.CommandBindings.Add(addHelper.Binding);

                                    contextMenu.Items.Add(item);
                                }
                            }
                        }
                    }
                }
            }

            // Add Headers for Target Type Links
            if ((linkTargetTypeHeaderInfo != null) && (linkTargetTypeHeaderInfo.Count > 0))
            {
                Dictionary<String, EditorLinksDataFields>.KeyCollection targetLinks = linkTargetTypeHeaderInfo.Keys;
                if ((targetLinks != null) && (targetLinks.Count > 0))
                {
                    foreach (string linkKey in targetLinks)
                    {
                        // Filter first, then the same skip for keys already added with their
                        // source pair.
                        if ((filteredList.Count <= 0) || (filteredList.Contains(linkKey)))
                        {
                            if ((linkSourceTypeHeaderInfo == null) || (!linkSourceTypeHeaderInfo.ContainsKey(linkKey)))
                            {
                                EditorLinksDataFields targetField = linkTargetTypeHeaderInfo[linkKey];
                                if ((targetField.ItemType == "WorkItem") || (targetField.ItemType == null))
                                {
                                    MenuItem item = new MenuItem();

                                    LinksTabAddItemsMenuHandler addHelper = new LinksTabAddItemsMenuHandler(parent, data.ItemId, data.ProjectArea, targetField);
                                    item.Header = targetField.DisplayName;
                                    item.IsEnabled = true;
                                    item.Command = addHelper.Command;
                                    item.CommandParameter = data;

                                    item.CommandBindings.Add(addHelper.Binding);
                                    System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(targetField.IconUrl);
                                    item.Icon = image;

                                    contextMenu.Items.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            
            Dictionary<String, EditorLinksDataFields> relatedChangeRequestFieldInfo = WorkItemEditorPresentation.DefaultInstance.GetAddRelatedTypesInformation(data.ProjectArea, true);
            // Add Header for Related Change Request added to Related Change Request Field
            if ((relatedChangeRequestFieldInfo != null) && (relatedChangeRequestFieldInfo.Count > 0))
            {
                Dictionary<String, EditorLinksDataFields>.KeyCollection relatedChangeRequests = relatedChangeRequestFieldInfo.Keys;
                if (relatedChangeRequests == null)
                {
                    return;
                }

                // The separator is added whenever the related lookup has any keys, before each key
                // is checked against filteredList.
                Separator sep = new Separator();
                contextMenu.Items.Add(sep);

                foreach (string relatedKey in relatedChangeRequests)
                {
                    // Each related key is filtered the same way as the link keys, with an empty
                    // list letting all through.
                    if ((filteredList.Count <= 0) || (filteredList.Contains(relatedKey)))
                    {
                        EditorLinksDataFields relatedField = relatedChangeRequestFieldInfo[relatedKey];

                        MenuItem item = new MenuItem();

                        RelatedChangeRequestHandler addHelper = new RelatedChangeRequestHandler(parent, data.ItemId, !data.IsNewFlagOn,
                                                                  data.ProjectArea, relatedField);
                        item.Header = relatedField.DisplayName;
                        item.IsEnabled = true;
                        item.Command = addHelper.Command;

                        item.CommandBindings.Add(addHelper.Binding);
                        System.Windows.Controls.Image image = WorkItemImagePool.GetImageFromIconUrl(relatedField.IconUrl);
                        item.Icon = image;

                        contextMenu.Items.Add(item);
                    }
                }
            }
        }
    }
}
