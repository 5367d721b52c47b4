/*
 * A work item tree node whose two flags, IsResolved and IsCurrent, drive its look. A change to
 * either flag rewrites the shared Overlay icon together with its own text styling: a strikethrough
 * decoration for resolved, and italic semibold font for current. Each appearance property raises a
 * change notification by name, so bound views refresh. The two flags write the same Overlay field,
 * so whichever changed last decides the icon. For example, after IsResolved and then IsCurrent are
 * set true, the current icon shows, and setting IsCurrent back to false leaves Overlay null.
 */
using System;
using com.ibm.team.foundation.ui;
using System.Windows;
using System.Windows.Media;

using System.Windows.Documents;
namespace com.ibm.team.workitem.ui.utils
{
    public abstract class AbstractWorkitemTreeItem : TreeItem
    {
        /// <summary>
        /// Changes only through IsResolved, which also updates the overlay and the decoration.
        /// </summary>
        private bool isResolved = false;

        private bool isCurrent = false;

        /// <summary>
        /// Null means no overlay icon is shown.
        /// </summary>
        private Uri overlay;

        /// <summary>
        /// Stays at the FontWeight default until IsCurrent is first changed or the setter is used.
        /// </summary>
        private FontWeight fontWeight;

        private FontStyle fontStyle;

        /// <summary>
        /// Null stands for "not set"; the FontColor getter reports black in that case.
        /// </summary>
        private Brush fontColor;

        /// <summary>
        /// Null means no decoration; it is strikethrough while the item is resolved.
        /// </summary>
        private TextDecorationCollection textDecoration;
     

        /// <summary>
        /// Each constructor only passes its arguments to TreeItem; all flags start false and no
        /// styling is applied until a flag changes.
        /// </summary>
        protected AbstractWorkitemTreeItem(string name, Uri icon, TreeItem parent) : base(name, icon, parent)
        {
            ///Do nothing
        }

        protected AbstractWorkitemTreeItem(string name, Uri icon, TreeItem parent, object handle) : base(name, icon, parent, handle)
        {
            ///Do nothing
        }

        protected AbstractWorkitemTreeItem(string name, Uri icon, TreeItem parent, bool? isTicked, object handle) : base(name, icon, parent, isTicked, handle)
        {
            ///Do nothing
        }

        protected AbstractWorkitemTreeItem(string name, Uri icon, TreeItem parent, string decorator, object handle) : base(name, icon, parent, decorator, handle)
        {
            ///Do nothing
        }
        protected AbstractWorkitemTreeItem(string name, Uri icon, TreeItem parent, bool? isTicked, string decorator, object handle) : base(name, icon, parent, isTicked, decorator, handle)
        {
            ///Do nothing
        }

        /// <summary>
        /// Get the resolved state
        /// </summary>
        public bool IsResolved
        {
            get
            {
                return this.isResolved;
            }
            set
            {
                // The guard skips equal values, so setting the same state raises no notifications
                // and leaves Overlay as it is.
                if(this.isResolved != value)
                {
                    this.isResolved = value;
                    // The overlay is set before the decoration, and each assignment raises its own
                    // notification.
                    this.Overlay = GetOverlayResolvedIcon(value);
                    this.TextDecoration = GetResolvedTextDecoration(value);
                }
            }
        }

        /// <summary>
        /// Get the current state
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                return this.isCurrent;
            }
            set
            {
                // Same guard as IsResolved: an unchanged value does nothing.
                if(this.isCurrent != value)
                {
                    this.isCurrent = value;
                    // Overwrites any resolved overlay, because both flags share this one field.
                    this.Overlay = GetOverlayCurrentIcon(value);
                    this.FontStyle = GetCurrentFontStyle(value);
                    this.FontWeight = GetCurrentFontWeight(value);
                }
            }
        }

        public Uri Overlay
        {
            get
            {
                return overlay;
            }
            set
            {
                // Unlike the flags, these setters notify even when the new value equals the old
                // one.
                this.overlay = value;
                this.OnPropertyChanged("Overlay");
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                return fontWeight;
            }
            set
            {
                this.fontWeight = value;
                this.OnPropertyChanged("FontWeight");
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return this.fontStyle;
            }
            set
            {
                this.fontStyle = value;
                this.OnPropertyChanged("FontStyle");
            }
        }

        public Brush FontColor
        {
            get
            {
                // Only the setter assigns fontColor, so an item that never had a colour set reads
                // as black.
                if(this.fontColor == null)
                {
                    return Brushes.Black;
                }
                
                return this.fontColor;
            }
            set
            {
                this.fontColor = value;
                this.OnPropertyChanged("FontColor");
            }
        }

        public TextDecorationCollection TextDecoration
        {
            get
            {
                return this.textDecoration;
            }
            set
            {
                this.textDecoration = value;
                this.OnPropertyChanged("TextDecoration");
            }
        }
     
        /// <summary>
        /// True gives strikethrough; false gives null, which removes any decoration.
        /// </summary>
        private TextDecorationCollection GetResolvedTextDecoration(bool value)
        {
            if(value)
            {
               return TextDecorations.Strikethrough;
            }
        
            return null;
        }

        private FontWeight GetResolvedFontWeight(bool value)
        {
            if (value)
            {
                return FontWeights.Thin;
            }
            else
            {
                return FontWeights.Normal;
            }
        }

        private FontStyle GetResolvedFontStyle(bool value)
        {
            if (value)
            {
                return FontStyles.Italic;
            }
            else
            {
                return FontStyles.Italic;
            }
        }

        private Brush GetCurrentFontColor(bool value)
        {
            if(value)
            {
                return Brushes.DeepSkyBlue;
            }
            else
            {
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Current items are shown in italic; otherwise the style is normal.
        /// </summary>
        private FontStyle GetCurrentFontStyle(bool value)
        {
            if (value)
            {
                return FontStyles.Italic;
            }
            else
            {
                return FontStyles.Normal;
            }
        }

        /// <summary>
        /// Current items are shown semibold; otherwise the weight is normal.
        /// </summary>
        private FontWeight GetCurrentFontWeight(bool value)
        {
            if (value)
            {
                return FontWeights.SemiBold;
            }
            else
            {
                return FontWeights.Normal;
            }
        }

        /// <summary>
        /// Resolves the named overlay image from the EnabledIcons folder through the image pool;
        /// false yields null so the overlay clears.
        /// </summary>
        private Uri GetOverlayResolvedIcon(bool value)
        {
            if (value)
            {
                return WorkItemImagePool.GetImageUri("resolve_ovr.gif", "EnabledIcons/") ;
            }

            return null;
        }

        private Uri GetOverlayCurrentIcon(bool value)
        {
            if (value)
            {
                return WorkItemImagePool.GetImageUri("current_ovr.gif", "EnabledIcons/");
            }

            return null;
        }
    }
}
