/*
 * Represents one entry in a links tree and carries the font weight, style, color, text decoration
 * and overlay icon that the view binds to. Each styling setter raises a property-change
 * notification. At construction the wrapped object is checked for a closed state group. A closed
 * item sets IsResolved, which switches the text to strikethrough and sets a resolve overlay icon.
 * Setting IsResolved back to false clears both. Hover data starts as null.
 */
using System;
using System.Drawing;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.richhover;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.common.workflow;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.editors.data
{
    /// <summary>
    /// The EditorLinksTreeItem default data treeitem object used in Links compoments like LinksTreeViewComponent.
    /// Please note this is different from LinksTreeItem used in properties dialog.
    /// </summary>
    public class EditorLinksTreeItem : TreeItem
    {
        private FontWeight fontWeight;
        private System.Windows.FontStyle fontStyle;
        private Brush fontColor;
        private TextDecorationCollection textDecoration;
        private Uri linkUri;
        private bool isResolved;
        private Uri overlay;
        public RichHoverData HoverData { get; set; }

        public EditorLinksTreeItem(string displayName, Uri icon, TreeItem parent) : this(displayName, icon, null, parent, null) { }

        public EditorLinksTreeItem(string displayName, Uri icon, Uri webUri, TreeItem parent) : this(displayName, icon, webUri, parent, null) { }

        public EditorLinksTreeItem(string displayName, Uri icon, Uri webUri, TreeItem parent, object ohandle)
            : base(displayName, icon, parent, ohandle)
        {
            //not supported in lightweight editor
            this.HoverData = null;
            this.linkUri = webUri;
            // Runs after the base constructor, so isResolved is still false here. Only a closed
            // work item passes the setter's change check and triggers the decoration and overlay
            // updates.
            this.IsResolved = GetResolvedStatus(ohandle);
        }

        public FontWeight FontWeight                  
        {
            get
            {
                return fontWeight;
            }
            set
            {
                fontWeight = value;
                this.OnPropertyChanged("FontWeight");
            }
        }

        public System.Windows.FontStyle FontStyle
        {
            get
            {
                return fontStyle;
            }
            set
            {
                fontStyle = value;
                this.OnPropertyChanged("FontStyle");
            }
        }

        public Brush FontColor
        {
            get
            {
                // Falls back to black when no brush has been set, so the binding never receives a
                // null color.
                return fontColor ?? Brushes.Black;
            }
            set
            {
                fontColor = value;
                this.OnPropertyChanged("FontColor");
            }
        }

        public TextDecorationCollection TextDecoration
        {
            get
            {
                return textDecoration;
            }
            set
            {
                textDecoration = value;
                this.OnPropertyChanged("TextDecoration");
            }
        }

        public Uri LinkUri
        {
            get
            {
                return linkUri;
            }
            set
            {
                // Unlike the styling setters, this setter raises no property-change notification.
                linkUri = value;
            }
        }

        public bool IsResolved
        {
            get
            {
                return isResolved;
            }
            set
            {
                // Assigning the current value again does nothing: the decoration and overlay are
                // not reassigned and no notifications are raised.
                if (this.isResolved != value)
                {
                    this.isResolved = value;
                    this.TextDecoration = GetResolvedTextDecoration(value);
                    this.Overlay = GetOverlayResolvedIcon(value);
                }
            }
        }

        public Uri Overlay
        {
            get
            {
                return this.overlay;
            }
            set
            {
                this.overlay = value;
                this.OnPropertyChanged("Overlay");
            }
        }

        /**
        * Get work item closed state to display strikethrough text in Link section.
        */
        private TextDecorationCollection GetResolvedTextDecoration(bool value)
        {
            if (value)
            {
                return TextDecorations.Strikethrough;
            }

            //toggling the attribute, since we apply the strikethrough at parent element
            return null;
        }

        /**
         * Get work item resolved status for icon overlay.
         */
        private bool GetResolvedStatus(object ohandle)
        {
            bool resolved = false;

            // Any object that is not a WorkItemDisplayWrapper, including null, is treated as
            // unresolved.
            if(ohandle is WorkItemDisplayWrapper)
            {
                WorkItemDisplayWrapper workItem = ohandle as WorkItemDisplayWrapper;

                try
                {
                    // Only a non-null state group with a positive integer value is compared with
                    // the closed-states group; any other value leaves the result false. An
                    // exception while reading the state group is traced and also leaves the result
                    // false.
                    if ((workItem.StateGroup != null) && ((int)workItem.StateGroup > 0))
                    {
                        if (workItem.StateGroup.Equals(WorkFlowInfo.CLOSED_STATES))
                        {
                            resolved = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "EditorLinksTreeItem:GetResolvedStatus - " + e.Message);
                }
            }

            return resolved;
        }

        /**
         * Get icon overlay resolve gif image to display.
         */
        private Uri GetOverlayResolvedIcon(bool value)
        {
            if (value)
            {
                // Looks up the resolve overlay image by name in the work item image pool's
                // enabled-icons folder.
                return WorkItemImagePool.GetImageUri("resolve_ovr.gif", "EnabledIcons/");
            }

            return null;
        }
    }
}
