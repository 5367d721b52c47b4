/*
 * Extends the base work item wrapper with display data: the summary, an optional state group and
 * an icon.
 */
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.common.web;
using System;
using System.Windows.Controls;
using System.Windows;


namespace com.ibm.team.workitem.ui.wrappers
{
    public class WorkItemDisplayWrapper : WorkItemWrapper
    {

        #region constants

       
            public const int WORK_ITEM_INVALID_ID = -99999;

        #endregion

        /// <summary>
        /// Delegates with no state group.
        /// </summary>
        public WorkItemDisplayWrapper(string repositoryUrl, string itemId, string summary, int id)
            : this(repositoryUrl, itemId, summary, id, null)
        {

        }

        public WorkItemDisplayWrapper(string repositoryUrl, string itemId, string summary, int id, int? stateGroup)
            : base(repositoryUrl, itemId, id)
        {
            this.summary = summary;
            StateGroup = stateGroup;
            // Decided once, from the summary given at construction; setting Summary later does not
            // change it.
            this.SupportsFavorites = !String.IsNullOrEmpty(summary);
        }

        public Image Icon { get; set; }

        private string summary;
        public string Summary
        {
            get
            {
                return this.summary;
            }
            set
            {
                this.summary = value;
            }
        }

        /// <summary>
        /// Replaces the base wrapper data's Name with the summary, which may be null.
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            WrapperData data = base.GetWrapperData();
            data.Name = Summary;
            return data;
        }

        public int? StateGroup { get; private set; }
}
}
