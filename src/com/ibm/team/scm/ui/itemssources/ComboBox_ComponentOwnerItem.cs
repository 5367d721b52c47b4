/*
 * Wraps an owner for display in a combo box, exposing its display name, the owner itself and an
 * image URI resolved from its icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository;
using ComboBox = System.Windows.Controls.ComboBox;



namespace com.ibm.team.scm.ui.itemssources
{
    public class ComboBox_ComponentOwnerItem
    {
        private OwnerData handle;
        private string name;
        private Uri icon;

        /// <summary>
        /// Name and icon are read from the owner once here, and the properties return those
        /// captured values; a null owner throws on the first line.
        /// </summary>
        public ComboBox_ComponentOwnerItem(OwnerData handle)
        {
            this.name = handle.DisplayName;
            this.handle = handle;
            this.icon = SCMImageCollection.GetImageUri(handle.Icon);
        }

        public string Name {
            get {
                return name;
            }
        }

        public OwnerData Handle {
            get {
                return handle;
            }
        }

        public Uri Icon {
            get {
                return icon;
            }
        }
    }
}
