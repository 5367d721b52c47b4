/*
 * Pairs a bitmap with the resource stream it was read from, so one Dispose call releases both.
 * Dispose closes the stream and the image under a lock, then nulls both fields. A flag makes any
 * later call do nothing.
 */
using System;
using System.Windows.Resources;
using System.IO;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    /// <summary>
    /// Wrapper class that encapsulates an Image. 
    /// </summary>
    public class WrapperImage: IDisposable
    {
        private System.Drawing.Image _img;
        private StreamResourceInfo _resourceInfo;
        private bool _isDisposed = false;

        public System.Drawing.Image Img
        {
            get
            {
                return _img;
            }
        }

        public StreamResourceInfo ResourceInfo
        {
            get
            {
                return _resourceInfo;
            }
        }

        public WrapperImage(StreamResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
            // A Bitmap built from a stream needs that stream to stay open while the bitmap lives,
            // so the stream is kept here and closed only in Dispose.
            _img = new System.Drawing.Bitmap(_resourceInfo.Stream);
        }

        public void Dispose()
        {
            lock (this)
            {
                if (!_isDisposed)
                {
                    if (_resourceInfo != null && _resourceInfo.Stream != null)
                    {
                        _resourceInfo.Stream.Dispose();
                    }

                    if (_img != null)
                    {
                        _img.Dispose();
                    }
                    _resourceInfo = null;
                    _img = null;

                    _isDisposed = true;
                }
            }
        }
    }
}
