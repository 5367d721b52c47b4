namespace com.ibm.team.scm.ui.jazzproperties {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms.Design;
    using com.ibm.team.scm.ui.dialogs;

    /// <summary>
    /// This is an editor used for the collection item entry in the collection editor.
    /// </summary>
    class MultiLineModalEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Let's show the modal dialog box specified in EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// This determines what editor to use and what dialog to load up iff the ellipsis is pressed.
        /// The editor service will load this dialog up for us.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {

                IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                if (editorService != null)
                {
                    MultiLineTextInputDialog multiLineEditor = new MultiLineTextInputDialog();
                    // A null or non-string value opens the dialog with empty text.
                    multiLineEditor.TextValue = (value as String) ?? String.Empty;
                    DialogResult result = editorService.ShowDialog(multiLineEditor);

                    // The dialog's text is used only when the dialog is accepted; the old value is kept
                    // when that text is null. With no provider or editor service the value
                    // comes back unchanged.
                    if (result == DialogResult.OK)
                    {
                        value = multiLineEditor.TextValue ?? value;
                    }
                }
            }

            return value;
        }
    }
}
