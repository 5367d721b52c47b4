namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Converts HSL to RGB using the chroma and sector method.
    /// </summary>
    public class HSLColorUtil
    {
        /// <summary>
        /// Converts HSL Color to RGB Color based on the Algorithm as explained at http://www.easyrgb.com/index.php?X=MATH&H=19#text19
        /// </summary>
        /// <param name="hue"> hue from 0 to 360</param>
        /// <param name="saturation"> saturation between 0 to 1</param>
        /// <param name="luminosity">luminosity between 0 to 1</param>
        /// <param name="R">Red component from 0 to 255</param>
        /// <param name="G">Green component from 0 to 255</param>
        /// <param name="B">Blue component from 0 to 255</param>
        public static void GetRGBFromHSLColor(int hue, float saturation, float luminosity, out int R, out int G, out int B)
        {
            //Step 1.
            float C;
            // h is the hue sector in the range 0 to 6. A hue of 360 or more reaches the final
            // branch and produces grey.
            float h = hue/60f;
            //Step 2.
            if(luminosity < .5)
            {
                C = 2 * luminosity * saturation;
            }else
            {
                C = (2 - 2*luminosity)*saturation;
            }
            //Step 3.
            float X = C * (1 - System.Math.Abs(h % 2 - 1));
            
            // Step 4 and 5 combined.
            float R1,G1,B1;
            if(h < 1)
            {
                R1 = C; G1 = X; B1 = 0;
            }else if(h < 2)
            {
                R1 = X; G1 = C; B1 = 0;
            }else if(h < 3)
            {
                R1 = 0; G1 = C; B1=X;
            }else if(h < 4)
            {
                R1 = 0; G1 = X; B1 = C;
            }else if(h < 5)
            {
                R1 = X; G1 = 0; B1 = C;
            }else if(h < 6)
            {
                R1 = C; G1 = 0; B1 = X;
            }else
            {
                R1 = 0; G1 = 0; B1 = 0;
            }
            //Step 6.
            float m =  luminosity - C/2;
            // The cast truncates and does not clamp, so input outside the documented ranges gives
            // values outside 0 to 255.
            R = (int)(255 * (R1 + m));
            G = (int)(255 * (G1 + m));
            B = (int)(255 * (B1 + m));
        }
    }
}
