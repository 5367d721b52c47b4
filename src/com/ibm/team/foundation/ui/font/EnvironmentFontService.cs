/*
 * Static dialog-font lookup; GetDialogFont returns null, so callers must handle a null font.
 */
using System.Windows;
using System.Windows.Forms;
using Font = System.Drawing.Font;

namespace com.ibm.team.foundation.ui.font
{
    public class EnvironmentFontService
    {
        public static Font GetDialogFont()
        {
           return null;
        }
    }
}
