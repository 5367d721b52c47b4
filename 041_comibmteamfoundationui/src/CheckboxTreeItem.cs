/*
 * A tree node with a three-state check box, where null is the mixed state. Changes made through
 * IsChecked or the internal SetCheckedState overload store the value and notify bindings. They
 * then pass the old state to an optional CheckStrategy and may raise the static CheckStateChanged
 * event, which is shared by every instance.
 */
using System;
namespace com.ibm.team.foundation.ui
{
    public class CheckboxTreeItem : TreeItem
    {
        public static event EventHandler CheckStateChanged;
        readonly CheckStrategy checkStrategy;
        private bool? isChecked;

        public CheckboxTreeItem(String name, Uri icon, TreeItem parent, Object handle, CheckStrategy checkStrategy)
            : this(name, icon, parent, handle, checkStrategy != null ? checkStrategy.GetInitialCheckState(parent) : false, checkStrategy)
        {
        }

        public CheckboxTreeItem(String name, Uri icon, TreeItem parent, Object handle, Nullable<bool> isChecked, CheckStrategy checkStrategy)
            : base(name, icon, parent, handle)
        {
            this.checkStrategy = checkStrategy;
            // Stores a value that always differs from the requested one: false becomes true, and
            // true or null become false. The IsChecked setter on the next line therefore never
            // skips, so construction always calls the strategy and raises CheckStateChanged.
            this.isChecked = isChecked == false;
            IsChecked = isChecked;
            IsInitiallySelected = false;
        }

        public bool IsInitiallySelected { get; set; }
        public bool? IsChecked
        {
            get { return isChecked; }
            // All three flags are passed as true, so every set through this property updates
            // parents and children and raises CheckStateChanged.
            set { SetCheckedState(value, true, true, true); }
        }

        /// <summary>
        /// Changes the state and notifies bindings only; the strategy is not called and
        /// CheckStateChanged is not raised.
        /// </summary>
        public void SetCheckedState(bool? newState)
        {
            if (isChecked != newState)
            {
                isChecked = newState;
                OnPropertyChanged("IsChecked");
            }
        }

        internal void SetCheckedState(bool? newState, bool updateParent, bool updateChildren, bool isInitialSet)
        {
            if (isChecked != newState)
            {
                bool? oldState = isChecked;
                SetCheckedState(newState);
                if (checkStrategy != null)
                {
                    checkStrategy.UpdateCheckStates(this, oldState, updateParent, updateChildren, isInitialSet);
                }

                if (isInitialSet && CheckStateChanged != null)
                {
                    CheckStateChanged(this, new EventArgs());
                }
            }
        }

    }
}
