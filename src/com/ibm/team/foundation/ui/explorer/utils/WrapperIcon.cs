/*
 * Pairs a System.Drawing icon with the resource stream it was decoded from, so one Dispose call
 * releases both. The constructors decode the icon from the stream, optionally at a requested size.
 * Dispose closes the stream, disposes the icon and clears both fields under a lock. A flag makes
 * repeat calls do nothing.
 */
using System;
using System.Windows.Resources;
using System.IO;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    /// <summary>
    /// Wrapper class that encapsulates an icon. 
    /// </summary>
    public class WrapperIcon: IDisposable
    {
        private System.Drawing.Icon _ico;
        private StreamResourceInfo  _resourceInfo;
        private bool                _isDisposed = false;

        public System.Drawing.Icon Ico
        { 
            get
            {
                return _ico;
            }
        }

        public StreamResourceInfo ResourceInfo
        {
            get
            {
                return _resourceInfo;
            }
        }
       
        public WrapperIcon(StreamResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
            _ico = new System.Drawing.Icon(_resourceInfo.Stream);
        }
        
        /// <summary>
        /// Width and height pass to the Icon constructor, which selects the image in the icon file
        /// closest to that size.
        /// </summary>
        public WrapperIcon(StreamResourceInfo resourceInfo, int width, int height)
        {
            _resourceInfo = resourceInfo;
            _ico = new System.Drawing.Icon(_resourceInfo.Stream, width, height);
        }

        public void Dispose()
        {
            // The lock and the flag together ensure that concurrent or repeated calls release the
            // stream and the icon only once.
            lock (this)
            {
                 if (!_isDisposed)
                 {
                     if (_resourceInfo != null && _resourceInfo.Stream != null)
                     {
                         _resourceInfo.Stream.Dispose();
                     }

                     if (_ico != null)
                     {
                        _ico.Dispose();
                     }
                     _resourceInfo = null;
                     _ico = null;
                     
                     _isDisposed = true;
                 }
            }
        }
        

    }
}
