/*
 * Names a per-process edit folder: ".jazz-edit-" plus the local time at type initialization, in
 * yyyyMMdd-HHmmss form.
 */
using System;

namespace com.ibm.team.foundation.core.editor
{


	public class EditorConstants
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public EditorConstants()
		{
		}

        public static string EditFolder = string.Format(".jazz-edit-{0}", DateTime.Now.ToString("yyyyMMdd-HHmmss"));

	}
}
