/*
 * Change notification for one work item attribute. The args carry the attribute id as
 * PropertyName, plus the new value's item id and the work item's item id, and the mediator raises
 * them through a plain EventHandler event.
 */
using System.ComponentModel;
using System;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.workitemhistory.events
{
    public class WorkItemAttributePropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// The attribute id goes to the base class as PropertyName and is also kept in
        /// PropertyAttributeId.
        /// </summary>
        public WorkItemAttributePropertyChangedEventArgs(string atributeId, string valueItemId, string workItem_ItemId) : base(atributeId)
        {
            PropertyAttributeId = atributeId;
            PropertyAttributeValue = valueItemId;
            WorkItemItemId = workItem_ItemId;
        }

        public string PropertyAttributeId { get; private set; }

        public string PropertyAttributeValue { get; private set; }

        public string WorkItemItemId { get; private set; }
    }

    public class WorkItemAttributePropertyChangedEventMediator
    {
        public event EventHandler OnEditorAttributePropertyValueChanged;
        /// <summary>
        /// The args are built even when no handler is attached. Because the event is a plain
        /// EventHandler, subscribers must cast EventArgs back to
        /// WorkItemAttributePropertyChangedEventArgs.
        /// </summary>
        public void RaiseOnEditorAttributePropertyValueChangedEvent(string attributeId, string changedValue, string itemId)
        {
            WorkItemAttributePropertyChangedEventArgs args = new WorkItemAttributePropertyChangedEventArgs(attributeId, changedValue, itemId);
            if (OnEditorAttributePropertyValueChanged != null)
            {
                OnEditorAttributePropertyValueChanged(this, args);
            }
        }
    }
}
