namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Controls;

    using com.ibm.team.process.client;
    using com.ibm.team.repository.common;
    using com.ibm.team.workitem.query.rest.dto;
    using com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor;
    using com.ibm.team.workitem.ui.editors.presentation;
    using com.ibm.team.workitem.ui.editors.tabcontrols;
    using com.ibm.team.workitem.ui.utils;

    using System.Windows.Controls.Primitives;

    using com.ibm.team.process.common;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Interaction logic for EditorStateTypeWidget.xaml
    /// </summary>
    public partial class EditorStateTypeWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// This collection is the combo's items source; index 0 holds the current state when there
        /// is one, and it is followed by the actions.
        /// </summary>
        private ObservableCollection<StateAction> ComboWidgetDataContext;

        /// <summary>
        /// Created in SetWidgetDataContext; it is null for new items, where that method returns
        /// early.
        /// </summary>
        private ImageSetter editorImageSetter;

        /// <summary>
        /// Initialize a new instance of the <see cref="EditorStateTypeWidget"/> class.
        /// </summary>
        public EditorStateTypeWidget()
        {
            InitializeComponent();
            this.ComboWidgetDataContext = new ObservableCollection<StateAction>();
            this.ComboControl.DataContext = this.ComboWidgetDataContext;
        }

        /// <summary>
        /// Subscribes to the events that this widget cares about.
        /// </summary>
        public void SubscribeToEvents()
        {
            this.ComboControl.SelectionChanged += new SelectionChangedEventHandler(this.ComboControl_SelectionChanged);
        }

        /// <summary>
        /// ComboControl_SelectionChanged event handler
        /// </summary>
        /// <param name="sender"> Event sender </param>
        /// <param name="e"> Event arguments </param>
        private void ComboControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.EditorTab != null)
            {
                try
                {
                    // The page is marked dirty on every selection change, including one that
                    // leaves no selected item.
                    this.EditorTab.SetPageDirty(e);
                    StateAction selStateActionEntry = this.ComboControl.SelectedItem as StateAction;

                    if (selStateActionEntry != null)
                    {
                        this.editorImageSetter.SetImageSource(selStateActionEntry.IconUrl);
                        // The selected entry's id is stored as internalState whether it is a state
                        // or an action.
                        this.EditorTab.UpdateSaveAttributeData("internalState", selStateActionEntry.Id);
                        // Dependent attributes such as the resolution are refreshed from the newly
                        // chosen id and index.
                        this.EditorTab.ExecuteEvent("internalState", "internalResolution", selStateActionEntry.Id, this.ComboControl.SelectedIndex);
                        this.EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent("internalState", selStateActionEntry.Id, this.EditorTab.GetEditorData().ItemId);
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error during selection change Operation EditorStateTypeWidget:ComboControl_SelectionChanged" + ex.Message);
                }
            }
        }

        /// <summary>
        /// UnSubscribes from the events that this widget cares about.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            this.ComboControl.SelectionChanged -= new SelectionChangedEventHandler(this.ComboControl_SelectionChanged);
        }

        #region Attributes

        /// <summary>
        /// Gets or sets the EditorTabControl handling this widget.
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// Gets or sets the AttributeIdentifier of the represented attribute.
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the WidgetIdentifier of the represented widget.
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the editor has been modified.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that the content has been set.
        /// </summary>
        public bool IsValueSet { get; set; }

        /// <summary> 
        /// Gets or sets the LabelContainer i.e UI element for attribute Name string.
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Gets or sets the ControlAttribute where properties of attribute are saved for the widget under this container.
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// UI Element for messageBoard used for showing validation error.
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Gets a value indicating whether the content of this Widget has a valid value.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // This is evaluated on every read, so it reflects the current combo selection
                // rather than a cached flag.
                return this.CheckIfValueIsFilled();
            }
        }

        /// <summary>
        /// To Check if the widget has the icon and label in a horizontal position
        /// </summary>
        /// <returns>true if the icon only widgets are horizontally aligned else returns false</returns>
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        #endregion Attributes

        #region Data Handling      

        /// <summary>
        /// Checks whether the widget has icon control along with label or not
        /// </summary>
        /// <returns>true if widget has icon control</returns>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Sets the widget's DataContext to the given object.
        /// </summary>
        /// <param name="context">The DataContext to be set.</param>
        public virtual void SetWidgetDataContext(object context)
        {
            // New items have no actions here; the combo is disabled and the image setter is never
            // created.
            if (EditorTab.GetEditorData().IsNewFlagOn)
            {
                ComboControl.IsEnabled = false;
                return;
            }

            this.editorImageSetter = new ImageSetter(EditorTab.GetEditorData().Repository, this.ImageControl);
            this.editorImageSetter.SetImageSource(null);
            // Handlers are detached so that clearing and refilling the list does not fire
            // SelectionChanged.
            this.UnSubscribeToEvents();
            this.ComboWidgetDataContext.Clear();

            // None Type - State Action
            UIItemDTO[] actions = this.EditorTab.GetEditorData().GetWorkItemEditablePropertiesMap("actionValues");

            // From None
            if (actions != null)
            {
                this.ComboWidgetDataContext.Clear();

                foreach (UIItemDTO item in actions)
                {
                    this.ComboWidgetDataContext.Add(new StateAction(item.Id, item.Label, item.IconUrl, StateActionType.ACTION));
                }
            }

            this.SubscribeToEvents();
        }

        /// <summary>
        /// Sets the Widgets CurrentValue from the given context object.
        /// </summary>
        /// <param name="context">The ContentDTO</param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            if (EditorTab.GetEditorData().IsNewFlagOn)
            {
                ComboControl.IsEnabled = false;
                return;
            }

            // The passed context is ignored; the value comes from the work item, falling back to
            // the attribute default.
            context = (EditorTab.GetEditorData().GetworkItemAttributeValue("internalState") ?? EditorTab.GetEditorData().GetAtrributeDefaultValue("internalState"));
            UIItemDTO statesDTO = context as UIItemDTO;   
            this.UnSubscribeToEvents();

            if (statesDTO != null)
            {       
                StateAction state = new StateAction(statesDTO.Id, statesDTO.Label, statesDTO.IconUrl, StateActionType.STATE);
                // An existing STATE entry at index 0 is replaced, so repeated calls never stack
                // states ahead of the actions.
                if (this.ComboWidgetDataContext.Count > 0
                    && this.ComboWidgetDataContext[0].Type == StateActionType.STATE)
                {
                    this.ComboWidgetDataContext[0] = state;
                }
                else
                {
                    this.ComboWidgetDataContext.Insert(0, state);
                }

                if (state.IconUrl != null)
                {
                    this.editorImageSetter.SetImageSource(state.IconUrl);
                }

                ComboControl.IsEnabled = true;
            }
            else
            {
                // Without a current state, the combo is disabled but still selects index 0, which
                // may be the first action.
                ComboControl.IsEnabled = false;
            }

            // The selection is made while handlers are detached, so it does not mark the page
            // dirty or run a state change.
            ComboControl.SelectedIndex = 0;
            IsValueSet = true;
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Sets the widget's ModifiedValue to the given object.
        /// </summary>
        /// <param name="context">The ModifiedValue to be set.</param>
        public void SetWidgetModifiedValue(object context)
        {
            // Doesnt require
        }

        /// <summary>
        /// Updates the modified Widget content(value - xml) in the corresponding AttributeData
        /// in EditorTab xml properties after very few characters modification.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        #endregion Data Handling

        #region Clean-up
        /// <summary>
        /// Called from EditorTab after every save operation to release all resources.
        /// </summary>
        public void CleanUp()
        {
           this.UnSubscribeToEvents();
        }

        #endregion Clean-up

        #region Private methods

        /// <summary>
        /// To Check if there is any value available in the combo box
        /// </summary>
        /// <returns>true if value is available in combo box otherwise returns false.</returns>
        private bool CheckIfValueIsFilled()
        {
            StateAction State = ComboControl.SelectedItem as StateAction;

            if (State == null)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
