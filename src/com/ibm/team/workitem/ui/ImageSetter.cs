/*
 * Shows an icon, given by URL, in a WPF Image control. SetImageSource first checks for a local
 * file derived from the URL and uses it at once. Otherwise it hands GetImage to an OperationRunner
 * with a hidden progress viewer: GetImage asks the image content client for the icon's location in
 * the repository, and SetImage receives the result. SetImage turns that location into a bitmap,
 * or, after an authentication failure, logs in again and restarts from SetImageSource. Every
 * change to the picture goes through SetSource, which does nothing when no control was given.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.util;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui
{
    using System.IO;

    public class ImageSetter
    {
        private readonly ITeamRepository repository;
        private readonly Image imageControl;

        public ImageSetter(ITeamRepository repository, Image imageControl)
        {
            this.repository = repository;
            this.imageControl = imageControl;
        }

        public void SetImageSource(string iconURL)
        {
            // A null or empty URL clears the control with an empty bitmap rather than keeping the
            // previous picture.
            if (!string.IsNullOrEmpty(iconURL))
            {
                var icon = WorkItemPathUtility.GetFilePathFromIconURL(iconURL);
                // When the path derived from the URL already exists on disk, it is loaded directly
                // and no repository request is made.
                if (File.Exists(icon))
                {
                    var image = new BitmapImage(new Uri(icon));
                    this.SetSource(image);
                    return;
                }

                IProgressViewer progressViewer = new HiddenProgressViewer();

                var operation = new OperationRunner<string, string>(progressViewer);
                operation.Run(this.GetImage, iconURL, this.SetImage);
            }
            else
            {
                this.SetSource(new BitmapImage());
            }
        }

        private string GetImage(string iconURL, IProgressMonitor monitor)
        {
            // The monitor gets 100 units of work labelled with the fetching-icon text, and the
            // finally block closes it even when the lookup throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FETCHING_ICON, 100);
            try
            {
                return ImageContentClient.DefaultInstance.GetImageLocation(iconURL, this.repository, monitor);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private void SetImage(string iconURL, string imageLocation, bool isCancelled, Exception error)
        {
            // A cancelled run leaves the current image untouched.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                // If authentication is required, perform the processing required to restore the connection, 
                // then repeat the operation
                if (error is AuthenticationRequiredException)
                {
                    // The lookup is repeated only if the repository is connected after Login.
                    // Otherwise control falls through to the code below with whatever location was
                    // passed in.
                    this.repository.State = TeamRepositoryState.NOT_CONNECTED;
                    this.repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
                    CommonLoginUtils.Login(this.imageControl, this.repository);
                    if (this.repository != null && this.repository.State == TeamRepositoryState.CONNECTED)
                    {
                        this.SetImageSource(iconURL);
                        return;
                    }
                }
            }

            try
            {
                // A null location yields an empty bitmap. A bad URI or load failure is only traced
                // as a warning, and the previous image stays.
                var bitmapImage = imageLocation != null ? new BitmapImage(new Uri(imageLocation)) : new BitmapImage();
                this.SetSource(bitmapImage);
            }
            catch (Exception error1)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "ImageSetter::SetImage error " + error1);
            }
        }

        private void SetSource(BitmapImage image)
        {
            if (this.imageControl != null)
            {
                this.imageControl.Source = image;
            }
        }
    }
}
