/*
 * Formats a contributor for display as its name followed by its process areas, with HTML entities
 * decoded in every name. Any other value passes through unchanged, and converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Web;
using System.Windows;
using System.Windows.Data;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;

namespace com.ibm.team.process.ui.utils {
  public class ContributorWorkingCopyConverter : IValueConverter  {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      if (value is ContributorWorkingCopy) {
        ContributorWorkingCopy contributorWorkingCopy = (ContributorWorkingCopy)value;
        String strName = HttpUtility.HtmlDecode(contributorWorkingCopy.Name);
        // With a null process area list, only the decoded name is returned.
        if (contributorWorkingCopy.ProcessAreas != null) {
          foreach (ProcessAreaWorkingCopy processAreaWorkingCopy in contributorWorkingCopy.ProcessAreas) {
            // The position decides the separators. For name "Ann" with areas A and B: index 0 adds
            // " - " and then "A", then ", " because A is not last; B adds only "B", giving "Ann -
            // A, B".
            int index = contributorWorkingCopy.ProcessAreas.IndexOf(processAreaWorkingCopy);
            if (index == 0) {
              strName += " - ";
            }
            strName += HttpUtility.HtmlDecode(processAreaWorkingCopy.Name);
            if (index != contributorWorkingCopy.ProcessAreas.Count - 1) {
              strName += ", ";
            }
          }
        }
        return strName;
      } else {
        return value;
      }
    }
      
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      throw new NotSupportedException();
    }
  }
}
