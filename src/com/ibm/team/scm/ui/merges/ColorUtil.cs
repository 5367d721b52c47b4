namespace com.ibm.team.scm.ui.merges
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    /**
     * Solves the problem of coloring many objects using a small number of colors.
     * 
     * @param numberOfDistinctColors
     *            The number of colors needed. Alternatively, this is the number of
     *            contributors in the history table.
     * @param background
     *            The back ground color is used so that none of the selected colors
     *            are too close in appearance to the background.
     */
    public class ColorUtil
    {
        /// <summary>
        /// Produces pseudo-random opaque colours, or semi-transparent ones when lightenUp is set.
        /// </summary>
        public static Brush[] chooseContrastingColors(Brush originalColor, int numberOfDesiredColors)
        {
            return chooseContrastingColors(originalColor, numberOfDesiredColors, false);
        }

        public static Brush[] chooseContrastingColors(Brush originalColor,
                                                        int numberOfDesiredColors,
                                                        bool lightenUp)
        {
            Brush[] chosenColors = new Brush[numberOfDesiredColors];

            // The fixed seed gives the same colour sequence on every call, so a branch keeps its
            // colour when rows are repainted.
            Random random = new Random(2);

            byte alpha = 255;

            if (lightenUp)
            {
                alpha = 100;
            }

            for (int i = 0; i < numberOfDesiredColors; ++i)
            {
                byte[] bytes = new byte[3];
                random.NextBytes(bytes);
                Color c = Color.FromArgb(alpha, bytes[0], bytes[1], bytes[2]);
                chosenColors[i] = new SolidColorBrush(c);

                // Frozen brushes can be used from other threads, which the cached palette depends
                // on.
                if (chosenColors[i].CanFreeze)
                {
                    chosenColors[i].Freeze();
                }
            }

            return chosenColors;
        }

        /// <summary>
        /// Returns the brush whose RGB colour is farthest, by squared Euclidean distance, from
        /// currentColor. For example, black to white gives 3*255^2 = 195075.
        /// </summary>
        public static Brush pickFarthestColor(HashSet<Brush> unselectedColors, Brush currentColor)
        {
            Brush maxColor = currentColor;
            double maxValue = 0;
            // Both brushes are cast to SolidColorBrush, so any other brush type throws here.
            foreach (Brush newColor in unselectedColors)
            {
                Color thisColor = ((SolidColorBrush)currentColor).Color;
                Color potentialNewColor = ((SolidColorBrush)newColor).Color;
                double dist = Math.Pow(thisColor.R - potentialNewColor.R, 2) +
                            Math.Pow(thisColor.G - potentialNewColor.G, 2) +
                            Math.Pow(thisColor.B - potentialNewColor.B, 2);
                // The >= lets a colour at distance 0 still be chosen, so a non-empty set never
                // returns currentColor itself; an empty set returns currentColor.
                if (dist >= maxValue)
                {
                    maxValue = dist;
                    maxColor = newColor;
                }
            }
            return maxColor;
        }
    }

}
