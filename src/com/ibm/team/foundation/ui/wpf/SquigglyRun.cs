using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// A Run whose text is underlined with a dashed line, for bound text such as an address inside
    /// a link. Run.Text is a dependency property, so a binding sets the text.
    /// </summary>
    public class SquigglyRun : Run
    {
        public SquigglyRun()
        {
            TextDecoration squiggle = new TextDecoration();
            squiggle.Location = TextDecorationLocation.Underline;
            squiggle.Pen = new Pen(Brushes.Gray, 1);
            squiggle.Pen.DashStyle = DashStyles.Dot;
            squiggle.PenThicknessUnit = TextDecorationUnit.FontRecommended;
            TextDecorations = new TextDecorationCollection(new TextDecoration[] { squiggle });
        }
    }
}
