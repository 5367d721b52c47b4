/*
 * A single text box serves as an attribute editor. The constructor allows multi-line entry only
 * for attributes whose Type is "html" and makes the widget the box's data context. Value reads the
 * box text, and every edit raises the valid event or, for empty text, the invalid event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols
{
    public partial class StringAttributeWidget : AttributeWidget
    {
        public StringAttributeWidget(com.ibm.team.workitem.ui.explorer.attributes.Attribute attribute) : base(attribute)    
        {
            InitializeComponent();
            stringValue.AcceptsReturn = attribute.Type.Equals("html");
            stringValue.DataContext = this;           
        }

        public override String Value
        {
            get{ return stringValue.Text;}
        }

        public override void SetFocus()
        {
            stringValue.Focus();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(Value))
            {
                RaiseValidValueEnteredEvent();
            }
            else
            {
                RaiseInvalidValueEnteredEvent();
            }
        }
    }
}
