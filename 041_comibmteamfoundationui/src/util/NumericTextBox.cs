/*
 * A TextBox that rejects any typed chunk of text that does not parse as an int.
 */
namespace com.ibm.team.foundation.ui.util
{
    using System.Windows.Controls;
    using System.Windows.Input;

    public class NumericTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            int result;
            // Single digits pass, but a minus sign typed alone fails and is rejected. Marking the
            // event handled stops the text reaching the box; base is still called either way.
            if (!ValidateStringAsNumber(e.Text, out result))
            {
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        private static bool ValidateStringAsNumber(string text, out int result)
        {
            return int.TryParse(text, out result);
        }
    }
}
