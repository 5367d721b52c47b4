using System;
using System.Globalization;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.OLE.Interop;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Registers the jazz source control provider under VS setting registry,
	/// as well as defines the StructureType for this provider.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class ProvideSourceControlProvider : RegistrationAttribute
	{
		#region Fields
		/// <summary>
		/// Registry name of this source control provider.
		/// </summary>
		private string regName;
		/// <summary>
		/// User visible name of this source control provider.
		/// </summary>
		private string uiName;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="regName">Registry name of this source control provider.</param>
		/// <param name="uiName">User visible name of this source control provider.</param>
		public ProvideSourceControlProvider(string regName, string uiName)
		{
			this.regName = regName;
			this.uiName = uiName;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the registry name of the source control provider.
		/// </summary>
		public string RegName
		{
			get { return this.regName; }
		}

		/// <summary>
		/// Gets the unique registry identifier of the source control provider.
		/// </summary>
		public Guid RegGuid
		{
			// Fixed from GuidList whatever the constructor arguments are, so every use of this
			// attribute writes the same provider key.
			get { return GuidList.guidSccProvider; }
		}

		/// <summary>
		/// Gets the user visible name of the source control provider.
		/// </summary>
		public string UIName
		{
			get { return this.uiName; }
		}

		/// <summary>
		/// Gets the unique name of the source control provider.
		/// </summary>
		public Guid UINamePkg
		{
			get { return GuidList.guidSccProviderPkg; }
		}

		/// <summary>
		/// Gets the service id for this source control provider.
		/// </summary>
		public Guid SccProviderService
		{
			get { return GuidList.guidSccProviderService; }
		}
		#endregion

		#region Overridden implementation

		/// <summary>
		/// Called to register this attribute with the given context.  The context
		/// contains the location where the registration information should be placed.
		/// It also contains other information such as the type being registered and path information.
		/// </summary>
		public override void Register(RegistrationContext context)
		{
			context.Log.WriteLine(String.Format(CultureInfo.CurrentCulture, "JazzSccProvider:\t\t{0}\n",
												 this.RegName));
			// Resulting layout: SourceControlProviders\{provider guid}, whose default value is
			// RegName and whose Service value is the service GUID. Its Name subkey has UIName as
			// the default value and the package GUID as Package.
			using (Key sccRootKey = context.CreateKey("SourceControlProviders"))
			{
				using (Key sccProviderKey = sccRootKey.CreateSubkey(this.RegGuid.ToString("B")))
				{
					sccProviderKey.SetValue(String.Empty, this.RegName);
					sccProviderKey.SetValue("Service", this.SccProviderService.ToString("B"));
					using (Key subkey = sccProviderKey.CreateSubkey("Name"))
					{
						subkey.SetValue(String.Empty, this.UIName);
						subkey.SetValue("Package", this.UINamePkg.ToString("B"));
						subkey.Close();
					}
					sccProviderKey.Close();
				}
				sccRootKey.Close();
			}
		}

		/// <summary>
		/// Unregister this source control provider.
		/// </summary>
		/// <param name="context">Context Information</param>
		public override void Unregister(RegistrationContext context)
		{
			// Removes the provider key at the same GUID path that Register created.
			context.RemoveKey("SourceControlProviders\\" + this.RegGuid.ToString("B"));
		}
		#endregion
	}
}
