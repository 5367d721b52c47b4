namespace com.ibm.team.scm.ui.jazzproperties {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Windows.Threading;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.scm.ui.dialogs;
    using com.ibm.team.scm.ui.resources;

    /// <summary>
    /// This enables the ability to edit properties and add or remove properties as a collection instead of a single dialog.
    /// </summary>
    public class PropertyDictionaryEditor : CollectionEditor
    {
        /// <summary>
        /// Constructor that enables the collectionEditor to be used. Take in a type which essentially is a Dictionary<string, string>
        /// </summary>
        /// <param name="type">Dictionary type containing key and value as a string representation</param>
        public PropertyDictionaryEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// This allows us to configure the editor itself. We can add functionality or just add elements or remove or disable elements.
        /// </summary>
        /// <returns>A new CollectionForm that represents our updated collection editor.</returns>
        protected override CollectionForm CreateCollectionForm()
        {
            // The tweaks below reach non-public members of the framework form by name; each lookup
            // is null-checked, so a missing member just skips that tweak and leaves the default
            // form.
            CollectionForm editorForm = base.CreateCollectionForm();
            editorForm.Text = SCMUILibraryResources.USER_PROPERTIES_TITLE;

            //Make all settings directly on the Collection form accessible
            Type collectionFormType = editorForm.GetType();

            //Make it so the items in the collection editor can be manipulated
            PropertyInfo collectionEditable = collectionFormType.GetProperty("CollectionEditable", BindingFlags.Instance | BindingFlags.NonPublic);
            if (collectionEditable != null)
            {
                // Forces items to be editable in place, since the entries are plain objects and
                // not a framework list type.
                collectionEditable.SetValue(editorForm, true, null);
            }

            //Remove the toolbar from the editor for a cleaner UI
            FieldInfo propertyBrowserField = collectionFormType.GetField("propertyBrowser", BindingFlags.Instance | BindingFlags.NonPublic);
            if (propertyBrowserField != null)
            {
                PropertyGrid propertyBrowser = (PropertyGrid)propertyBrowserField.GetValue(editorForm);
                if (propertyBrowser != null)
                {
                    propertyBrowser.ToolbarVisible = false;
                    propertyBrowser.PropertySort = PropertySort.Alphabetical;
                }
            }

            //Add a subtitle
            FieldInfo membersLabel = collectionFormType.GetField("membersLabel", BindingFlags.Instance | BindingFlags.NonPublic);
            if (membersLabel != null)
            {
                Label label = (Label)membersLabel.GetValue(editorForm);
                // The new label is placed in form coordinates, so the offset of the list's parent
                // is added to the label's own position.
                Control listParent = label.Parent;
                Label newLabel = new Label();
                newLabel.Text = SCMUILibraryResources.USER_PROPERTIES_SUBTITLE;
                newLabel.Top = label.Top + listParent.Top;
                newLabel.Left = label.Left + listParent.Left;
                newLabel.AutoSize = true;
                editorForm.Controls.Add(newLabel);

                int index = editorForm.Controls.GetChildIndex(listParent);
                // Giving the new label the parent's child index puts it ahead of the list panel in
                // z-order, so it is not hidden behind it.
                editorForm.Controls.SetChildIndex(newLabel, index);

            }

            //Hide property's label
            FieldInfo propertiesLabel = collectionFormType.GetField("propertiesLabel", BindingFlags.Instance | BindingFlags.NonPublic);
            if (propertiesLabel != null)
            {
                Label label = (Label)propertiesLabel.GetValue(editorForm);
                // Assumes the field, when present, holds a non-null Label; a null value would
                // throw here.
                label.Visible = false;
            }

            return editorForm;
        }

        /// <summary>
        /// This function gives the collection editor the Type that we want it to use.
        /// This must be an IPropertyDictionaryEntry object.
        /// </summary>
        /// <returns>The IPropertyDictionaryEntry type</returns>
        protected override Type CreateCollectionItemType()
        {
            return PropertyDictionaryEntryFactory.GetPropertyDictionaryEntryType();
        }

        /// <summary>
        /// This creates an instance of an IPropertyDictionaryEntry. The client will be able to add items and the populate the grid on the left side of the property editor.
        /// </summary>
        /// <param name="itemType">The IPropertyDictionaryEntry type</param>
        /// <returns>A instance of object of a IPropertyDictionaryEntry object</returns>
        protected override object CreateInstance(Type itemType)
        {
            // The type passed in is ignored; new rows always start with the default name and value
            // resource strings, and the factory picks the entry class.
            return PropertyDictionaryEntryFactory.CreatePropertyDictinaryEntry(SCMUILibraryResources.PROPERTY_NAME, SCMUILibraryResources.PROPERTY_VALUE);
        }

        /// <summary>
        /// This allows us to the text as displayed in the Property window.
        /// </summary>
        /// <param name="value">The Dictionary object representing the display text</param>
        /// <returns>The display text for that dictionary</returns>
        protected override string GetDisplayText(object value)
        {
            return base.GetDisplayText(value);
        }

        /// <summary>
        /// This method gets the array of items that are displayed in the collection editing form.
        /// </summary>
        /// <param name="editValue">The set of items to rearrange for the collection editor.</param>
        /// <returns>The set of items formatted correctly as a Collection of objects that implement IPropertyDictionaryEntry</returns>
        protected override object[] GetItems(object editValue)
        {
            //Check Null value
            if (editValue == null)
            {
                // A null value gives an empty array.
                return new object[0];
            }

            //Check valid object type
            ICollection col = editValue as ICollection;
            if (col == null)
            {
                // A non-null value that is not a collection is reported as ArgumentNullException,
                // which callers may see.
                throw new ArgumentNullException("editValue");
            }

            object[] items = new object[col.Count];
            int iCounter = 0;

            //Convert from a collection to a IPropertyDictionaryEntry
            foreach (KeyValuePair<string, string> pair in col)
            {
                IPropertyDictionaryEntry entry = PropertyDictionaryEntryFactory.CreatePropertyDictinaryEntry(pair.Key, pair.Value);
                items[iCounter] = entry;
                iCounter++;
            }

            return items;
        }

        /// <summary>
        /// This takes the new set of IPropertyDictionaryEntry and converts them to a setable type of Dictionary.
        /// </summary>
        /// <param name="editValue">The set of old items</param>
        /// <param name="value">The set of new items</param>
        /// <returns>A collection that involves the keyvalue pairs contained from the item set.</returns>
        protected override object SetItems(object editValue, object[] value)
        {
            PropertyDictionary coll = editValue as PropertyDictionary;
            // A fresh dictionary is always built, so the original object is never changed and the
            // property setter gets a new instance.
            coll = new PropertyDictionary();

            foreach (IPropertyDictionaryEntry entry in value)
            {
                // Assigning by indexer means a later row with the same name overwrites an earlier
                // one instead of throwing, and a null name throws ArgumentNullException.
                coll[entry.Name] = entry.Value;
            }

            return coll;
        }
    }
}
