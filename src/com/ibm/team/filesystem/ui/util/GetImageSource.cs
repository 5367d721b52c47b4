/*
 * Pass-through value converter: Convert returns its input unchanged, and ConvertBack always
 * throws.
 */
namespace com.ibm.team.filesystem.ui.util
{
   using System;
   using System.Globalization;
   using com.ibm.team.filesystem.ui.resources;
   using System.Windows.Data;

   public class GetImageSource : IValueConverter
   {
      /// <summary>
      /// A shared instance that bindings can reference instead of creating their own.
      /// </summary>
      public static GetImageSource Instance = new GetImageSource();

      #region IValueConverter Members

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         return value;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Binding back to the source is not supported, so two-way bindings will throw.
         throw new Exception(FilesystemUILibraryResources.NotImplemented);
      }

      #endregion
   }
}
