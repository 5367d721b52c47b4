/*
 * Base for the picker entries: it holds an icon path and raises PropertyChanged whenever that path
 * is set, so bound views refresh.
 */
using System.ComponentModel;
namespace com.ibm.team.filesystem.ui.searchdata
{
	public class ComboData : INotifyPropertyChanged
	{
      protected event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Binding clients reach the event only through the interface, while subclasses raise it
      /// through OnPropertyChanged.
      /// </summary>
      event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
      {
        add { PropertyChanged += value; }
        remove { PropertyChanged -= value; }
      }

      protected void OnPropertyChanged(string propertyName)
      {
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
      }
		
		private string icon;

		public string Icon {
			get {
				return icon;
			}
			set {
				icon = value;
                OnPropertyChanged("Icon");
			}
		}


		/// <summary>
		/// Subclasses declare their own DisplayName, which hides this one, so only references typed
		/// as ComboData reach this ToString fallback.
		/// </summary>
		public string DisplayName
		{
			get { return ToString(); }
		}
	}
}
