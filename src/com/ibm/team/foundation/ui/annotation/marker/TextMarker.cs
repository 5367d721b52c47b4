using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.Text.Outlining;

using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.ui.annotation.marker
{
    /// <summary>
    /// Text marker control to render text markers.
    /// </summary>
   internal class TextMarker : Canvas, IWpfTextViewMargin, ITextViewMargin, IDisposable
    {
        /// <summary>
        /// GetTextViewMargin compares requested names against this constant, so it must match the
        /// Name attribute on the factory.
        /// </summary>
        public const string MarginName = "IBM_RTC_AnnotationMargin";

        /// <summary>
        /// Gets or sets the margin factory.
        /// </summary>
        /// <value>The margin factory.</value>
        public MarginFactory MarginProvider { get; private set; }

        /// <summary>
        /// Text view instance.
        /// </summary>
        private IWpfTextView _textView;


        /// <summary>
        /// Flag to track the disposed status.
        /// </summary>
        private bool _isDisposed;
    

        /// <summary>
        /// Private constructor.
        /// </summary>
        /// <param name="textViewHost">Text view host instance.</param>        
        private TextMarker(
            IWpfTextViewHost textViewHost, IWpfTextViewMargin parentMargin, MarginFactory marginFactory)
        {
            _textView = textViewHost.TextView;
            MarginProvider = marginFactory;

            var drawingVisual = new DrawingVisual();

            // The same MarkerElement is returned for VisualElement and GetMarginFrameworkElement,
            // so the editor and callers share one canvas.
            markerElement = new MarkerElement(_textView, drawingVisual);
        }

        private MarkerElement markerElement;

        public FrameworkElement GetMarginFrameworkElement()
        {
            return markerElement;
        }

        /// <summary>
        /// Throws an ObjectDisposedException if this object has already been disposed.
        /// </summary>
        private void ThrowIfDisposed()
        {
            // The margin properties call this so the editor cannot use the canvas after disposal.
            if (_isDisposed)
            {
                throw new ObjectDisposedException(MarginName);
            }
        }

        /// <summary>
        /// Create an instance of <see cref="TextMarker" />.
        /// </summary>
        /// <param name="textViewHost">The text view host instance.</param>
        /// <param name="parentMargin">The parent margin.</param>
        /// <param name="marginProvider">Margin provider instance.</param>
        /// <returns>A new instance of <see cref="TextMarker" />.</returns>
        public static TextMarker Create(
            IWpfTextViewHost textViewHost, IWpfTextViewMargin parentMargin, MarginFactory marginProvider)
        {
            
            // Returning null here gives the editor no margin rather than a half-built one.
            if (textViewHost == null || parentMargin == null)
            {
                return null;
            }

            return new TextMarker(textViewHost, parentMargin, marginProvider);
        }

        #region IWpfTextViewMargin members

        /// <summary>
        /// Gets the visual element.
        /// </summary>        
        public FrameworkElement VisualElement
        {
            // Since this class implements IWpfTextViewMargin and this is an exported type
            // this getter will be used by the text editor to obtain the visual element used
            // to represent this margin.
            get
            {
                ThrowIfDisposed();
                return markerElement;
            }
        }

        /// <summary>
        /// Gets the margin size.
        /// </summary>        
        public double MarginSize
        {
            get
            {
                ThrowIfDisposed();
                // The margin sits to the left of the text, so its size here is the element's
                // width as laid out by WPF.
                return markerElement.ActualWidth;
            }
        }

        /// <summary>
        /// Gets a value indicating if the margin is enabled.
        /// </summary>        
        public bool Enabled
        {
            get
            {
                ThrowIfDisposed();
                return markerElement.IsEnabled;
            }
        }

        /// <summary>
        /// Returns an instance of the margin if this is the margin that has been requested.
        /// </summary>
        /// <param name="marginName">The name of the margin requested.</param>
        /// <returns>An instance of <see cref="TextMarker" /> or null.</returns>
        public ITextViewMargin GetTextViewMargin(string marginName)
        {
            // Only the exact margin name matches; the comparison is ordinal and case-sensitive.
            return (marginName == TextMarker.MarginName) ? (ITextViewMargin)this : null;
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Perform cleanup when instance is disposed.
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!_isDisposed)
            {
                GC.SuppressFinalize(this);
                markerElement.Dispose();

                _isDisposed = true;
            }
        }
        #endregion

        public MouseEventHandler HandleScroll { get; set; }
        

    }
}
