using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using System;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.scm.ui.historyview.merges
{
    /// <summary>
    /// Generates lane colours and picks the one most unlike a given colour; every brush handled
    /// here is assumed to be a SolidColorBrush.
    /// </summary>
    public class ColorUtil
    {
        /**
         * @param originalColor -- color of parent for which we are choosing colors
         * @param numberOfDesiredColors The number of colors we should make and return.  In the common case, this is 1, but it is sometimes used to set up edge colors (where we draw the edges on the way down and back up, so may result in a different number of choices than the node color itself)
         * @return frozen brushes generated from a fixed seed
         */
        public static Brush[] chooseContrastingColors(Brush originalColor, int numberOfDesiredColors)
        {
            Brush[] chosenColors = new Brush[numberOfDesiredColors];
            // The fixed seed makes every call return the same sequence, so lanes get the same
            // colours on each redraw; originalColor is not used in choosing them.
            Random rng = new Random(2);

            for (int i = 0; i < numberOfDesiredColors; i++)
            {
                byte[] bytes = new byte[3];
                rng.NextBytes(bytes);
                Color nextColor = Color.FromArgb(255, bytes[0], bytes[1], bytes[2]);
                chosenColors[i] = new SolidColorBrush(nextColor);
                // Frozen brushes are immutable and can be shared across threads and rows without
                // change notification.
                if (chosenColors[i].CanFreeze)
                {
                    chosenColors[i].Freeze();
                }
            }
            return chosenColors;
        }

        /**
         * Search for the unselected color that is maximally different from the current color.
         */
        public static Brush pickFarthestColor(HashSet<Brush> unselectedColors, Brush currentColor)
        {
            Brush result = currentColor;
            double farthestDistance = 0;

            foreach (Brush candidateBrush in unselectedColors)
            {
                Color current, candidate;
                double dist;

                // A brush that is not a SolidColorBrush throws InvalidCastException here, as does
                // a null currentColor once the set is not empty.
                current = ((SolidColorBrush)currentColor).Color;
                candidate = ((SolidColorBrush)candidateBrush).Color;

                // Squared RGB distance; for example (0,0,0) against (255,0,0) gives 65025. No
                // square root is needed because only the ordering matters.
                dist = Math.Pow(current.R - candidate.R, 2)
                    + Math.Pow(current.G - candidate.G, 2)
                    + Math.Pow(current.B - candidate.B, 2);

                // Using >= means a candidate at distance 0 still replaces currentColor, and on
                // ties the last one enumerated wins; an empty set returns currentColor unchanged.
                if (dist >= farthestDistance)
                {
                    farthestDistance = dist;
                    result = candidateBrush;
                }
            }
            return result;

        }

    }
}
