/*
 * Builds the two top-to-bottom gradient brushes returned for standard and section-label
 * backgrounds.
 */
using System.Windows.Media;
using System.Windows;
namespace com.ibm.team.workitem.ui.editors.utils {
    public class WorkItemWidgetsWpfHelper {
        public static GradientBrush GetStandardBackground() {
            // This constructor already adds stops at offsets 0 and 1, so with the three added
            // below the brush holds five stops. The extra stops repeat the end colors and place
            // GhostWhite at the midpoint.
            GradientBrush groupBoxBackgroundColor2 = new LinearGradientBrush(Colors.WhiteSmoke, Colors.White, new Point(0, 0), new Point(0, 1));
            groupBoxBackgroundColor2.GradientStops.Add(new GradientStop(Colors.WhiteSmoke, 0));
            groupBoxBackgroundColor2.GradientStops.Add(new GradientStop(Colors.GhostWhite, 0.5));
            groupBoxBackgroundColor2.GradientStops.Add(new GradientStop(Colors.White, 1));
            return groupBoxBackgroundColor2;
        }

        public static GradientBrush GetSectionlabelBackground() {
            GradientBrush inputColor2 = new LinearGradientBrush(Colors.LightSteelBlue, Colors.WhiteSmoke, new Point(0, 0), new Point(0, 1));
            inputColor2.GradientStops.Add(new GradientStop(Colors.LightSteelBlue, 0));
            inputColor2.GradientStops.Add(new GradientStop(Colors.WhiteSmoke, 0.5));
            inputColor2.GradientStops.Add(new GradientStop(Colors.WhiteSmoke, 1));
            return inputColor2;
        }
    }
}
