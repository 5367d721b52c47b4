/*
 * A TextBox that drops typed input which int.TryParse rejects.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.util
{
    public class NumericTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            int result;
            
            // Each typed chunk is checked on its own, so a lone '-' or '.' is dropped. Setting
            // Handled stops that text from being inserted.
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
