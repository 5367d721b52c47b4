/*
 * Backs a preferences panel. The constructor fills the tab headers, group headers and check box
 * captions with localized strings, builds the trace level and language combo items, wires the
 * deliver-on-check-in handlers, and then loads the stored values into the controls.
 * SavePreferences copies the control states back onto the default preference manager and asks it
 * to persist them. The unlock-after-delivering box is tied to the deliver box: it is enabled only
 * while delivery is checked, and it is cleared whenever delivery toggles. The language choice is
 * also written to the manager as soon as the selection changes, before any save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.msscci.common.ui.dialogs;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.Win32;
using Microsoft;

// Prefix Declaration
using MsScciPreferenceManagerImpl = com.ibm.team.msscci.common.@internal.preferences.MsScciPreferenceManager;

namespace com.ibm.team.msscci.common.ui.usercontrols
{
  public partial class MsScciPreferenceControl : UserControl
  {
    private const String ENGLISH = "English";

    // instance of the preference manager
    private MsScciPreferenceManagerImpl prefManager;

    /// <summary>
    /// Localized caption for the follow-Windows entry, used both as a combo item and as the item
    /// selected when loading.
    /// </summary>
    private readonly String sameAsWindows;

    public MsScciPreferenceControl()
    {
      // Must run first, because every named control touched below is created by the generated
      // component initialization.
      InitializeComponent();
      this.sameAsWindows = JazzScmScciResourcesUtil.SameAsWindows;
      this.prefManager = MsScciPreferenceManagerImpl.DefaultInstance;
      #region Language tab

      this.scmPrefTab.Header = JazzScmScciResourcesUtil.Source_Control;
      this.miscPrefTab.Header = JazzScmScciResourcesUtil.Miscellaneous;

      #region Check out groups
      this.checkoutOptionGroup.Header = JazzScmScciResourcesUtil.CheckOutPreferences_Header;
      this.checkout_LockFile.Content = JazzScmScciResourcesUtil.CheckOutPreferences_LockFile;

      this.checkinOptionGroup.Header = JazzScmScciResourcesUtil.CheckInPreferences_Header;
      this.checkin_DeliverChanges.Content = JazzScmScciResourcesUtil.CheckInPreferences_DeliverChanges;
      this.checkin_UnlockFileAfterDelivering.Content = JazzScmScciResourcesUtil.CheckInPreferences_UnlockFileAfterDelivering;
      this.associateWorkItem.Content = JazzScmScciResourcesUtil.AssociateWorkitemPreference;

      this.undoCheckoutOptionGroup.Header = JazzScmScciResourcesUtil.UndoCheckoutPreferences_Header;
      this.undoCheckout_UnlockFile.Content = JazzScmScciResourcesUtil.UndoCheckoutPreferences_UnlockFile;

      this.pendingChangesOptionGroup.Header = JazzScmScciResourcesUtil.PendingChangesPreferences;
      this.pendingChanges_AutoStartPendingChanges.Content = JazzScmScciResourcesUtil.PendingChangesPreferences_AutoStart;

      #endregion

      #region Get Option Groups
      this.getOptionGroup.Header = JazzScmScciResourcesUtil.GetPreferences_GroupTitle;
      this.get_OverwriteLocals.Content = JazzScmScciResourcesUtil.GetPreferences_OverwriteLocalsPref;

      this.removeOptionGroup.Header = JazzScmScciResourcesUtil.Remove_Preferences;
      this.remove_KeepLocals.Content = JazzScmScciResourcesUtil.RemovePreference_KeepLocals;
      this.remove_DeliverFiles.Content = JazzScmScciResourcesUtil.RemovePreference_DeliverFiles;

      this.renameOptionGroup.Header = JazzScmScciResourcesUtil.Rename_Preferences;
      this.rename_KeepLocals.Content = JazzScmScciResourcesUtil.RenamePreference_KeepLocals;
      this.rename_DeliverFiles.Content = JazzScmScciResourcesUtil.RenamePreference_DeliverFiles;
      #endregion

      #region miscellaneous option groups

      this.miscellaneousOptionGroup.Header = JazzScmScciResourcesUtil.Miscellaneous;
      this.miscellaneous_fetchPropertiesFromServer.Content = JazzScmScciResourcesUtil.Miscellaneous_AlwaysFetchPropertiesFromServer;

      this.compareToolsGroup.Header = JazzScmScciResourcesUtil.CompareToolsDialogTitle;
      this.compareTools.Inlines.Add(JazzScmScciResourcesUtil.ConfigureCompareTools);

      this.languageGroup.Header = JazzScmScciResourcesUtil.LanguageSettingTitle;
      #endregion

      this.labelGlobalTraceLevel.Content = JazzScmScciResourcesUtil.Global + " " + JazzScmScciResourcesUtil.Trace_Level;

      this.comboGlobalTraceLevel.Items.Clear();
      // Each item stores the enum value itself as Content, so loading and saving cast Content back
      // to TraceLevel instead of parsing display text; the order here is the order shown in the
      // list.
      foreach (var level in new TraceLevel[]{ TraceLevel.Error, TraceLevel.Info, TraceLevel.Off, TraceLevel.Verbose, TraceLevel.Warning }) {
        var item = new System.Windows.Controls.ComboBoxItem();
        item.Content = level;
        this.comboGlobalTraceLevel.Items.Add(item);
      }
      
      #endregion

      // Plain strings are added, so SelectedItem and SelectedValue are the strings themselves and
      // can be compared directly with ENGLISH.
      this.languageCombo.Items.Add(sameAsWindows);
      this.languageCombo.Items.Add(ENGLISH);
      
      // The handlers are attached before loading, so setting the deliver box during loading raises
      // them too; the loader sets the unlock box afterwards to override their reset.
      this.checkin_DeliverChanges.Checked += checkin_DeliverChanges_Checked;
      this.checkin_DeliverChanges.Unchecked += checkin_DeliverChanges_Unchecked;

      InitializeStatusFromPreferences();
    }

    public void SavePreferences()
    {
      // GetValueOrDefault(false) stores an indeterminate (null) check box state as false.
      prefManager.SccPreferences.LockFileOnCheckout = checkout_LockFile.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.DeliverChangesOnCheckIn = checkin_DeliverChanges.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.UnlockFileOnDeliver = checkin_UnlockFileAfterDelivering.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.UnlockFileOnUndoCheckout = undoCheckout_UnlockFile.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.AutoOpenPendingChanges = pendingChanges_AutoStartPendingChanges.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.AssociateWorkitemOnCheckIn = associateWorkItem.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.GetOverwriteLocal = get_OverwriteLocals.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.KeepLocalFileAfterRemove = remove_KeepLocals.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.DeliverFilesAfterRemove = remove_DeliverFiles.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.KeepLocalFileAfterRename = rename_KeepLocals.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.DeliverFilesAfterRename = rename_DeliverFiles.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.MiscAlwaysFetchPropertiesFromServer = miscellaneous_fetchPropertiesFromServer.IsChecked.GetValueOrDefault(false);
      prefManager.SccPreferences.GlobalTraceLevel = getGlobalTraceLevel();
      // Only an exact English selection turns off the Windows language; the same-as-Windows entry
      // or no selection at all (null) saves true.
      if (this.languageCombo.SelectedValue is string && ENGLISH.Equals(this.languageCombo.SelectedValue)) {
          prefManager.LanguagePreference.UseWinLanguageForUI = false;
      } else {
          prefManager.LanguagePreference.UseWinLanguageForUI = true;
      }

      // Called last, so the manager persists the full set of values just copied.
      prefManager.SavePreferences();
    }

    private void InitializeStatusFromPreferences()
    {
      checkout_LockFile.IsChecked = prefManager.SccPreferences.LockFileOnCheckout;
      checkin_DeliverChanges.IsChecked = prefManager.SccPreferences.DeliverChangesOnCheckIn;
      // Example: stored deliver true and unlock true. Setting the deliver box raises Checked,
      // which enables the unlock box but clears it, and this branch then reapplies true. With
      // deliver false, the box may already be unchecked, so Unchecked does not fire; that is why
      // the else branch clears and disables explicitly.
      if (checkin_DeliverChanges.IsChecked == true)
      {
        checkin_UnlockFileAfterDelivering.IsEnabled = true;
        checkin_UnlockFileAfterDelivering.IsChecked = prefManager.SccPreferences.UnlockFileOnDeliver;
      }
      else
      {
        checkin_UnlockFileAfterDelivering.IsChecked = false;
        checkin_UnlockFileAfterDelivering.IsEnabled = false;
      }
      undoCheckout_UnlockFile.IsChecked = prefManager.SccPreferences.UnlockFileOnUndoCheckout;
      pendingChanges_AutoStartPendingChanges.IsChecked = prefManager.SccPreferences.AutoOpenPendingChanges;
      associateWorkItem.IsChecked = prefManager.SccPreferences.AssociateWorkitemOnCheckIn;
      get_OverwriteLocals.IsChecked = prefManager.SccPreferences.GetOverwriteLocal;
      remove_KeepLocals.IsChecked = prefManager.SccPreferences.KeepLocalFileAfterRemove;
      remove_DeliverFiles.IsChecked = prefManager.SccPreferences.DeliverFilesAfterRemove;
      rename_KeepLocals.IsChecked = prefManager.SccPreferences.KeepLocalFileAfterRename;
      rename_DeliverFiles.IsChecked = prefManager.SccPreferences.DeliverFilesAfterRename;
      miscellaneous_fetchPropertiesFromServer.IsChecked = prefManager.SccPreferences.MiscAlwaysFetchPropertiesFromServer; 
      
      TraceLevel traceLevel = prefManager.SccPreferences.GlobalTraceLevel;
      // Scans every item and selects the one whose boxed enum equals the stored level. If none
      // matches, the combo stays unselected and getGlobalTraceLevel later falls back to the
      // default.
      for(int i = 0 ; i < comboGlobalTraceLevel.Items.Count ; i++){
        var item = comboGlobalTraceLevel.Items[i] as ComboBoxItem;
        if(item != null && item.Content != null && traceLevel == (TraceLevel)item.Content){
          comboGlobalTraceLevel.SelectedItem = item;
        }
      }

      // Mirrors the save rule: true shows the same-as-Windows entry, and false shows English.
      if (prefManager.LanguagePreference.UseWinLanguageForUI == true)
      {
        languageCombo.SelectedItem = sameAsWindows;
      }
      else
      {
        languageCombo.SelectedItem = ENGLISH;

      }
    }

    
    /// <summary>
    /// Opens the compare tools editor through ShowModalDialog, passing this control to its
    /// constructor.
    /// </summary>
    private void compareToolsClick(Object sender, RoutedEventArgs e)
    {
      CompareTools userControl = new CompareTools(this);
      WPFUtil.ShowModalDialog(userControl);
    }

    /// <summary>
    /// Applies the same rule as SavePreferences the moment the selection changes, so the manager's
    /// language flag is updated even before a save.
    /// </summary>
    private void languageCombo_SelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
        if (this.languageCombo.SelectedValue is string && ENGLISH.Equals(this.languageCombo.SelectedValue))
        {
            prefManager.LanguagePreference.UseWinLanguageForUI = false;
        }
        else
        {
            prefManager.LanguagePreference.UseWinLanguageForUI = true;
        }
    }

    /// <summary>
    /// Returns the boxed enum of the selected item. With no selection, or with an item that has no
    /// content, the preference class default is returned instead.
    /// </summary>
    private TraceLevel getGlobalTraceLevel()
    {
        TraceLevel traceLevel = MsScciSccPreferences.DEFAULT_PREFERENCE_MISCELLANEOUS_GLOBALTRACELEVEL;

        var selectedItem = comboGlobalTraceLevel.SelectedItem as ComboBoxItem;
        if (selectedItem != null && selectedItem.Content != null)
        {
            traceLevel = (TraceLevel)selectedItem.Content;
        }

        return traceLevel;
    }

    /// <summary>
    /// Delivery was just turned on, so the unlock option becomes available but starts unchecked and
    /// the user must opt in again.
    /// </summary>
    void checkin_DeliverChanges_Checked(object sender, RoutedEventArgs e)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose,"checkin_DeliverChanges_Checked");
      checkin_UnlockFileAfterDelivering.IsEnabled = true;
      checkin_UnlockFileAfterDelivering.IsChecked = false;
    }

    /// <summary>
    /// The box is cleared before it is disabled so that a disabled box cannot keep a true value
    /// that SavePreferences would store.
    /// </summary>
    void checkin_DeliverChanges_Unchecked(object sender, RoutedEventArgs e)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "checkin_DeliverChanges_Unchecked");
      checkin_UnlockFileAfterDelivering.IsChecked = false;
      checkin_UnlockFileAfterDelivering.IsEnabled = false;
    }
  }
}
