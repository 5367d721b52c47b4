/*
 * Looks up Visual Studio theme brushes by the name of a VsBrushes property and picks a readable
 * foreground for a given background. GetThemedColor delegates to one shared ThemeColorGenerator,
 * which resolves the matching VsBrush resource and wraps a solid brush in a ThemeColor.
 * GetLabelFontColor weighs the background's linear RGB channels into a luminance and returns
 * either the light brush or the dark brush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.PlatformUI;


namespace com.ibm.team.foundation.ui.themes
{
    public static class ThemeColorProvider
    {
        /// <summary>
        /// FindResource has to run on an element, so one FrameworkElement instance is shared by all
        /// calls.
        /// </summary>
        private static readonly ThemeColorGenerator Mygenerator = new ThemeColorGenerator();

        public static ThemeColor GetThemedColor(string colorKey)
        {
            return Mygenerator.GetThemedColor(colorKey);
        }

        public static Brush GetLabelFontColor(ThemeColor color, Brush lightKey, Brush darkKey)
        {
            Color c = color.Color;
            // The weights favour green; e.g. white gives 1.0 and gets darkKey, while mid gray
            // (128,128,128) has linear channels near 0.216, gives about 0.216 and gets lightKey.
            double luminance = (0.2126) * c.ScR + (0.7152) * c.ScG + (0.0722) * c.ScB;

            if (luminance < 0.5) // Dark background, shown in the light font color
            {
                return lightKey;
            }
            else // Light background, shown in the dark font color
            {
                return darkKey;
            }
        }

    }


    public class ThemeColor
    {
        public string ColorKey { get; set; }
        public string RGB { get; set; }
        public Brush Brush { get; set; }
        public Color Color { get; set; }
    }

    public class ThemeColorGenerator : System.Windows.FrameworkElement
    {
        public ThemeColor GetThemedColor(string colorKey)
        {
            Type vsBrushType = typeof(VsBrushes);
            IEnumerable<PropertyInfo> props = from p in vsBrushType.GetProperties(BindingFlags.Public | BindingFlags.Static) select p;
            foreach (var p in props)
            {
                if (p.Name == colorKey)
                {
                    ThemeColor color = new ThemeColor();
                    // Drops the property name's last three characters to form the resource key,
                    // e.g. WindowTextKey gives VsBrush.WindowText.
                    var resourceKey = "VsBrush." + p.Name.Remove(p.Name.Length - 3, 3);
                    // FindResource throws when no resource has that key, rather than returning
                    // null.
                    System.Windows.Media.Brush res = (System.Windows.Media.Brush)this.FindResource(resourceKey);
                    if (res is SolidColorBrush)
                    {
                        SolidColorBrush scb = res as SolidColorBrush;
                        Color c = scb.Color;

                        color.Brush = scb;
                        color.Color = scb.Color;
                        // Produces text with a leading space, e.g. " (255,255,255)".
                        color.RGB = string.Format(" ({0},{1},{2})", c.R, c.G, c.B);
                        return color;
                    }
                }

            }
            // Null when no VsBrushes property has that name or when its brush is not a
            // SolidColorBrush.
            return null;
        }
    }
}
