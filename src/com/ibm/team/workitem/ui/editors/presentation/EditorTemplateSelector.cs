/*
 * Maps each DetailsAttribute to a WPF DataTemplate, looked up by key in the resource scope of the
 * container. SelectTemplate first checks the attribute Id for the summary and work item type
 * fields. It then switches on PresentationId, and several kinds share one template key. For
 * contributor, timestamp and text kinds, the IsReadOnly flag picks between a plain text block
 * template and an editing template. Every lookup casts the container to FrameworkElement and calls
 * TryFindResource, so the keyed templates must be defined in resources reachable from that
 * element. A missing key yields null, just as the kinds that return null directly do.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.editors.data;

namespace com.ibm.team.workitem.ui.editors.presentation
{
    /// <summary>
    /// Picks the WPF template for a DetailsAttribute by its id, and otherwise by its presentation
    /// kind. A null result leaves WPF to fall back to its default handling.
    /// </summary>
    public class EditorTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// WPF calls this override when it needs a template for an item. The result depends only on
        /// the attribute's Id, PresentationId and IsReadOnly, plus which resources the container
        /// can reach. The same attribute in the same container therefore resolves to the same
        /// template key each time.
        /// </summary>
        public override DataTemplate SelectTemplate(object item,
            DependencyObject container)
        {
            // Items that are not DetailsAttribute get no template.
            DetailsAttribute det = item as DetailsAttribute;
            if (det == null)
            {
                // A null item also reaches this branch, because the as cast of null yields null.
                return null;
            }
            // Summary and type are matched by attribute id before PresentationId is consulted, so
            // their presentation kind is never checked. A null Id throws here.
            if (det.Id.Equals("summary"))
            {
                // The container is assumed to be a FrameworkElement, and the cast throws
                // otherwise. TryFindResource returns null when the key is missing from the
                // resource scope.
                return ((FrameworkElement)container).TryFindResource("SummaryTemplate") as DataTemplate;
            }
            else if (det.Id.Equals("workItemType"))
            {
                // This check runs only after the summary check. An attribute whose Id is
                // workItemType gets this template whatever its PresentationId holds.
                return ((FrameworkElement)container).TryFindResource("WorkItemTypeTemplate") as DataTemplate;
            }
            else
            {
                // The switch compares PresentationId by exact, case-sensitive string equality, so
                // a kind that differs only in letter case matches no case. A null PresentationId
                // throws nothing here and simply matches no case. For example, a read-only
                // attribute with Id owner and the contributor kind passes both Id checks, enters
                // the contributor case and gets TextBlockTemplate.
                switch (det.PresentationId)
                {
                    // Attachments are matched by presentation kind, not by attribute Id, so any
                    // attribute carrying this kind uses the attachment template.
                    case "com.ibm.team.workitem.kind.internal.attachments":
                        {
                            return ((FrameworkElement)container).TryFindResource("AttachmentTemplate") as DataTemplate;
                        }
                    // These kinds deliberately return no template and are left to WPF's default
                    // handling.
                    case "com.ibm.team.workitem.kind.internal.approvals":
                        {
                            return null;
                        }
                    case "com.ibm.team.workitem.kind.boolean":
                        {
                            return ((FrameworkElement)container).TryFindResource("BooleanCheckBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.category":
                        {
                            return ((FrameworkElement)container).TryFindResource("CategoryTemplate") as DataTemplate;
                        }
                    // The list checkbox kind resolves to the same BooleanCheckBoxTemplate as the
                    // boolean kind above. Both kinds are therefore shown with one shared template.
                    case "com.ibm.team.workitem.kind.list.checkbox":
                        {
                            return ((FrameworkElement)container).TryFindResource("BooleanCheckBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.contributor":
                        {
                            // A read-only contributor is shown as plain text rather than as the
                            // contributor picker.
                            if (det.IsReadOnly)
                            {
                                return ((FrameworkElement)container).TryFindResource("TextBlockTemplate") as DataTemplate;
                            }

                            // An editable contributor reaches this line. Only this kind uses
                            // ContributorTemplate, while contributorList goes to the subscriber
                            // template instead.
                            return ((FrameworkElement)container).TryFindResource("ContributorTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.contributorList":
                        {
                            return ((FrameworkElement)container).TryFindResource("SubscriberTemplate") as DataTemplate;
                        }
                    // Description and the html kind both resolve to RichTextDescriptionTemplate.
                    // Discussion uses its own rich text template key.
                    case "com.ibm.team.workitem.kind.internal.description":
                        {
                            return ((FrameworkElement)container).TryFindResource("RichTextDescriptionTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.discussion":
                        {
                            return ((FrameworkElement)container).TryFindResource("RichTextDiscussionTemplate") as DataTemplate;
                        }
                    // Enumeration, access control, item and deliverable combos all share the
                    // enumeration template.
                    case "com.ibm.team.workitem.kind.enumeration":
                        {
                            return ((FrameworkElement)container).TryFindResource("EnumerationTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.accesscontrol.combo":
                        {
                            return ((FrameworkElement)container).TryFindResource("EnumerationTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.item.combo":
                        {
                            return ((FrameworkElement)container).TryFindResource("EnumerationTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.deliverable":
                        {
                            return ((FrameworkElement)container).TryFindResource("EnumerationTemplate") as DataTemplate;
                        }
                    // Estimate, time spent and time duration all resolve to
                    // TimeDurationTextBoxTemplate, so one template serves the three duration
                    // kinds.
                    case "com.ibm.team.apt.kind.internal.estimate":
                        {
                            return ((FrameworkElement)container).TryFindResource("TimeDurationTextBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.history":
                        {
                            return ((FrameworkElement)container).TryFindResource("HistoryTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.html":
                        {
                            return ((FrameworkElement)container).TryFindResource("RichTextDescriptionTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.integer":
                        {
                            return ((FrameworkElement)container).TryFindResource("IntegerAttributeTemplate") as DataTemplate;
                        }
                    // The lineSeparator, list, eSignature, separator, quickInformation and
                    // progress cases each return null, as approvals does. They render through
                    // WPF's default handling, not a keyed template.
                    case "com.ibm.team.workitem.kind.lineSeparator":
                        {
                            return null;
                        }
                    case "com.ibm.team.workitem.kind.internal.links":
                        {
                            return ((FrameworkElement)container).TryFindResource("LinksTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.list":
                        {
                            return null;
                        }
                    // The long, string, staticText and smallhtml kinds, plus editable text, all
                    // resolve to TextBoxTemplate. So smallhtml does not get the rich text template
                    // that the html kind uses.
                    case "com.ibm.team.workitem.kind.long":
                        {
                            return ((FrameworkElement)container).TryFindResource("TextBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.eSignature":
                        {
                            return null;
                        }
                    case "com.ibm.team.workitem.kind.processArea":
                        {
                            // A single process area and a process area list use separate template
                            // keys, ProcessAreaTemplate and ProcessAreaListTemplate.
                            return ((FrameworkElement)container).TryFindResource("ProcessAreaTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.processAreaList":
                        {
                            return ((FrameworkElement)container).TryFindResource("ProcessAreaListTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.quickInformation":
                        {
                            return null;
                        }
                    case "com.ibm.team.workitem.kind.radiogroup":
                        {
                            return ((FrameworkElement)container).TryFindResource("RadioGroupTemplate") as DataTemplate;
                        }
                    // The reference kind shares WorkItemListTemplate with workItemList. The single
                    // workItem kind uses WorkItemAttributeTemplate instead.
                    case "com.ibm.team.workitem.kind.reference":
                        {
                            return ((FrameworkElement)container).TryFindResource("WorkItemListTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.workflow.resolution":
                        {
                            // The workflow resolution kind and the workflow state kind further
                            // down use different templates, ResolutionTypeTemplate and
                            // StateActionTemplate.
                            return ((FrameworkElement)container).TryFindResource("ResolutionTypeTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.separator":
                        {
                            return null;
                        }
                    // Subscribers share SubscriberTemplate with the contributorList kind. Both
                    // therefore show a list of contributors through one template.
                    case "com.ibm.team.workitem.kind.internal.subscribers":
                        {
                            return ((FrameworkElement)container).TryFindResource("SubscriberTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.string":
                        {
                            return ((FrameworkElement)container).TryFindResource("TextBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.apt.kind.internal.progress":
                        {
                            return null;
                        }
                    case "com.ibm.team.workitem.kind.staticText":
                        {
                            return ((FrameworkElement)container).TryFindResource("TextBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.workflow.state":
                        {
                            return ((FrameworkElement)container).TryFindResource("StateActionTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.smallhtml":
                        {
                            return ((FrameworkElement)container).TryFindResource("TextBoxTemplate") as DataTemplate;
                        }
                    // Read-only timestamps are shown as plain text. Editable ones use the date
                    // picker.
                    case "com.ibm.team.workitem.kind.timestamp":
                        {
                            if (det.IsReadOnly)
                            {
                                return ((FrameworkElement)container).TryFindResource("TextBlockTemplate") as DataTemplate;
                            }

                            // An editable timestamp reaches this line and gets the month date
                            // picker template. A read-only one has already returned
                            // TextBlockTemplate above.
                            return ((FrameworkElement)container).TryFindResource("DateMonthPickerTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.apt.kind.internal.timespent":
                        {
                            return ((FrameworkElement)container).TryFindResource("TimeDurationTextBoxTemplate") as DataTemplate;
                        }
                    // Time duration, like estimate and time spent, uses the duration text box.
                    case "com.ibm.team.workitem.kind.timeDuration":
                        {
                            return ((FrameworkElement)container).TryFindResource("TimeDurationTextBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.text":
                        {
                            // The text kind follows the same read-only split as contributor and
                            // timestamp. An attribute with IsReadOnly true gets TextBlockTemplate,
                            // and otherwise TextBoxTemplate.
                            if (det.IsReadOnly)
                            {
                                return ((FrameworkElement)container).TryFindResource("TextBlockTemplate") as DataTemplate;
                            }

                            return ((FrameworkElement)container).TryFindResource("TextBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.teamarea":
                        {
                            // The team area kind always gets TextBlockTemplate, whatever
                            // IsReadOnly holds, so this case offers no editing template.
                            return ((FrameworkElement)container).TryFindResource("TextBlockTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.target":
                        {
                            // The target kind is shown through IterationTemplate. No other case in
                            // this switch uses that key.
                            return ((FrameworkElement)container).TryFindResource("IterationTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.internal.tags":
                        {
                            // Tags use TagBoxTemplate, a key that only this kind resolves to.
                            return ((FrameworkElement)container).TryFindResource("TagBoxTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.workItemList":
                        {
                            return ((FrameworkElement)container).TryFindResource("WorkItemListTemplate") as DataTemplate;
                        }
                    case "com.ibm.team.workitem.kind.workItem":
                        {
                            // This is the last case. Any kind not listed in this switch falls out
                            // of it to the null return below.
                            return ((FrameworkElement)container).TryFindResource("WorkItemAttributeTemplate") as DataTemplate;
                        }
                }
                // Any presentation kind that is unknown or null falls through to here and gets no
                // template.
                return null;
            }
        }
    }
}
