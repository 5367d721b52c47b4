/*
 * Runs the new-stream wizard. Each constructor records a seed in a NewStreamWizardData that is
 * also installed as base.WizardData: a workspace to copy or duplicate, a list of baseline ids, a
 * snapshot baseline set, or nothing. The pages run in the order Page1, Page2, Page3, and
 * HasNextPage offers Page3 only when the component page is enabled. When the operation runs,
 * CreateStream picks a single server call by seed precedence and then reloads the new stream's
 * components. RunCompleted then reports the error or raises the stream-created event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;
using Resources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;

namespace com.ibm.team.scm.ui.wizards.newstream
{
	public class NewStreamWizardController : WizardControllerWithOperationRunner
	{
		private NewStreamWizardData data;

		public NewStreamWizardController(DependencyObject parent) :
			base(parent, Resources.CREATE_NEW_STREAM_TITLE)
		{
			data = new NewStreamWizardData();
			base.WizardData = data;

			//create from scratch
			data.IsDuplicating = false;
		}

		/// <summary>
		/// DoesComponentPageExist is set before IsDuplicating because the IsDuplicating setter
		/// forces it back to false when duplicate is true; reversing the two lines would leave the
		/// page enabled while duplicating.
		/// </summary>
		public NewStreamWizardController(DependencyObject parent, Workspace workspace, ITeamRepository sourceRepo, bool duplicate) : this(parent)
		{
			//component page always exists unless added to an existing stream
			data.DoesComponentPageExist = true;
			data.SeedWorkspace = workspace;
			data.SourceRepository = sourceRepo;
			data.IsDuplicating = duplicate;
			if (duplicate)
			{
				//update stream name using original stream name
				data.StreamName = string.Format(Resources.DUPLICATE_OF, workspace.Name);
			}
		}

		/// <summary>
		/// baselineIds replaces any earlier ids, and the component page is disabled. A non-empty
		/// list makes CreateStream seed the new stream from these ids.
		/// </summary>
		public NewStreamWizardController(DependencyObject parent, List<string> baselineIds, ITeamRepository sourceRepository) : this(parent)
		{
			data.DoesComponentPageExist = false;
			data.SeedBaselineIds.Clear();
			data.SeedBaselineIds.AddRange(baselineIds);
			data.IsDuplicating = false;
			data.SourceRepository = sourceRepository;
		}

		/// <summary>
		/// SourceRepository is left unset on this path; CreateStream gives SeedBaseline priority
		/// over every other seed.
		/// </summary>
		public NewStreamWizardController(DependencyObject parent, BaselineSet seedBaseline):this(parent)
		{
			data.DoesComponentPageExist = false;
			data.SeedBaseline = seedBaseline;
		}
		/// <summary>
		/// DoesComponentPageExist keeps its default of false here, so the wizard ends at Page2.
		/// </summary>
		public NewStreamWizardController(DependencyObject parent, ITeamRepository sourceRepository) : this(parent)
		{
			data.SourceRepository = sourceRepository;
		}

		public override Page CreateFirstPage()
		{
			return new NewStream_Page1(this);
		}

		/// <summary>
		/// Page3 always follows Page2 here; it is HasNextPage that stops the wizard at Page2 when
		/// the component page is disabled.
		/// </summary>
		public override Page CreateNextPage(Page currentPage)
		{
			if (currentPage is NewStream_Page1)
			{
				return new NewStream_Page2(this);
			}
			else if (currentPage is NewStream_Page2)
			{
				return new NewStream_Page3(this);
			}
			return null;
		}

		public bool HasNextPage(Page currentPage)
		{
			if (currentPage is NewStream_Page1)
				return true;
			else if (currentPage is NewStream_Page2 && data.DoesComponentPageExist)
				return true;
			return false;
		}

		protected override object RunOperation(object arg, IProgressMonitor monitor)
		{
			StreamWithComponents createdStreamWithComponents = CreateStream(monitor);
			return createdStreamWithComponents;
		}

		private StreamWithComponents CreateStream(IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor,
				String.Format(Resources.CREATE_NEW_STREAM_MESSAGE, data.StreamName), 100);
			try
			{
				string itemId, itemType;
				// A team area takes precedence over the project area as owner. When TeamArea is
				// null, ProjectArea must be set.
				if(data.TeamArea!=null)
				{
					itemId = data.TeamArea.ItemId;
					itemType = ScmClient.TEAM_AREA;
				}
				else
				{
					itemId = data.ProjectArea.DTO.ItemId;
					itemType = ScmClient.PROJECT_AREA;
				}
				monitor.Worked(10);
				StreamWorkingCopy workingStream;
				// Precedence is SeedBaseline, then non-empty SeedBaselineIds, then duplication,
				// then a plain create. The plain create passes SeedWorkspace and the selected
				// Components.
				if (data.SeedBaseline != null)
				{
					//created from a snapshot
					workingStream = FilesystemClient.DefaultInstance.CreateStreamFromSnapshot(data.Repository, data.StreamName, data.StreamDescription,
						itemId, itemType, data.SeedBaseline, new SubProgressMonitor(
							monitor, 70));
				}
				else if( data.SeedBaselineIds.Count != 0)
				{
					workingStream = FilesystemClient.DefaultInstance.CreateStreamFromSnapshot(data.Repository, data.StreamName, data.StreamDescription,
						itemId, itemType, data.SeedBaselineIds, new SubProgressMonitor(monitor,70));
				}
				else if (data.IsDuplicating)
				{
					workingStream = FilesystemClient.DefaultInstance.DuplicateStream(data.SourceRepository, data.Repository, data.StreamName,
						data.StreamDescription, itemId, itemType, data.SeedWorkspace, new SubProgressMonitor(
							monitor, 70));
				}
				else
				{
					workingStream = FilesystemClient.DefaultInstance.CreateStream(data.Repository, data.StreamName,
						data.StreamDescription, itemId, itemType, data.SeedWorkspace, data.Components,
						data.SourceRepository, null, new SubProgressMonitor(monitor, 70));
				}

				//get the component working copies for the event firing next
				List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
				// The created stream's components are reloaded from the server to build the
				// working copies that the stream-created event carries.
				List<WorkspaceComponentDTO> compDtoList = FilesystemClient.DefaultInstance.GetComponentsForWorkspace(
					data.Repository, workingStream.DTO.ItemId, new SubProgressMonitor(monitor, 10));
				foreach(WorkspaceComponentDTO compdto in compDtoList)
				{
					BaselineDTO compBaseline = compdto.Baseline;
					// A component without a baseline is logged and skipped, so the event can carry
					// fewer components than the stream has.
					if (compBaseline != null)
					{
						ComponentWorkingCopy component = new ComponentWorkingCopy(compdto.ItemId, compdto.Name, workingStream.DTO, data.Repository, 
							compdto.Owner.ItemId, compBaseline.Id, compBaseline.Name, compdto.AtBaseline,
							new SourceArtifactVisibility(compdto.ReadScope.ReadScope, compdto.ReadScope.DefersTo==null?null:compdto.ReadScope.DefersTo.ItemId));
						components.Add(component);
					}
					else
					{
						RTCTrace.Msg(TraceLevel.Warning, "CreateStream: Null baseline info for component " + compdto.Name);
					}
				}

				return new StreamWithComponents(workingStream, components);
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}

		/// <summary>
		/// A cancelled run ends silently; an error is shown to the user and no event is raised.
		/// </summary>
		protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
		{
			if (isCancelled) return;

			if (error != null)
			{
				ExceptionHandler.Handle(Parent, Resources.CREATE_NEW_STREAM_TITLE,
						Resources.CREATE_NEW_STREAM_ERROR, error);
				return;
			}

			try
			{
				// The as cast yields null for any other result, and then no event is raised.
				StreamWithComponents stream = result as StreamWithComponents;
				if (stream != null)
				{
					ScmEventMediator.DefaultInstance.OnStreamCreated(
						base.Parent, stream.Stream, stream.Components);
				}
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning,
						"CreateNewStreamDialog::WorkerComplete: error on stream add event " + e);
				return;
			}
		}
	}

	/// <summary>
	/// Pairs the created stream with its components so that both travel as the single object result
	/// of RunOperation.
	/// </summary>
	internal class StreamWithComponents
	{
		internal StreamWorkingCopy Stream { get; private set; }
		internal List<ComponentWorkingCopy> Components { get; private set; }

		internal StreamWithComponents(StreamWorkingCopy stream,
				List<ComponentWorkingCopy> components)
		{
			Stream = stream;
			Components = components;
		}
	}
}
