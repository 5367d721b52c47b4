/*
 * Builds the WPF layout for one section of a lightweight work item editor from a sequence of
 * attribute descriptors. CreateSectionControls walks the items and asks GetControlForAttribute to
 * turn each DetailsAttribute into an editor widget, chosen by its attribute id or presentation id.
 * Each widget that is a UserControl goes into an inner grid, with an optional caption either
 * beside it or above it. Each widget gets the shared message board. IsMandatoryAttribute checks
 * each widget's attribute against the editor data's required properties, and matching widgets are
 * returned to the caller. Attributes that get no widget are traced, and most of them also raise
 * the caller's unsupported-controls flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.widgets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace com.ibm.team.workitem.ui.editors.utils
{
    internal class LightWeightEditorUtil
    {

        /// <summary>
        /// Returns an outer grid that holds an optional bold header row and, below it, an inner
        /// grid of attribute captions and widgets. The count parameter only chooses the layout:
        /// above 1 it gives two columns (caption, widget) and allows captions; at 1 or less there
        /// are no captions and every widget stacks in one implicit column. Rows follow the
        /// enumeration order of itemControlItems, and items that are not DetailsAttribute are
        /// skipped. The mandatoryAttributes list is always new, so callers never receive null. A
        /// widget that is not a UserControl still gets the message board and may be listed as
        /// mandatory, but it is not placed in the grid.
        /// </summary>
        public static Grid CreateSectionControls(string label, bool showLabel, IEnumerable itemControlItems, int count, Boolean setMaxWidth,
            ref bool hasUnsupportedControls, OpenWorkItemEditorData data, TextBlock messageBoard, out List<IWorkItemEditorWidget> mandatoryAttributes)
        {
            // The standard background may come back null; in that case the section grid keeps its
            // default background.
            GradientBrush theBrush = WorkItemWidgetsWpfHelper.GetStandardBackground();
            // Passed by ref, so the caller's value is overwritten with false on every call and
            // only becomes true inside the loop.
            hasUnsupportedControls = false;
            mandatoryAttributes = new List<IWorkItemEditorWidget>();

            // Set when at least one placed widget has a vertical (non-horizontal) caption
            // orientation. In that case the row holding the inner grid gets star height, so the
            // section fills the space left over instead of sizing to its content.
            bool processed = false;

            Grid theSectionGrid = new Grid()
            {
                Name = "SectionGrid",
                Margin = new Thickness(1),
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            if (theBrush != null)
            {
                theSectionGrid.SetValue(Control.BackgroundProperty, theBrush);
            }

            if (showLabel)
            {
                // The header gets its own auto-height row; since this is the first row added,
                // Count - 1 puts the label in row 0.
                theSectionGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                Label theSectionLabel = new Label()
                {
                    Content = label,
                    Margin = new Thickness(1),
                    FontSize = 12,
                    FontWeight = FontWeights.Bold,
                    Foreground = System.Windows.Media.Brushes.SteelBlue,
                    BorderBrush = System.Windows.Media.Brushes.SteelBlue,
                    Background = WorkItemWidgetsWpfHelper.GetSectionlabelBackground()
                };
                theSectionLabel.SetValue(Control.BackgroundProperty, WorkItemWidgetsWpfHelper.GetSectionlabelBackground());

                Grid.SetRow(theSectionLabel, theSectionGrid.RowDefinitions.Count - 1);
                theSectionGrid.Children.Add(theSectionLabel);
            }

            // The inner grid that receives every caption and widget; it is placed in the outer
            // grid's last row at the end of the method.
            Grid theSectionItemsControl = new Grid()
            {
                Margin = new Thickness(1),
                Name = "sectionItemsControl",
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            // Two columns only for multi-item sections: column 0 sizes to the captions and column
            // 1 takes all remaining width for the widgets. With count of 1 or less no columns are
            // defined, so the Grid.SetColumn calls below never run.
            if (count > 1)
            {
                theSectionItemsControl.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                theSectionItemsControl.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
            // Each pass adds one or two rows to the inner grid, depending on caption orientation,
            // and places the caption and widget by the current row count.
            foreach (object item in itemControlItems)
            {
                DetailsAttribute theAttribute = item as DetailsAttribute;
                if (theAttribute != null)
                {
                    // A null result means the presentation has no widget here; the else branches
                    // below decide whether that counts as unsupported.
                    IWorkItemEditorWidget theAttributeWidget = GetControlForAttribute(theAttribute);
                    if (theAttributeWidget != null)
                    {
                        // Every widget in the section shares the caller's message board.
                        theAttributeWidget.MessageBoard = messageBoard;
                        // Membership is checked for every widget that is created, before knowing
                        // whether it can be placed in the grid.
                        if (IsMandatoryAttribute(data, theAttribute))
                        {
                            mandatoryAttributes.Add(theAttributeWidget);
                        }
                        UserControl userControl = null;
                        if (theAttributeWidget is UserControl)
                        {
                            userControl = theAttributeWidget as UserControl;
                        }

                        if (userControl != null)
                        {
                            // Captions are only built for multi-column sections with a non-empty
                            // label; every other case adds a plain widget row in the else
                            // branches.
                            if (count > 1 && !string.IsNullOrEmpty(theAttribute.Label))
                            {
                                if (theAttribute.IsLabelNeeded)
                                {
                                    // Tag carries the attribute id, so the caption can be matched
                                    // back to its attribute.
                                    TextBlock attributeLabelTextBlock = new TextBlock()
                                    {
                                        Text = theAttribute.Label,
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        TextWrapping = TextWrapping.Wrap,
                                        Focusable = false,
                                        Margin = new Thickness(5),
                                        Tag = theAttribute.Id,
                                        Foreground = System.Windows.Media.Brushes.SteelBlue
                                    };
                                    // Horizontal orientation puts the caption in column 0 of a new
                                    // auto row. No extra row is added, so the widget later lands
                                    // in column 1 of this same row. Example: starting from an
                                    // empty grid, the caption goes to (row 0, column 0) and the
                                    // widget to (row 0, column 1).
                                    if (theAttributeWidget.IsLabelOrientationHorizontal())
                                    {
                                        Grid.SetColumn(attributeLabelTextBlock, 0);
                                        if (setMaxWidth)
                                        {
                                            // With setMaxWidth the caption is capped at 100 pixels
                                            // so column 0 stays narrow; TextWrapping lets longer
                                            // captions wrap instead.
                                            attributeLabelTextBlock.MaxWidth = 100;
                                        }

                                        theSectionItemsControl.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                                        Grid.SetRow(attributeLabelTextBlock, theSectionItemsControl.RowDefinitions.Count - 1);
                                    }
                                    else
                                    {
                                        // Vertical orientation makes the caption span both columns
                                        // in its own auto row, with the widget on the next row.
                                        // Example: after one horizontal pair in row 0, this
                                        // caption takes row 1 (auto) and the widget row 2.
                                        Grid.SetColumn(attributeLabelTextBlock, 0);
                                        Grid.SetColumnSpan(attributeLabelTextBlock, 2);

                                        // Two rows are added here: an auto row for the caption,
                                        // then a default RowDefinition, which in WPF is one star,
                                        // so the widget below can stretch vertically.
                                        theSectionItemsControl.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                                        Grid.SetRow(attributeLabelTextBlock, theSectionItemsControl.RowDefinitions.Count - 1);

                                        // Add a row for the control
                                        theSectionItemsControl.RowDefinitions.Add(new RowDefinition());
                                        processed = true;
                                    }
                                    // The caption is added to the grid before the widget, and the
                                    // widget keeps a reference to it through LabelContainer.
                                    theSectionItemsControl.Children.Add(attributeLabelTextBlock);
                                    // Only widgets that received a caption here get LabelContainer
                                    // assigned; the others leave it untouched.
                                    theAttributeWidget.LabelContainer = attributeLabelTextBlock;
                                }
                                else
                                {
                                    // Add a row for the control
                                    theSectionItemsControl.RowDefinitions.Add(new RowDefinition());
                                }
                            }
                            else
                            {
                                // Add a row for the control
                                theSectionItemsControl.RowDefinitions.Add(new RowDefinition());
                            }

                            // These identifiers and the attribute itself are only assigned to
                            // widgets that are UserControls, that is, to widgets that are actually
                            // placed.
                            theAttributeWidget.AttributeIdentifier = theAttribute.Id;
                            theAttributeWidget.WidgetIdentifier = theAttribute.Type;
                            theAttributeWidget.ControlAttribute = theAttribute;
                            // Column placement only matters when two columns exist. A horizontal
                            // widget that needs a caption sits in column 1 beside it; every other
                            // widget spans both columns. If the label is empty, no caption is
                            // made, so column 0 of that row stays blank.
                            if (count > 1)
                            {
                                if (theAttributeWidget.IsLabelOrientationHorizontal() && theAttribute.IsLabelNeeded)
                                {
                                    // Pairs with the 100-pixel caption cap, so a captioned row
                                    // stays within the width limit set by setMaxWidth.
                                    if (setMaxWidth)
                                    {
                                        // give some room for the label
                                        userControl.MaxWidth = 300;
                                    }
                                    Grid.SetColumn(userControl, 1);
                                }
                                else
                                {
                                    Grid.SetColumn(userControl, 0);
                                    Grid.SetColumnSpan(userControl, 2);
                                }
                            }

                            // is the control tall enough to take up all the room we have?
                            if (!theAttributeWidget.IsLabelOrientationHorizontal())
                            {
                                processed = true;
                            }
                            else
                            {
                                // Horizontal widgets without an icon get a left margin of 19
                                // instead of 2; the other sides are the same in both cases.
                                userControl.Margin = theAttributeWidget.HasIconDisplay() ? new Thickness(2, 1, 3, 1) : new Thickness(19, 1, 3, 1);
                            }

                            // Count - 1 is the row added most recently. For a horizontal captioned
                            // widget that is the caption's row, and for every other case it is the
                            // widget's own star row.
                            Grid.SetRow(userControl, theSectionItemsControl.RowDefinitions.Count - 1);
                            theSectionItemsControl.Children.Add(userControl);
                        }
                    }
                    else if (!theAttribute.PresentationId.Equals("com.ibm.team.apt.kind.internal.plannedtime")
                        && !theAttribute.PresentationId.Equals("com.ibm.team.workitem.kind.lineSeparator"))
                    {
                        hasUnsupportedControls = true;
                        // The flag stays true for the rest of the loop once set; one unsupported
                        // attribute is enough.
                        RTCTrace.Msg(TraceLevel.Warning, "LightWeightEditorUtil :CreateSectionControls : Unable to add presentation for "
                            + theAttribute.Id + "with presentation id " + theAttribute.PresentationId);
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "LightWeightEditorUtil :CreateSectionControls : No presentation is provided for "
                            + theAttribute.Id + "with presentation id " + theAttribute.PresentationId);
                    }
                }
            }

            // Star height lets the inner grid take all remaining space when a vertical widget was
            // placed; otherwise an auto row makes the section only as tall as its content.
            theSectionGrid.RowDefinitions.Add(processed ? new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) } : new RowDefinition() { Height = GridLength.Auto });
            Grid.SetRow(theSectionItemsControl, theSectionGrid.RowDefinitions.Count - 1);

            // The inner grid is added last, after the header label, and sits in the final row just
            // defined.
            theSectionGrid.Children.Add(theSectionItemsControl);
            return theSectionGrid;
        }


        /// <summary>
        /// Maps one attribute to a new widget, or null when there is none. The attribute id
        /// "workItemType" is checked first and wins over any presentation id; every other attribute
        /// is matched by exact, case-sensitive comparison of PresentationId. Widgets for multi-line
        /// or list content stretch vertically, while single-line ones are centered. Most editable
        /// widgets take IsEnabled from IsReadOnly; widgets built without IsEnabled keep the WPF
        /// default of enabled.
        /// </summary>
        private static IWorkItemEditorWidget GetControlForAttribute(DetailsAttribute attribute)
        {
            // hardcode workItemType
            if (attribute.Id.Equals("workItemType"))
            {
                // The work item type widget is always disabled, whatever the attribute's
                // IsReadOnly value.
                return new EditorWorkItemTypeWidget()
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(1),
                    IsEnabled = false
                };
            }
            // A null PresentationId matches no case and falls to default, which returns null.
            switch (attribute.PresentationId)
            {
                // Attachments and approvals stretch vertically and do not set IsEnabled, so
                // IsReadOnly has no effect on them here.
                case "com.ibm.team.workitem.kind.internal.attachments":
                    return new EditorAttachmentWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.internal.approvals":
                    return new EditorApprovalWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.boolean":
                    return new EditorBooleanCheckBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.internal.category":
                    return new EditorCategoryComboWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                // The list checkbox presentation reuses the same boolean check box widget as the
                // boolean presentation.
                case "com.ibm.team.workitem.kind.list.checkbox":
                    return new EditorBooleanCheckBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.contributor":
                    // A read-only contributor is shown as a plain text block instead of a disabled
                    // combo, so read-only here changes the widget type rather than IsEnabled.
                    if (attribute.IsReadOnly)
                    {
                        return new EditorTextBlockWidget()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(1)
                        };
                    }
                    // The editable contributor combo does not set IsEnabled.
                    return new EditorContributorComboWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                // Contributor lists share the subscribers widget with the internal subscribers
                // presentation below.
                case "com.ibm.team.workitem.kind.contributorList":
                    return new EditorSubscribersWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.decimal":
                    return new EditorDecimalWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                // The description uses the same text box type as long and string values, but it
                // stretches its content vertically instead of centering.
                case "com.ibm.team.workitem.kind.internal.description":
                    return new EditorTextBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };
                case "com.ibm.team.workitem.kind.internal.discussion":
                    return new EditorDiscussionTreeViewWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.enumeration":
                    return new EditorComboBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.enumerationList":
                    return new EditorEnumerationListWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.enumerationListPicker":
                    return new EditorEnumerationListPickerWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                // Access control, item combo and deliverable presentations all share the plain
                // combo box used for enumerations.
                case "com.ibm.team.workitem.kind.accesscontrol.combo":
                case "com.ibm.team.workitem.kind.item.combo":
                case "com.ibm.team.workitem.kind.internal.deliverable":
                    return new EditorComboBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.apt.kind.internal.estimate":
                    return new EditorEstimateWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };
                case "com.ibm.team.workitem.kind.internal.history":
                    return new EditorHistoryWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.html":

                    // The HTML widget is the only one given a minimum height of 200 and an
                    // explicit HorizontalLabelOrientation setting, which the caller's layout reads
                    // through IsLabelOrientationHorizontal.
                    return new WrapContentTextAttributeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1),
                        MinHeight = 200,
                        IsEnabled = !attribute.IsReadOnly,
                        HorizontalLabelOrientation = true
                    };

                case "com.ibm.team.workitem.kind.integer":
                    return new EditorIntegerWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                // Null here is expected by the caller, which only traces line separators and does
                // not mark them unsupported.
                case "com.ibm.team.workitem.kind.lineSeparator":
                    return null;

                case "com.ibm.team.workitem.kind.internal.links":
                    return new EditorLinksAttributeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                // Unlike the line separator, a null for the list presentation makes the caller set
                // hasUnsupportedControls.
                case "com.ibm.team.workitem.kind.list":
                    return null;

                case "com.ibm.team.workitem.kind.long":
                    return new EditorTextBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                // The e-signature presentation uses the password widget, which is enabled or
                // disabled by IsReadOnly like the other editable fields.
                case "com.ibm.team.workitem.kind.eSignature":
                    return new EditorPassWordWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.processArea":
                    return new EditorProcessAreaWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };
                case "com.ibm.team.workitem.kind.processAreaList":
                    return new EditorProcessAreaListWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };
                // The quick information widget is the only one created without the 1-pixel margin.
                case "com.ibm.team.workitem.kind.internal.quickInformation":
                    return new EditorQuickInformationWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };

                case "com.ibm.team.workitem.kind.radiogroup":
                    return new EditorRadioGroupWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.reference":
                    return new EditorWorkItemWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.workflow.resolution":
                    return new EditorResolutionTypeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                // Separators also return null, and since the caller only exempts line separators,
                // this counts as unsupported.
                case "com.ibm.team.workitem.kind.separator":
                    return null;

                case "com.ibm.team.workitem.kind.internal.subscribers":
                    return new EditorSubscribersWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.string":
                    return new EditorTextBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.apt.kind.internal.progress":
                    return new EditorStoryProgressBarWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                // Static text and static rich text are always enabled, regardless of IsReadOnly.
                case "com.ibm.team.workitem.kind.staticText":
                    return new EditorStaticTextWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = true
                    };
                case "com.ibm.team.workitem.kind.staticRichText":
                    return new EditorStaticHtmlTextWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1),
                        IsEnabled = true
                    };

                case "com.ibm.team.workitem.kind.workflow.state":
                    return new EditorStateTypeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.smallhtml":
                    return new EditorSmallHTMLWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.timestamp":
                    // As with contributors, a read-only timestamp becomes a text block; the
                    // editable date picker does not set IsEnabled.
                    if (attribute.IsReadOnly)
                    {
                        return new EditorTextBlockWidget()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(1)
                        };
                    }
                    return new EditorDateMonthPickerWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.apt.kind.internal.timespent":
                    return new EditorTimeSpentWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };
                case "com.ibm.team.workitem.kind.timeDuration":
                    return new EditorDurationTextBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };


                case "com.ibm.team.workitem.kind.text":
                    // Read-only text is shown as a text block; the editable text widget stretches
                    // vertically and does not set IsEnabled.
                    if (attribute.IsReadOnly)
                    {
                        return new EditorTextBlockWidget()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(1)
                        };
                    }
                    return new EditorTextAttributeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                // Team area is always shown as a text block, whether or not it is read-only.
                case "com.ibm.team.workitem.kind.internal.teamarea":
                    return new EditorTextBlockWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.internal.target":
                    return new EditorTargetComboWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.internal.tags":
                    return new EditorTagTextBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                case "com.ibm.team.workitem.kind.workItemList":
                    return new EditorWorkItemListWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.workItem":
                    return new EditorWorkItemWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };


                case "com.ibm.team.apt.kind.internal.wiki":
                    return new EditorWikiTypeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.tpt.kind.internal.timeSheet":
                    return new EditorTimeSheetWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.item":
                    return new EditorItemTypeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.itemList":
                    return new EditorListAttributeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.apt.kind.internal.constraintdate":
                    return new EditorConstraintTimeWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.internal.valuesetcombo":
                    return new EditorValuesetComboWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.internal.valuesetpicker":
                    return new EditorValuesetPickerWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1)
                    };

                case "com.ibm.team.workitem.kind.stringList":
                    return new EditorStringListWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(1)
                    };

                // Cost values use the same single-line text box as long and string values.
                case "com.ibm.team.tpt.kind.cost":
                    return new EditorTextBoxWidget()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(1),
                        IsEnabled = !attribute.IsReadOnly
                    };

                // Any unknown presentation, planned time included, gets no widget; the caller then
                // decides whether to flag it as unsupported.
                default:
                    return null;
            }
        }


        /// <summary>
        /// Uses an exact, case-sensitive List.Contains on the attribute id. A null
        /// required-properties list yields false instead of an exception. The list is fetched again
        /// from data for every widget, so data must not be null.
        /// </summary>
        private static Boolean IsMandatoryAttribute(OpenWorkItemEditorData data, DetailsAttribute attribute)
        {
            List<string> requiredProperties = data.GetRequiredProperties();
            return requiredProperties != null && requiredProperties.Contains(attribute.Id);
        }


    }
}
