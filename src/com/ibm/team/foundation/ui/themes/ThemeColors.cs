/*
 * Names of VsBrushes properties, each ending in Key, used as lookup keys for
 * ThemeColorProvider.GetThemedColor, which drops those last three characters to form the resource
 * key.
 */
namespace com.ibm.team.foundation.ui.themes
{
    public static class ThemeColors
    {
        public const string WindowTextKey = "WindowTextKey";
        public const string WindowKey = "WindowKey";
        public const string FontLightBlue = "VizSurfaceSteelBlueLightKey";
        public const string FontMediumBlue = "VizSurfaceSteelBlueMediumKey";
        public const string FontMediumBrown = "VizSurfaceBrownMediumKey";
        public const string GrayText = "GrayTextKey";      
        public const string FontStrongDarkBlue = "VizSurfaceStrongBlueDarkKey";        
        public const string FontDarkBlue = "VizSurfaceSteelBlueDarkKey";

    }
}
