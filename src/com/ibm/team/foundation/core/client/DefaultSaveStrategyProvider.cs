using System;

namespace com.ibm.team.foundation.core.client {
	/// <summary>
	/// A provider for the default save strategy.
	/// </summary>
	internal class DefaultSaveStrategyProvider : ISaveStrategyProvider
	{
		#region ISaveStrategyProvider Members

		/// <summary>
		/// Each call returns a new strategy, so callers never share one instance.
		/// </summary>
		public ISaveStrategy CreateSaveStrategy() {
			return new DefaultSaveStrategy();
		}

		#endregion
	}

	/// <summary>
	/// The default save strategy that runs the given method immediately.
	/// </summary>
	internal class DefaultSaveStrategy : ISaveStrategy {

		#region ISaveStrategy Members

		public void Save(Delegate methodToRun, object[] Params)
		{ 
			// Runs at once with the arguments unchanged; exceptions from the method come back
			// wrapped in TargetInvocationException.
			methodToRun.DynamicInvoke(Params);
		}

		/// <summary>
		/// Nothing is held after Save, so Apply and Clear have no work.
		/// </summary>
		public void Apply() {
		}

		public void Clear() {
		}

		#endregion
	}
}
