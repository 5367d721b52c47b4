/*
 * Edits the work item type attribute through a combo box, with an icon for the selected type.
 * SetWidgetDataContext must run first: it fills the combo with the available types and creates the
 * image setter. SetWidgetCurrentValue then selects the stored type, first by Id, then by Label,
 * else by inserting it at the top. A user selection goes through EditorComboBoxSelectionChanged,
 * which saves the new type Id, records the new and previous types in the editor data, raises the
 * value-changed event and runs attribute events. Every loader detaches the selection handler, so
 * selections made in code are not treated as user changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;


namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorWorkItemTypeWidget.xaml
    /// </summary>
    public partial class EditorWorkItemTypeWidget : System.Windows.Controls.UserControl, IWorkItemEditorWidget
    {
        #region WidgetData

        /// <summary>
        /// Reentrancy guard: the handler proceeds only while this is true. It is cleared during
        /// handling so selection changes set off by that work are ignored, then restored at the
        /// end.
        /// </summary>
        bool inSelectionProgress = true;

        /// <summary>
        /// Type last loaded by SetWidgetCurrentValue or applied by SetWidgetModifiedValue. It
        /// becomes TypeBackUp when the user picks another type.
        /// </summary>
        UIItemDTO currentType = null;

        /// <summary>
        /// Attribute null value, looked up lazily and cached by CheckIfValueIsFilled.
        /// </summary>
        UIItemDTO nullValue = null;

        /// <summary>
        /// Bound once as the combo's DataContext, so it is refilled in place and never reassigned.
        /// </summary>
        readonly ObservableCollection<UIItemDTO> comboWidgerDataContext;
        /// <summary>
        /// Null until SetWidgetDataContext creates it.
        /// </summary>
        ImageSetter editorImageSetter = null;

        public System.Windows.Controls.TextBlock LabelContainer { set; get; }
        public bool IsModified { set; get; }

        public bool IsValueSet { set; get; }

        /// <summary>
        /// Provides the editor tab associated with this widget
        /// </summary>
        public IWorkItemEditorTab EditorTab { set; get;}
        /// <summary>
        /// identifier of the work item attribute
        /// </summary>
        public string AttributeIdentifier { set; get; }

        /// <summary>
        /// identifier of this widget
        /// </summary>
        public string WidgetIdentifier { set; get; }


        /// <summary>
        /// gets the control attribute containing the control xml  element attributes
        /// </summary>
        public DetailsAttribute ControlAttribute { set; get; }

        public System.Windows.Controls.TextBlock MessageBoard { set; get; }

        public bool HasValidValue
        {
            get
            {
                return CheckIfValueIsFilled();
            }

        }


        #endregion


        #region WidgetMethodsOverrides

        /// <summary>
        /// The selection handler is not attached here; SetWidgetDataContext attaches it after
        /// filling the list.
        /// </summary>
        public EditorWorkItemTypeWidget()
        {
            this.InitializeComponent();

            comboWidgerDataContext = new ObservableCollection<UIItemDTO>();
            this.EditorComboBox.DataContext = comboWidgerDataContext;
            currentType = null;
           
        }

        private void EditorComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //update the editor tab data with the current value
            if (EditorTab == null)
            {
                // Without a tab there is nowhere to store the change.
                return;
            }
            if (inSelectionProgress)
            {
                inSelectionProgress = false;
                // The page is marked dirty before the selected item is checked, so even a null
                // selection sets it.
                EditorTab.SetPageDirty(e);
                UIItemDTO retItem = this.EditorComboBox.SelectedItem as UIItemDTO;

                if (retItem != null)
                {
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, retItem.Id);
                    // The editor data keeps both the new type and the type it replaces, for later
                    // use by the editor.
                    EditorTab.GetEditorData().TypeChangedType = retItem;
                    EditorTab.GetEditorData().TypeBackUp = currentType;
                    EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, retItem.Id, EditorTab.GetEditorData().ItemId);
                   

                    EditorTab.ExecuteEvent(AttributeIdentifier, null, retItem.Id, 0);

                    // SetWidgetDataContext creates the image setter before it attaches this
                    // handler.
                    editorImageSetter.SetImageSource(retItem.IconUrl);
                }
                inSelectionProgress = true;
            }
        }


        #endregion

        #region WidgetEventHandlerAPIs

        public void SubscribeToEvents()
        {
            this.EditorComboBox.SelectionChanged += new SelectionChangedEventHandler(EditorComboBoxSelectionChanged);
        }

        public void UnSubscribeToEvents()
        {
            this.EditorComboBox.SelectionChanged -= new SelectionChangedEventHandler(EditorComboBoxSelectionChanged);
        }



        #endregion


        #region WidgetDisplayAPIs
        
        /// <summary>
        /// Requires EditorTab. Creates the image setter with no image and then loads the available
        /// types. A context that is not a UIItemDTO[] disables the whole control and keeps the
        /// current items; otherwise the items are replaced.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {
            UnSubscribeToEvents();
            editorImageSetter = new ImageSetter(EditorTab.GetEditorData().Repository, this.ImageControl);
            editorImageSetter.SetImageSource(null);
            UIItemDTO[] dataArr = context as UIItemDTO[];
            if (dataArr == null)
            {
                this.IsEnabled = false;
            }
            else
            {
                comboWidgerDataContext.Clear();

                foreach (UIItemDTO uItem in dataArr)
                {
                    comboWidgerDataContext.Add(uItem);
                }
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// Selects the stored type. A match by Id sets IsValueSet, and a match by Label does not.
        /// With no match, the stored type is inserted at index 0 and selected. For example, with
        /// items Defect and Task, a stored "Story" is added at the top and shown.
        /// </summary>
        public virtual void SetWidgetCurrentValue(Object context)
        {
            UnSubscribeToEvents();
            bool isExistingSelected = false;
            IsValueSet = false;
            UIItemDTO selectedObj = context as UIItemDTO;

            if (selectedObj != null)
            {
                foreach (UIItemDTO uItem in comboWidgerDataContext)
                {
                    if (uItem.Id == selectedObj.Id)
                    {
                        this.EditorComboBox.SelectedItem = uItem;
                        isExistingSelected = true;
                        IsValueSet = true;
                        break;
                    }
                }

                if (!isExistingSelected)
                {
                    foreach (UIItemDTO uItem in comboWidgerDataContext)
                    {
                        if (uItem.Label == selectedObj.Label)
                        {
                            this.EditorComboBox.SelectedItem = uItem;
                            isExistingSelected = true;
                            break;
                        }
                    }
                }

                if (!isExistingSelected)
                {
                    comboWidgerDataContext.Insert(0, selectedObj);
                    if(EditorComboBox.Items.Count > 0)
                        EditorComboBox.SelectedIndex = 0;
                }

                // A stored value equal to the attribute's null value leaves IsValueSet false, so
                // the editor treats it as unset and still allows saving.
                UIItemDTO nullDTO = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (null != nullDTO && nullDTO.Id == selectedObj.Id)
                {
                    //default data is set by user, keep it dirty so that save is allowed
                    IsValueSet = false;
                }

                //update the save data when the editor data is in a type change
                if(EditorTab.GetEditorData().IsTypeChange)
                {
                    // During a type change, the save data is given the loaded type's Id
                    // explicitly.
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, selectedObj.Id);
                }

            }


            // Set even when the context is null, which clears the backup type.
            currentType = selectedObj;
            if (selectedObj != null && editorImageSetter != null)
            {
                editorImageSetter.SetImageSource(selectedObj.IconUrl);
            }

            SubscribeToEvents();
        }

        /// <summary>
        /// Applies the new type only if its Id matches an existing entry. Only then are save data,
        /// dirty state, IsModified, currentType and the icon updated; otherwise IsValueSet simply
        /// stays false.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {
            UnSubscribeToEvents();
            IsValueSet = false;
            UIItemDTO selectedObj = context as UIItemDTO;
            if (selectedObj != null)
            {
                foreach (UIItemDTO uItem in comboWidgerDataContext)
                {
                    if (uItem.Id == selectedObj.Id)
                    {
                        this.EditorComboBox.SelectedItem = uItem;
                        IsValueSet = true;
                        break;
                    }
                }

                if (IsValueSet)
                {
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, selectedObj.Id);
                    EditorTab.SetPageDirty(new EventArgs());
                    this.IsModified = true;
                    this.currentType = selectedObj;
                    if (editorImageSetter != null)
                    {
                        editorImageSetter.SetImageSource(selectedObj.IconUrl);
                    }
                }
            }

            SubscribeToEvents();
        }

        /// <summary>
        /// Left empty because the selection handler writes save data as soon as the choice changes.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {

        }

        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public virtual bool HasIconDisplay()
        {
            return true;
        }
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        /// <summary>
        /// Filled means a type is selected whose Id differs from the attribute's null value. If no
        /// null value is known, any selection counts. A null lookup result is fetched again on each
        /// call, because the cache test is for null.
        /// </summary>
        private bool CheckIfValueIsFilled()
        {
            //If the current attribute value is something other than null , its filled , else not
            if (null == this.nullValue)
            {
                this.nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
            }
            UIItemDTO retItem = this.EditorComboBox.SelectedItem as UIItemDTO;

            return (null != retItem) && (null == nullValue || (false == retItem.Id.Equals(this.nullValue.Id)));
        }

     

        #endregion


    }
}
