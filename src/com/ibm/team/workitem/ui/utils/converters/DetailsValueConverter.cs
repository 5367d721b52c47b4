/*
 * Turns DTO values into display text: a UIItemDTO becomes its label, a ContributorDTO its name,
 * and a ContentDTO its content. Anything else, including null, passes through unchanged, and
 * ConvertBack returns its input as is.
 */
using System;
using System.Windows.Data;

using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.ui.utils.converters
{
    public class DetailsValueConverter : IValueConverter
    {
	    public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null)
            {
                // The checks run in order and the first matching type wins. After the is test, the
                // as cast cannot give null, so the inner check does not change the result.
                if(value is UIItemDTO)
                {
                    UIItemDTO item = value as UIItemDTO;
                    if(item != null) 
                    {
                        return item.Label;
                    }
                }
                else if(value is ContributorDTO)
                {
                    ContributorDTO item = value as ContributorDTO;
                    if(item != null) 
                    {
                        return item.Name;
                    }
                }
                else if(value is ContentDTO)
                {
                    ContentDTO item = value as ContentDTO;
                    if(item != null) 
                    {
                        return item.Content;
                    }
                }
            }
            
            // Reached for null and for any type not listed above, and returns the value unchanged.
            return value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
