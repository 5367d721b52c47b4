/*
 * Turns a TreeItem into its display text: component name, optionally with its initial baseline.
 * Non-TreeItems and non-string targets give null, and items without a component give their own
 * name. Conversion only works one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.dialogs
{
public class ComponentToStringConverter : IValueConverter
{
    private const string COMPONENT_BASELINE_FORMAT = "{0} ({1}: {2})";
    public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
        TreeItem item = value as TreeItem;
        if (item == null || targetType != typeof(string))
        {
            return null;
        }
        com.ibm.team.scm.Component component = item.Handle as com.ibm.team.scm.Component;
        if (component == null)
        {
            return item.Name;
        }
        com.ibm.team.scm.Baseline baseline = component.InitialBaseline as com.ibm.team.scm.Baseline;
        if (baseline == null)
        {
            return component.Name;
        }
        // A component "Core" whose initial baseline has Id 1 and Name "Initial" yields "Core (1:
        // Initial)".
        return string.Format(COMPONENT_BASELINE_FORMAT, component.Name, baseline.Id, baseline.Name);
    }

    public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
}
