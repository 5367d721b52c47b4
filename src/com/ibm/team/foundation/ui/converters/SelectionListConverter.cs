/*
 * A one-way WPF converter for SelectionListItem bindings that uses the converter parameter to pick
 * the item's icon image or its label.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.foundation.ui.converters {

	public class SelectionListConverter : IValueConverter {


		public virtual Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture) {

			if (value is SelectionListItem) {
				
				SelectionListItem item = (SelectionListItem)value;

				if (parameter is string) {
					string text = (string)parameter;

					// Any other string parameter yields the label.
					if (text == "Icon") {

						// this is the Icon condition
						try {
							return item.IconUrl != null ? new BitmapImage(item.IconUrl) : new BitmapImage();
						}
						catch (Exception e) {
							RTCTrace.Msg(TraceLevel.Warning, e.Message);
							return new BitmapImage();
						}

					} else {
						// this is a condition
						String label = item.Label;
						return label;
					}
				}
			}
			// Returned when the value is not a SelectionListItem or the parameter is not a string.
			return string.Empty;
		}

		public virtual Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture) {
			// Only one-way bindings can use this converter.
			throw new NotImplementedException();
		}
	}

}
