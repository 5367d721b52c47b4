/*
 * An Image that plays a GIF by animating an integer FrameIndex from 0 to the last frame, repeating
 * forever. Setting Uri decodes the file, rebuilds the animation and shows frame 0. Each FrameIndex
 * change swaps Source to that decoded frame. Show and Hide toggle visibility and start or stop the
 * animation, and the animating flag lets a new Uri resume playback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace com.ibm.team.foundation.ui {
	public class AnimatedImage : Image {

		public static readonly DependencyProperty FrameIndexProperty =
				DependencyProperty.Register("FrameIndex", typeof(int),
				typeof(AnimatedImage), new UIPropertyMetadata(0, new PropertyChangedCallback(ChangeFrameIndex)));

		private GifBitmapDecoder decoder;
		private Int32Animation animation;
		private bool animating;
		private Uri uri;

		public int FrameIndex {
			get {
				return (int)GetValue(FrameIndexProperty);
			}
			set {
				SetValue(FrameIndexProperty, value);
			}
		}

		private static void ChangeFrameIndex(DependencyObject o,
			DependencyPropertyChangedEventArgs e) {
			AnimatedImage image = o as AnimatedImage;
			if (image != null) {
				// Relies on decoder holding the frames from the current Uri, so the index stays
				// within 0 to Count-1.
				image.Source = image.decoder.Frames[(int)e.NewValue];
				image.InvalidateVisual();
			}
		}

		public static readonly DependencyProperty UriProperty =
			DependencyProperty.Register("Uri", typeof(Uri),
			typeof(AnimatedImage), new UIPropertyMetadata(null, new PropertyChangedCallback(ChangeUri)));
		public Uri Uri {
			get {
				return (Uri)GetValue(UriProperty);
			}
			set {
				SetValue(UriProperty, value);
			}
		}

		private static void ChangeUri(DependencyObject o,
			DependencyPropertyChangedEventArgs e) {
			AnimatedImage image = o as AnimatedImage;
			if (image != null) {
				Uri uri = e.NewValue as Uri;
				// A null Uri is ignored and the current frames are kept.
				if (uri != null) {
					bool running = image.animating;
					// Stopped before the decoder is replaced, so the running animation stops
					// driving frames from the old decoder.
					image.StopAnimation();
					image.decoder = new GifBitmapDecoder(uri, BitmapCreateOptions.PreservePixelFormat,
						BitmapCacheOption.Default);
					// Plays 5 frames per second: the seconds are Count/5 and the milliseconds are
					// the fractional part. For 13 frames, 13/5 gives 2 s and (2.6 - 2) * 1000
					// gives 600 ms, so one cycle lasts 2.6 s.
					image.animation = new Int32Animation(0, image.decoder.Frames.Count - 1,
						new Duration(new TimeSpan(0, 0, 0, image.decoder.Frames.Count / 5,
							(int)(((image.decoder.Frames.Count / 5.0) - (image.decoder.Frames.Count / 5)) * 1000))));
					image.animation.RepeatBehavior = RepeatBehavior.Forever;
					image.Source = image.decoder.Frames[0];
					if (running) {
						image.StartAnimation();
					}
				}
			}
		}

		public void Show() {
			Visibility = Visibility.Visible;
			StartAnimation();
		}

		public void Hide() {
			Visibility = Visibility.Hidden;
			StopAnimation();
		}

		private void StartAnimation() {
			BeginAnimation(FrameIndexProperty, animation);
			// Stays false if no Uri has built an animation yet, since BeginAnimation with null
			// only clears animations.
			animating = animation != null;
		}

		private void StopAnimation() {
			BeginAnimation(FrameIndexProperty, null);
			animating = false;
		}
	}
}
