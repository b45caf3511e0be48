/*
 * Renders report images with overlays into PNG files and prepares an empty output directory for
 * them. StoreImage builds a canvas from the image brush and overlay elements, then hands it to
 * SaveCanvasToPng to render and encode it. EmptyDirectory clears any existing directory by
 * recursive deletion, then recreates it, and reports failures as a user error message instead of
 * throwing.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZalnoVex.AnalysisApplication.Messaging;
using ZalnoVex.AnalysisApplication.Report;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI.Source.Report
{
   public static class ImageExportHelper
    {
        /// <summary>
        /// The canvas is never shown on screen, so it is measured and arranged by hand. Its layout
        /// transform is removed so the render uses the canvas's own Width and Height, then put back
        /// after saving.
        /// </summary>
        private static void SaveCanvasToPng(string filename, Canvas surface)
        {
            var originalTransform = surface.LayoutTransform;
            surface.LayoutTransform = null;

            var size = new Size(surface.Width, surface.Height);
            surface.Measure(size);
            surface.Arrange(new Rect(size));

            // At 96 DPI one device-independent unit is one pixel, so a 512.7 x 400 canvas gives a
            // 512 x 400 bitmap after the int casts truncate.
            var renderBitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96d, 96d, PixelFormats.Pbgra32);
            renderBitmap.Render(surface);

            // FileMode.Create overwrites an existing file of the same name.
            using (var outStream = new FileStream(filename, FileMode.Create))
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                encoder.Save(outStream);
            }
            surface.LayoutTransform = originalTransform;
        }

        /// <summary>
        /// Any exception from deleting or creating, at any depth, is caught here and shown as an
        /// error that logs the path; callers get no exception.
        /// </summary>
        public static void EmptyDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    DeleteDirectoryContents(path);
                Directory.CreateDirectory(path);
            }
            catch (Exception)
            {
                MessageManager.AddMessage(new UserMessage(Resources.ERROR_NO_WRITE_ACCESS_RIGHTS_TO_SELECTED_PATH, MessageType.Error) { LoggedMessageText = path, Type = MessageType.Error, Time = DateTime.Now });
            }
        }

        /// <summary>
        /// Works depth first: files at this level are removed, then each subdirectory is emptied
        /// and deleted, and only then this directory, which is empty by that point.
        /// </summary>
        private static void DeleteDirectoryContents(string path)
        {
            string[] files = Directory.GetFiles(path);
            string[] directories = Directory.GetDirectories(path);

            foreach (string file in files)
            {
                // Resets attributes such as read-only so that File.Delete can remove the file.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in directories)
                DeleteDirectoryContents(dir);

            Directory.Delete(path, false);
        }

        public static void StoreImage(string filename, IXvaSession session, ImageBrush image, Size imageSize, ProjectionType projectionType, VentricleResultPage ventricleResultPage, IMeasData measData = null)
        {
            // With no image, nothing is written and no file is created.
            if (image == null)
                return;
            ReportCanvas surface = new ReportCanvas();
            ObservableCollection<UIElement> overlayElements = ExtractUiElements.GetOverlayElements(session, projectionType, ventricleResultPage, measData);
            surface.Width = imageSize.Width;
            surface.Height = imageSize.Height;
            surface.Background = image;
            // Overlays are copied into a new collection so the canvas does not hold the collection
            // it was given.
            surface.Elements = new ObservableCollection<UIElement>(overlayElements);
            SaveCanvasToPng(filename, surface);
        }
    }
}
