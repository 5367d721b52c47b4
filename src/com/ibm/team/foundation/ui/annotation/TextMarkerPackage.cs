/*
 * Registers the annotation service with Visual Studio once the shell has finished loading, and
 * hands out a FileAnnotator when that service is requested. Initialize stores the package in the
 * static Instance and reads the shell's zombie property. If the shell is already active, the
 * service is added at once. Otherwise the package subscribes to shell property changes, and
 * OnShellPropertyChange adds the service when the zombie flag turns false, then unsubscribes.
 * CreateService is the lazy callback behind both registration paths.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel.Design;
using System;
using Microsoft.VisualStudio;
using System.Diagnostics;
using System.Globalization;
using com.ibm.team.foundation.ui.annotation.handler;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Utilities;
 
 
 
namespace com.ibm.team.foundation.ui.annotation
{
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid("e9e257ab-a25b-4119-92a4-71d449f6bb3b")]
    [ProvideAutoLoad("adfc4e61-0397-11d1-9f4e-00a0c911004f")]
    [ProvideAutoLoad("adfc4e62-0397-11d1-9f4e-00a0c911004f")]
    [ProvideAutoLoad("ADFC4E64-0397-11D1-9F4E-00A0C911004F")]
    public sealed class TextMarkerPackage : Package, IVsShellPropertyEvents 
    {
        /// <summary>
        /// Cookie for the shell property subscription. It is nonzero only while the package waits
        /// for the shell to leave the zombie state, and OnShellPropertyChange resets it to 0 after
        /// unadvising.
        /// </summary>
        private uint cookie = 0;  
        /// <summary>
        /// Initializes a new instance of the TextMarkerPackage class.
        /// </summary>
        /// <remarks>
        /// The Visual Studio package system requires that all packages have a public default constructor.
        /// Also, do not do any initialization here, use the Initialize() method inherited from the Package class instead.
        /// </remarks>
        public TextMarkerPackage()
            : base()
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
        }

        protected override void Initialize()
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));

            base.Initialize();
            // Instance is assigned before the service is registered, so it is already set on
            // either path below.
            Instance = this;
            var scmService = base.GetService(typeof(SVsShell)) as IVsShell;
            if (scmService != null)
            {
                object zombie;
                ErrorHandler.ThrowOnFailure(scmService.GetProperty((int)__VSSPROPID.VSSPROPID_Zombie, out zombie));
                // The service is added immediately only when the property is a bool equal to
                // false; any other value falls through to the subscription.
                if (zombie is bool && !(bool)zombie)
                {
                    ((IServiceContainer)this).AddService(typeof(IAnnotationServiceProvider), CreateService, true);
                    // Returning here skips AdviseShellPropertyChanges, so cookie stays 0 when the
                    // shell was already active.
                    return;
                }
                ErrorHandler.ThrowOnFailure(scmService.AdviseShellPropertyChanges(this, out cookie));
            }
        }

        /// <summary>
        /// Service creator callback: it returns a new FileAnnotator only when called for this
        /// package's container with the annotation service type, and null for any other container
        /// or type.
        /// </summary>
        private object CreateService(IServiceContainer container, Type serviceType)
        {
            if (container != this)
            {
                return null;
            }
            if (typeof(IAnnotationServiceProvider) == serviceType)
            {
                return new FileAnnotator();
            }
            return null;
        }
        public static TextMarkerPackage Instance;

        public int OnShellPropertyChange(int propid, object var)
        {
            // The cast to bool runs only when propid is the zombie property; other property
            // changes are ignored and still return S_OK.
            if (propid == (int)__VSSPROPID.VSSPROPID_Zombie && !(bool)var)
            {
                ((IServiceContainer)this).AddService(typeof(IAnnotationServiceProvider), CreateService, true);
                
                var scmService = base.GetService(typeof(SVsShell)) as IVsShell;
                if (scmService != null)
                {
                    // Unsubscribing after the first switch means the service is added only once
                    // per subscription.
                    ErrorHandler.ThrowOnFailure(scmService.UnadviseShellPropertyChanges(this.cookie));
                }
                this.cookie = 0;
            }
            return VSConstants.S_OK;
        }
    }
}
