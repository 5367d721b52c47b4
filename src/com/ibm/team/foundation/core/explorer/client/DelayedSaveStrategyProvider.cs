/*
 * Implements ISaveStrategyProvider by handing out DelayedSaveStrategy objects as the save
 * strategy.
 */
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.core.explorer.client
{
	internal class DelayedSaveStrategyProvider : ISaveStrategyProvider
	{

		public ISaveStrategy CreateSaveStrategy()
		{
			// Each call builds a new instance instead of reusing a shared one.
			return new DelayedSaveStrategy();
		}
	}
}
