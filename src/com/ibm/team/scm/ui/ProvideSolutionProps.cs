using System;
using System.Globalization;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// The ProvideSolutionProps attribute is defined to enable solution persistence of solution/project properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	internal sealed class ProvideSolutionProps : RegistrationAttribute
	{
		#region Fields
		/// <summary>
		/// Used as the subkey name under SolutionPersistence, so Register and Unregister must see
		/// the same value.
		/// </summary>
		private string propName;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="propName">The id of the solution/project property.</param>
		public ProvideSolutionProps(string propName)
		{
			this.propName = propName;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the id of the provided solution/project property.
		/// </summary>
		public string PropName
		{
			get { return this.propName; }
		}
		#endregion

		#region Overridden implementation

		/// <summary>
		/// Called to register this attribute with the given context.  The context
		/// contains the location where the registration inforomation should be placed.
		/// It also contains other information such as the type being registered and path information.
		/// </summary>
		public override void Register(RegistrationContext context)
		{
			context.Log.WriteLine(String.Format(CultureInfo.InvariantCulture, "ProvideSolutionProps: ({0} = {1})", context.ComponentType.GUID.ToString("B"), this.PropName));

			// Starts as null so that the finally block closes the key only if CreateKey succeeded.
			// It still closes the key when SetValue throws.
			Key key = null;
			try
			{
				key = context.CreateKey(String.Format(CultureInfo.InvariantCulture, "{0}\\{1}", "SolutionPersistence", this.PropName));
				// The default value is the component GUID in "B" form, with braces and hyphens (38
				// characters).
				key.SetValue(string.Empty, context.ComponentType.GUID.ToString("B"));
			}
			finally
			{
				if (key != null)
				{
					key.Close();
				}
			}
		}

		/// <summary>
		/// Unregister this source control plugin.
		/// </summary>
		/// <param name="context">Context Information</param>
		public override void Unregister(RegistrationContext context)
		{
			// Unregister solution properties
			context.RemoveKey(String.Format(CultureInfo.InvariantCulture, "{0}\\{1}", "SolutionPersistence", this.PropName));
		}
		#endregion
	}
}
