/*
 * Shows a ProjectAreaDTO by its Name and any other object by its ToString text. ConvertBack throws
 * NotImplementedException, so only one-way bindings can use it.
 */
using System;
using System.Windows.Data;
using com.ibm.team.vs.@internal.service.dto;
using System.Windows;

namespace com.ibm.team.workitem.ui.utils.converters
{
    public class ProjectAreaDTOConverter : IValueConverter
    {
        public Object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is ProjectAreaDTO)
            {
                return ((ProjectAreaDTO)value).Name;
            }
            // A null value shows as empty text.
            return value == null ? String.Empty : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
