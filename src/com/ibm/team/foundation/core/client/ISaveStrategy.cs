using System;

namespace com.ibm.team.foundation.core.client {
	public interface ISaveStrategyProvider {
		/// <summary>
		/// Create a save strategy
		/// </summary>
		ISaveStrategy CreateSaveStrategy();
	}

	/// <summary>
	/// Save may run the method at once or hold it until Apply; Clear drops held requests.
	/// </summary>
	public interface ISaveStrategy {

		/// <summary>
		/// Save the given method and parmeters to invoke.
		/// </summary>
		void Save(Delegate methodToRun, object[] parms);

		/// <summary>
		/// Apply the saved info.
		/// </summary>
		void Apply();

		/// <summary>
		/// Clear all the saved info.
		/// </summary>
		void Clear();
	}
}
