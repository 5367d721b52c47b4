/*
 * A hyperlink with no underline at rest that underlines itself while the mouse is over it. Both
 * constructors clear TextDecorations and hook the enter and leave handlers.
 */
using System;
using System.Windows.Documents;
using System.Windows;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// WPF does not allow underline the link text on mouse hover 
    // by default.  This class implement underline on mouse hover.
    /// </summary>
    public class HyperlinkWin7 : Hyperlink
    {
        public HyperlinkWin7()
        {
            TextDecorations = null;
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(Hyperlink_MouseEnter);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(Hyperlink_MouseLeave);
        }

        public HyperlinkWin7(Run run)
            : base(run)
        {
            TextDecorations = null;
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(Hyperlink_MouseEnter);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(Hyperlink_MouseLeave);
        }


        protected void Hyperlink_MouseEnter(object sender, RoutedEventArgs e)
        {
            try
            {
                // e.Source is the element that raised the event. If it is not a Hyperlink, l is
                // null and the resulting exception is caught and ignored, the same as in
                // MouseLeave.
                Hyperlink l = e.Source as Hyperlink;
                l.TextDecorations = System.Windows.TextDecorations.Underline;
            }
            catch (Exception) { }
        }

        protected void Hyperlink_MouseLeave(object sender, RoutedEventArgs e)
        {
            try
            {
                Hyperlink l = e.Source as Hyperlink;
                // Null removes all decorations, restoring the plain look the constructors set.
                l.TextDecorations = null;
            }
            catch (Exception) { }
        }
    }
}
