/*
 * Holds a tree node's nullable check state and passes each change to an optional CheckStrategy,
 * which can update related items. Assigning IsChecked goes through the four-argument
 * SetCheckedState. That overload stores the value and raises PropertyChanged through the
 * one-argument overload. It then hands the previous state to the strategy and raises
 * CheckStateChanged.
 */
using System;


namespace com.ibm.team.foundation.ui
{
    public class CheckboxTreeItem : TreeItem
    {
        private EventHandler checkStateChanged;

        public event EventHandler CheckStateChanged
        {
            add { checkStateChanged += value; }
            remove { checkStateChanged -= value; }
        }

        private readonly CheckStrategy checkStrategy;

        /// <summary>
        /// With no strategy the item starts unchecked (false); otherwise the strategy derives the
        /// start state from the parent.
        /// </summary>
        public CheckboxTreeItem(string name, Uri icon, TreeItem parent, object handle, CheckStrategy checkStrategy)
            : this(name, icon, parent, handle, checkStrategy != null ? checkStrategy.GetInitialCheckState(parent) : false, checkStrategy)
        {
        }

        public CheckboxTreeItem(string name, Uri icon, TreeItem parent, object handle, bool? isChecked, CheckStrategy checkStrategy)
            : base(name, icon, parent, handle)
        {
            this.checkStrategy = checkStrategy;
            // Seeds the field with a value that differs from the requested state, so the next
            // assignment always counts as a change and reaches the strategy and the event: true
            // seeds false, false seeds true, and null seeds false.
            this.isChecked = (isChecked == false);
            IsChecked = isChecked;
            IsInitiallySelected = false;
        }

        public bool IsInitiallySelected { get; set; }

        private bool? isChecked;
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                SetCheckedState(value, true, true, true);
            }
        }

        public void SetCheckedState(bool? newState)
        {
            // Only a real change is stored and announced; assigning the current value raises
            // nothing.
            if (this.isChecked != newState)
            {
                this.isChecked = newState;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Returns without calling the strategy or the event when the state is unchanged, so
        /// re-setting the same value does not propagate again.
        /// </summary>
        internal void SetCheckedState(bool? newState, bool updateParent, bool updateChildren, bool isInitialSet)
        {
            bool? oldState = null;

            if (this.isChecked != newState)
            {
                oldState = isChecked;
                SetCheckedState(newState);

                if (checkStrategy != null)
                {
                    checkStrategy.UpdateCheckStates(this, oldState, updateParent, updateChildren, isInitialSet);
                }

                // The event fires only when isInitialSet is true, which the IsChecked setter
                // always passes.
                if (isInitialSet && checkStateChanged != null)
                { checkStateChanged(this, new EventArgs()); }
            }
        }
    }
}
