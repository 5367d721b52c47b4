/*
 * History view handler for the Load File command, built on CommonLoadFileHandler, which receives a
 * SimpleFileStateProvider for the chosen state. It supplies the title and error text and reports
 * itself as not configurable.
 */
using System.Windows;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client.util;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.common.dto;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.scm.ui.historyview.handlers
{
	///<summary>
    /// Handler class responsible for loading a selected File
    ///</summary>
	public class LoadFileHandler : CommonLoadFileHandler
	{
        private readonly FileItemWrapper input;

        public LoadFileHandler(DependencyObject parent, FileItemWrapper input, SimpleFileStateProvider stateProvider) :
            base(parent, com.ibm.team.scm.ui.historyview.commands.HistoryCommands.LoadFile, stateProvider)
		{
            this.input = input;
		}

		public override string ActionTitle
		{
			get
			{
				return ScmUIHistoryViewResources.LoadFileBinding_operation_description;
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				return ScmUIHistoryViewResources.LoadFileBinding_error;
			}
		}

        /// <summary>
        /// With configuration off, no configuration window title or button label is needed, so both
        /// properties below return null.
        /// </summary>
        protected override bool IsConfigurable
        {
            get
            {
                return false;
            }
        }

        protected override string ConfigurationWindowTitle
        {
            get
            {
                return null;
            }
        }

        protected override string ConfigurationWindowAcknowledgeButtonLabel
        {
            get
            {
                return null;
            }
        }
	}
}
