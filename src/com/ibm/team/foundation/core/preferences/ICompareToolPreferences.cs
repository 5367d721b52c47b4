/*
 * Adds preference handling to the external compare tool description. Every compare property except
 * Name and DisplayName has one IsDefault check and one Key method, grouped as two-way, three-way
 * and auto. A tool can also be reset to defaults, created fresh, filled from another tool, cloned,
 * or given one key and string value at a time.
 */
using System;

namespace com.ibm.team.foundation.core.preferences
{
    public interface ICompareToolPreferences : IExternalCompareTool
    {
		#region check default functions
		
		/// <summary>
		/// There are ten checks here, matching the ten Key methods below: four for two-way, three
		/// for three-way and three for auto.
		/// </summary>
		bool IsDefaultSupportsCompare();
		bool IsDefaultTwoWayCompareExecutable();
		bool IsDefaultTwoWayLocalArgs();
		bool IsDefaultTwoWayRemoteArgs();
		
		bool IsDefaultSupportsThreeWayCompare();
		bool IsDefaultThreeWayCompareExecutable();
		bool IsDefaultThreeWayCompareArgs();

		bool IsDefaultSupportsAuto();
		bool IsDefaultAutoExecutable();
		bool IsDefaultAutoArgs();


        #endregion

		#region Default Set
		void SetDefault();

		ICompareToolPreferences CreateInstance();
		void PopulateFrom(ICompareToolPreferences fromTool);
		ICompareToolPreferences Clone();

		#endregion

		#region Apply preference
		void ApplyPreference(String key, String value);
		#endregion

		#region key functions
        String KeySuffix();

        String KeySupportTwoWayCompare();
        String KeyTwoWayCompareExecutable();
        String KeyTwoWayLocalArgs();
        String KeyTwoWayRemoteArgs();

        String KeySupportThreeWayCompare();
        String KeyThreeWayCompareExecutable();
		String KeyThreeWayCompareArgs();

        String KeySupportAuto();
        String KeyAutoExecutable();
        String KeyAutoArgs();
		#endregion
	}
}
