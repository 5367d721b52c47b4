/*
 * Gathers the pending edits to flow targets. Three lists, for removals, scope changes and
 * direction changes, are created with the instance and filled in place through getter-only
 * properties. The four new default and current incoming and outgoing targets are settable
 * references and stay null until assigned.
 */
using System.Collections.Generic;

namespace com.ibm.team.scm.common.editors
	{
	/// <summary>
	/// A public class mimicking the java class FlowTargetEditChanges.
	/// Added to facilitate Snapshot Editor Flowtarget Page
	/// </summary>
	
	public class FlowTargetEditChanges
		{
		
		private List<FlowTargetWorkingCopy> flowTargetsToRemove = new List<FlowTargetWorkingCopy>();
		private List<FlowTargetWorkingCopy> flowTargetScopeChanges = new List<FlowTargetWorkingCopy>();
		private List<FlowTargetWorkingCopy> flowTargetDirectionChanges = new List<FlowTargetWorkingCopy>();

		public FlowTargetEditChanges()
			{
			}

		public FlowTargetWorkingCopy NewDefaultIncomingFlowTarget { get; set; }
		public FlowTargetWorkingCopy NewDefaultOutgoingFlowTarget { get ; set; }
		public FlowTargetWorkingCopy NewCurrentIncomingFlowTarget { get; set; }
		public FlowTargetWorkingCopy NewCurrentOutgoingFlowTarget { get; set; }

		public List<FlowTargetWorkingCopy> FlowTargetsToRemove {
			get {
				return flowTargetsToRemove ;
				}
			}

		public List<FlowTargetWorkingCopy> FlowTargetScopeChanges {
			get {
				return flowTargetScopeChanges ;
				}
			}
		
		public List<FlowTargetWorkingCopy> FlowTargetDirectionChanges {
			get {
				return flowTargetDirectionChanges ;
				}
			}

		/// <summary>
		/// This flag is set separately from the lists and targets and starts as false. It does not
		/// reflect their contents on its own.
		/// </summary>
		public bool FlowTargetChangesPresent { get; set; }
		
		}
	}
