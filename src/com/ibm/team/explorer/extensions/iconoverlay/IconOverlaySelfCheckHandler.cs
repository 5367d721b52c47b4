/*
 * Reports the state of the file status icon overlays as one category status for the self-check. It
 * returns a warning when the preference turns the overlays off, an error naming each overlay image
 * whose file is absent, OK otherwise, and an error with the message when any step throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.explorer.extensions.iconoverlay.resources;
using com.ibm.team.foundation.core.explorer;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.explorer.extensions.iconoverlay
{
    /// <summary>
    /// The self-check of the file status icon overlays: whether they are turned on in the
    /// preferences, and whether the overlay images the shell shows are installed beside the
    /// library.
    /// </summary>
    public class IconOverlaySelfCheckHandler : ISelfCheckRunHandler
    {
        /// <summary>
        /// The seven overlay images looked up through GetImagePath; each one whose file is absent
        /// is named in the error.
        /// </summary>
        private static readonly string[] OverlayIcons =
        {
            ImageCollection.SHARED_ICON,
            ImageCollection.OUTGOING_ICON,
            ImageCollection.INCOMING_ICON,
            ImageCollection.CONFLICT_ICON,
            ImageCollection.UNRESOLVED_ICON,
            ImageCollection.IGNORED_ICON,
            ImageCollection.LOCKED_ICON
        };

        public CategoryStatus RunSelfCheck()
        {
            string category = IconOverlayResources.ICON_OVERLAYS;
            try
            {
                // With the overlays turned off, the image files are not checked at all.
                if (!RTCShellPreferencesManager.DefaultInstance.GetGeneralPreferences().ShowIconOverlays)
                {
                    return new CategoryStatus(Severity.WARNING, category, IconOverlayResources.ICON_OVERLAYS_OFF);
                }

                List<string> missing = new List<string>();
                foreach (string icon in OverlayIcons)
                {
                    if (!File.Exists(ImageCollection.GetImagePath(icon)))
                    {
                        missing.Add(icon);
                    }
                }
                if (missing.Count > 0)
                {
                    // The missing image names are listed in the message, separated by a comma and
                    // a space.
                    return new CategoryStatus(Severity.ERROR, category,
                        string.Format(IconOverlayResources.ICON_OVERLAY_IMAGES_MISSING, string.Join(", ", missing.ToArray())));
                }
                return new CategoryStatus(Severity.OK, category, IconOverlayResources.ICON_OVERLAYS_OK);
            }
            catch (Exception e)
            {
                // Any exception, such as one from reading the preferences, becomes an error status
                // carrying the exception.
                return new CategoryStatus(Severity.ERROR, category, string.Format(IconOverlayResources.ICON_OVERLAY_CHECK_FAILED, e.Message), e);
            }
        }
    }
}
