using System.Windows.Controls;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Base for the single-attribute editors; a dialog listens to the valid and invalid events to
    /// enable or disable its Ok button.
    /// </summary>
    public abstract class AttributeWidget : UserControl
    {
        public abstract void SetFocus();

        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private readonly Attribute attribute;

        /// <summary>
        /// Default constructor for a Generic AttributeWidget.
        /// </summary>
        public AttributeWidget()
        { }

        /// <summary>
        /// Constructor for an AttributeWidget.
        /// </summary>
        /// <param name="attribute">The Attribute this widget corresponds to.</param>
        protected AttributeWidget(Attribute attribute)
        {
            this.attribute = attribute;
            // Gives Value a non-null start so text boxes bound to it begin empty.
            Value = string.Empty;
        }

        /// <summary>
        /// The Attribute this widget corresponds to.
        /// </summary>
        public Attribute Attribute
        {
            get { return attribute; }
        }

        /// <summary>
        /// the Value for this widget. It is a string, but if the Attribute is non-string type, it must be in
        /// the non-localized string representation used to; e.g., numerical values in COdeGenerated Locale,
        /// dates in Long representation in milliseconds since Jan 1, 1970) in
        /// store in and pass to the server.
        /// </summary>
        public virtual string Value { get; set; }

        public event NoArgsEventHandler ValidValueEntered;

        /// <summary>
        /// A subclass can call this whenever its value becomes valid (for example a KeyPress); it will cause
        /// the containing Dialog's Ok button to become enabled if all AttributeWidgets thereby become valid.
        /// </summary>
        public void RaiseValidValueEnteredEvent()
        {
            if (ValidValueEntered != null)
            {
                ValidValueEntered();
            }
        }

        /// <summary>
        /// Fires on each invalid change, so a listener should expect repeated calls.
        /// </summary>
        public event NoArgsEventHandler InvalidValueEntered;

        /// <summary>
        /// A subclass should call should call this method if the changing value causes a validation error.
        /// It causes the containing Dialog's Ok button to become disabled.
        /// </summary>
        public void RaiseInvalidValueEnteredEvent()
        {
            if (InvalidValueEntered != null)
            {
                InvalidValueEntered();
            }
        }
    }
}
