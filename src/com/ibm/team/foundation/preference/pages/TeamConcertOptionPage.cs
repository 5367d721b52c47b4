/*
 * Base for option pages that show a WPF control inside a Visual Studio DialogPage. A subclass
 * passes a control type, and each read of Window creates a fresh control of that type, links it to
 * the page and hosts it in an ElementHost. OnApply then asks the most recently created control to
 * save, and that control can veto the apply.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using System.ComponentModel;
using com.ibm.team.foundation.core.client;
using System.Windows.Forms.Integration;

using Microsoft.Win32;
using com.ibm.team.foundation.preference.ui;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.preference.pages
{
    public abstract class TeamConcertOptionPage : DialogPage
    {
        Type userControlType;
        OptionPageUserControl userControl;

        /// <summary>
        /// userControlType must derive from OptionPageUserControl and have a public parameterless
        /// constructor, because Activator.CreateInstance builds it.
        /// </summary>
        protected TeamConcertOptionPage(Type userControlType)
        {
            this.userControlType = userControlType;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                this.userControl = Activator.CreateInstance(userControlType) as OptionPageUserControl;
                // The link is made before the host is returned, so the page is already set when
                // the control's Loaded event runs InitializeUIOnOpen.
                userControl.SetOptionPage(this);
                // Create a new window with wpf control
                ElementHost host = new System.Windows.Forms.Integration.ElementHost();
                host.Child = userControl;
                host.Location = new System.Drawing.Point(0, 0);
                host.Dock = System.Windows.Forms.DockStyle.Fill;

                return host;
            }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // Only a real Apply with a created control saves. If OnSave returns false, the apply
            // becomes CancelNoNavigate and base.OnApply is skipped.
            if ((userControl != null) && (e.ApplyBehavior == ApplyKind.Apply))
            {
                bool saveSucceeded = userControl.OnSave();
                if (!saveSucceeded)
                {
                    // cancels the save
                    e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                    return;
                }
            }
            // Otherwise, nothing to do once we're done here
            base.OnApply(e);
        }
    }
}
