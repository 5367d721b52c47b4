/*
 * Contract for disposable objects that add items to a notification context menu and react when the
 * operating mode changes.
 */
using com.ibm.team.foundation.core.client;
using System;
using System.Windows.Forms;

namespace com.ibm.team.explorer.notification.menucontributions
{
    internal interface INotifcationMenuContribution : IDisposable
    {
        void ChangeMode(ModeOfOperation newMode);

        void AddContextMenuItems(ContextMenuStrip strip);
    }
}
