/*
 * Lists three filter kinds named after input controls: checkbox, radio button and text box.
 */
namespace com.ibm.team.feeds.filters
{
    public enum FilterType { Checkbox, RadioButton, TextBox };
}
