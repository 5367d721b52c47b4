/*
 * A favorites tree node that carries its favorites type and keeps its sort key in step with its
 * name. It calls FavoritesUtil.SetSortAttribute when constructed and again on every name change.
 * The base always gets a null icon; the icon overload sets Icon only after the main constructor
 * has run.
 */
using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;


namespace com.ibm.team.process.ui.favorites
{
    public class FavoritesTreeViewItem : TreeItem
    {
        public TATreeItemType Type { get; private set; }
        public FavoritesTreeViewItem(string name, TATreeItemType type,
                                    TreeItem parent, object handle)
            : base(name, null, parent, handle)
        {
            Type = type;
            this.Overlay1 = null;
            // Type must be assigned before this call, because SetSortAttribute chooses the group
            // prefix from it.
            FavoritesUtil.SetSortAttribute(this);
        }

        public FavoritesTreeViewItem(string name, TATreeItemType type, Uri icon,
                                    TreeItem parent, object handle)
            : this(name, type, parent, handle) {
            this.Icon = icon;
        }

        protected override void NameChanged()
        {
            FavoritesUtil.SetSortAttribute(this);
        }

        public Uri Overlay1
        {
            get;
            set;
        }
      }
}
