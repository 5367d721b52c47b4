/*
 * Properties marked Visible are the ones DialogPage loads and saves; those marked Hidden are
 * derived values for the control's tool list and radio groups. The UseExternal* and
 * *FilterInstruction setters raise PropertyChanged for the matching Is*FilterEnabled flag, so the
 * control can enable or disable the filter box. Window creates the hosted control, and OnActivate
 * and OnApply reach it through the host field to initialize it and to validate it before saving.
 * PreOpen and Save let callers outside the dialog reload or store the settings.
 */
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.util;
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace com.ibm.team.scm.ui.options
{
    /// <summary>
    /// Options page for the external compare and merge tool. The page itself is the current tool
    /// and the compare configuration: the WPF control binds to it through DataContext, and
    /// OpenCompareEditor reads it through IExternalCompareOptions.
    /// </summary>
    [Guid("73FD1290-C13C-497E-8F5E-5F25C029E0BA")]
    public class ExternalCompareOptionsPage : DialogPage, IExternalCompareOptions, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by the Window getter, so it is null until the dialog has asked for the page's
        /// window; OnActivate and OnApply skip the control while it is null.
        /// </summary>
        private ElementHost host;

        /// <summary>
        /// A backing field, so that the Name setter can run the known-tool lookup.
        /// </summary>
        private string name;
        private bool useExternalEditor;
        /// <summary>
        /// Starting at ALWAYS keeps IsExternalEditorFilterEnabled false until a filtered choice is
        /// made.
        /// </summary>
        private int externalEditorFilterInstruction = ExternalCompareToolPreferences.ALWAYS;
        private bool useExternalAuto;
        private int externalAutoFilterInstruction = ExternalCompareToolPreferences.ALWAYS;

        /// <summary>
        /// Raised only for IsExternalEditorFilterEnabled and IsExternalAutoFilterEnabled; other
        /// properties change without notice.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The page starts with the custom tool and no external editor or auto-merge, until the
        /// stored settings are loaded.
        /// </summary>
        public ExternalCompareOptionsPage()
        {
            IExternalCompareTool defaultTool = new CustomToolPreferences();
            // Name's setter runs while DisplayName is still null, so it sets DisplayName either
            // from a matching known tool or to the name itself. SupportsCompare is then set again
            // from the custom tool on the next line.
            Name = defaultTool.Name;
            SupportsCompare = defaultTool.SupportsCompare;
            TwoWayExecutable = defaultTool.TwoWayExecutable;
            TwoWayLocalArguments = defaultTool.TwoWayLocalArguments;
            TwoWayRemoteArguments = defaultTool.TwoWayRemoteArguments;
            SupportsThreeWayCompare = defaultTool.SupportsThreeWayCompare;
            ThreeWayExecutable = defaultTool.ThreeWayExecutable;
            ThreeWayArguments = defaultTool.ThreeWayArguments;
            SupportsAuto = defaultTool.SupportsAuto;
            AutoExecutable = defaultTool.AutoExecutable;
            AutoArguments = defaultTool.AutoArguments;
            // Filters start as empty strings, not null.
            ExternalEditorFilter = String.Empty;
            ExternalAutoFilter = String.Empty;
            CompareProperties = ExternalCompareToolPreferences.COMPARE_PROPERTIES_ALWAYS;
        }

        #region IExternalCompareTool: the current tool, stored

        /// <summary>
        /// The tool's name. Choosing a known tool also takes its display name and whether it can
        /// compare; a name no known tool has keeps both as they are.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // The page itself is passed as the tool to look up; getting the page back is
                // treated as no known tool having this name.
                IExternalCompareTool knownTool = ExternalCompareTools.GetDefaultTool(this);
                if (knownTool != this)
                {
                    DisplayName = knownTool.DisplayName;
                    SupportsCompare = knownTool.SupportsCompare;
                }
                else if (DisplayName == null)
                {
                    // Example: a name that matches no known tool, with no display name yet,
                    // becomes its own display name. An existing display name is kept, even when
                    // the name changes.
                    DisplayName = value;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DisplayName { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SupportsCompare { get; set; }

        /// <summary>
        /// Executables and arguments are stored as typed; the control checks them on apply, through
        /// UpdateSource.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TwoWayExecutable { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TwoWayLocalArguments { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TwoWayRemoteArguments { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SupportsThreeWayCompare { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ThreeWayExecutable { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ThreeWayArguments { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SupportsAuto { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string AutoExecutable { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string AutoArguments { get; set; }

        #endregion

        #region IExternalCompareConfiguration, stored

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseExternalEditor
        {
            get { return useExternalEditor; }
            set
            {
                useExternalEditor = value;
                // Turning the editor on or off can flip the filter flag, so the control is told.
                // ExternalEditorNever and the other choices of its group also change, but they
                // raise nothing.
                OnPropertyChanged("IsExternalEditorFilterEnabled");
            }
        }

        /// <summary>
        /// One of ExternalCompareToolPreferences.ALWAYS, WHEN_MATCHES_FILTER and
        /// WHEN_DOES_NOT_MATCH_FILTER: how ExternalEditorFilter chooses the files the tool opens.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ExternalEditorFilterInstruction
        {
            get { return externalEditorFilterInstruction; }
            set
            {
                externalEditorFilterInstruction = value;
                // Example: with the editor on, moving from ALWAYS to WHEN_MATCHES_FILTER turns
                // IsExternalEditorFilterEnabled from false to true.
                OnPropertyChanged("IsExternalEditorFilterEnabled");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ExternalEditorFilter { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseExternalAuto
        {
            get { return useExternalAuto; }
            set
            {
                useExternalAuto = value;
                // Mirrors UseExternalEditor for auto-merge and raises only the auto filter flag.
                OnPropertyChanged("IsExternalAutoFilterEnabled");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ExternalAutoFilterInstruction
        {
            get { return externalAutoFilterInstruction; }
            set
            {
                externalAutoFilterInstruction = value;
                OnPropertyChanged("IsExternalAutoFilterEnabled");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ExternalAutoFilter { get; set; }

        /// <summary>
        /// "always", "never" or "prompt" (ExternalCompareToolPreferences.COMPARE_PROPERTIES_*).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string CompareProperties { get; set; }

        #endregion

        #region Values the page control binds to

        /// <summary>
        /// The known tools, with this page's tool in place of the known tool of the same name.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<IExternalCompareTool> Tools
        {
            // Asks ExternalCompareTools on each read and passes the page, so the page's values
            // stand in for the known tool of the same name.
            get { return ExternalCompareTools.GetList(this); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IExternalCompareTool SelectedTool
        {
            // Always the page itself, the same object that stands in Tools, so a list bound to
            // both shows the current tool as selected.
            get { return this; }
        }

        // The four choices of a radio group: a choice set to true becomes the setting; the false
        // the other buttons of the group write back is ignored.

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalEditorNever
        {
            get { return !UseExternalEditor; }
            // Choosing Never clears only UseExternalEditor; the filter instruction is kept, so it
            // still holds the last filtered choice.
            set { if (value) UseExternalEditor = false; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalEditorAlways
        {
            get { return UseExternalEditor && ExternalEditorFilterInstruction == ExternalCompareToolPreferences.ALWAYS; }
            // Example: after choosing Always, ExternalEditorAlways reads true, and the Never,
            // filter and all-but-filter getters read false.
            set { if (value) SetExternalEditor(ExternalCompareToolPreferences.ALWAYS); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalEditorUseForFilter
        {
            get { return UseExternalEditor && ExternalEditorFilterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER; }
            set { if (value) SetExternalEditor(ExternalCompareToolPreferences.WHEN_MATCHES_FILTER); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalEditorUseForAllButFilter
        {
            get { return UseExternalEditor && ExternalEditorFilterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER; }
            set { if (value) SetExternalEditor(ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER); }
        }

        /// <summary>
        /// The filter applies only when the external editor is used for some of the files.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExternalEditorFilterEnabled
        {
            // Example: the editor on with WHEN_DOES_NOT_MATCH_FILTER gives true; the editor on
            // with ALWAYS, or the editor off with any instruction, gives false.
            get { return UseExternalEditor && ExternalEditorFilterInstruction != ExternalCompareToolPreferences.ALWAYS; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalAutoNever
        {
            get { return !UseExternalAuto; }
            // The same shape as the editor group, over UseExternalAuto and
            // ExternalAutoFilterInstruction.
            set { if (value) UseExternalAuto = false; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalAutoAlways
        {
            get { return UseExternalAuto && ExternalAutoFilterInstruction == ExternalCompareToolPreferences.ALWAYS; }
            set { if (value) SetExternalAuto(ExternalCompareToolPreferences.ALWAYS); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalAutoUseForFilter
        {
            get { return UseExternalAuto && ExternalAutoFilterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER; }
            set { if (value) SetExternalAuto(ExternalCompareToolPreferences.WHEN_MATCHES_FILTER); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExternalAutoUseForAllButFilter
        {
            get { return UseExternalAuto && ExternalAutoFilterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER; }
            set { if (value) SetExternalAuto(ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExternalAutoFilterEnabled
        {
            get { return UseExternalAuto && ExternalAutoFilterInstruction != ExternalCompareToolPreferences.ALWAYS; }
        }

        #endregion

        /// <summary>
        /// UseExternalEditor is set before the instruction, so listeners hear
        /// IsExternalEditorFilterEnabled twice, and the first time the old instruction is still in
        /// place.
        /// </summary>
        private void SetExternalEditor(int filterInstruction)
        {
            UseExternalEditor = true;
            ExternalEditorFilterInstruction = filterInstruction;
        }

        private void SetExternalAuto(int filterInstruction)
        {
            // The same order and double notification as SetExternalEditor.
            UseExternalAuto = true;
            ExternalAutoFilterInstruction = filterInstruction;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means that a handler removed between the null check and
            // the call cannot turn the call into a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Reads the stored settings again before a compare opens, so a change saved by another
        /// page that shares these options is used.
        /// </summary>
        public void PreOpen()
        {
            // Overwrites the page's stored properties with the saved values, which discards any
            // edit on the page that has not been applied.
            LoadSettingsFromStorage();
        }

        /// <summary>
        /// Stores the settings without going through the options dialog.
        /// </summary>
        public void Save()
        {
            // Writes the same Visible properties that the dialog's Apply stores.
            SaveSettingsToStorage();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // A new host and control are made each time the window is asked for. The field
                // keeps the latest one, and DataContext binds that control to this page.
                host = new ElementHost();
                ExternalCompareOptionsControl control = new ExternalCompareOptionsControl();
                control.DataContext = this;
                host.Child = control;
                return host;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "In OnActivate of ExternalCompareOptionsPage");
            // The base runs first; the control is then asked to initialize its options on every
            // activation, not only the first.
            base.OnActivate(e);
            if (host != null)
            {
                ExternalCompareOptionsControl control = host.Child as ExternalCompareOptionsControl;
                if (control != null)
                {
                    control.InitializeOptions();
                }
            }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "In OnApply of ExternalCompareOptionsPage");
            // With no host yet, or a child of another type, no validation runs and the base
            // applies at once.
            if (host != null)
            {
                ExternalCompareOptionsControl control = host.Child as ExternalCompareOptionsControl;
                if (control != null && !control.UpdateSource())
                {
                    // An executable that fails validation keeps the dialog on this page, and
                    // nothing is saved.
                    e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                    return;
                }
            }
            // Reached only when validation passed or could not run; the base then stores the
            // settings.
            base.OnApply(e);
        }
    }
}
