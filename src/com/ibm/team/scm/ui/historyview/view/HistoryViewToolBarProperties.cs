/*
 * Exposes a HistoryView's toolbar state for data binding. Each getter reads the view when it is
 * called, so bound controls refresh only when PropertyChanged is raised. NotifyInputChanged must
 * be called after the view's input changes so the change-set history state is queried again.
 * BackButtonToolTip raises its own event from its setter.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using com.ibm.team.foundation.core;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.historyview.view {
public class HistoryViewToolBarProperties : System.ComponentModel.INotifyPropertyChanged
{

	private readonly HistoryView historyView;

	public bool CanShowChangeSetHistory
	{
		get
		{
			return historyView.CanShowChangeSetHistory();
		}
	}

	/*
	 * Using set to notify
	 */
	private string backButtonToolTip = ScmUIHistoryViewResources.HistoryCommands_show_previous_histories;
	public string BackButtonToolTip
	{
	    get { return backButtonToolTip; }
	    set {
	        backButtonToolTip = value;
	        if (PropertyChanged != null) {
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BackButtonToolTip"));
	        }
	    }
	}

	public void NotifyInputChanged()
	{
		OnPropertyChanged("CanShowChangeSetHistory");
		OnPropertyChanged("ShowChangeSetHistoryMenuIcon");
	}

	public bool IsChangeSetHistoryShown
	{
		get
		{
			// Both conditions must hold, so a shown flag with no provider still reports false.
			return historyView.ChangeSetHistoryProvider != null && historyView.IsChangeSetHistoryShown;
		}
	}

	public ImageSource ShowChangeSetHistoryMenuIcon
	{
		get
		{
			// The checked icon appears only when history can be shown and is shown; otherwise null
			// leaves the menu item without an icon.
			if (CanShowChangeSetHistory && IsChangeSetHistoryShown)
			{
				return ImagePool.GetImageSource("checked.gif", "Objects/");
			}
			return null;
		}
	}

	public Visibility PinIconVisibility
	{
		get {
			// A null view is treated like a view that disallows pinning, so the pin is collapsed
			// instead of being dereferenced.
			if (historyView == null || !historyView.AllowPinning)
			{
				return Visibility.Collapsed;
			}
			return Visibility.Visible;
		}
	}

	public HistoryViewToolBarProperties(HistoryView historyView)
	{
		this.historyView = historyView;

	}

	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// The explicit interface event forwards to the public event, so handlers added through either
	/// one go into the same delegate.
	/// </summary>
	event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
	{
		add { PropertyChanged += value; }
		remove { PropertyChanged -= value; }
	}

	protected void OnPropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
}
