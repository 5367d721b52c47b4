/*
 * Holds one baseline search result: the Value DTO, the repository URL and the component wrapper
 * given to the constructor, plus descriptive properties that callers fill in afterwards. Through
 * ISearchResultObject it always reports the type "Baseline" and the font style "Normal". The icon
 * path is stored only when SetIcon runs and is readable only through a private property.
 */
using System;
using System.ComponentModel;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.service.rest;
using com.ibm.team.scm.common.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.searchdata
{
    /// <summary>
    /// Wrapper for Baseline item.
    /// </summary> 
    public class BaselineViewObject : ISearchResultObject
    {
        #region Fields

        private Value dto;
        private string repoURL;
        private string icon;

        public ComponentWrapper compWrapper { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Only the three arguments are stored here; BaselineId, BaselineName, dates and the other
        /// descriptive properties keep their default values (null or 0) until a caller assigns
        /// them.
        /// </summary>
        public BaselineViewObject(Value dto, ComponentWrapper wrapper, string repoURL)
        {
            this.dto = dto;
            this.repoURL = repoURL;
            this.compWrapper = wrapper;

        }
        #endregion

        #region Implements ISearchResultObject

        /// <summary>
        /// Unlike RepositoryURL, the DTO can be replaced after construction.
        /// </summary>
        public Value DTO
        {
            get
            {
                return dto;
            }
            set
            {
                dto = value;
            }

        }
        public string ObjectType { get { return "Baseline"; } }
        public string RepositoryURL { get { return repoURL; } }
        public string FontStyle { get { return "Normal"; } }
        #endregion
        #region Properties

        public int BaselineId { get; set; }
        public Baseline baselineItem { get; set; }
         public string BaselineName { get; set; }
         public string itemId { get; set; }
        public string Description { get; set;}
        public Int64 DateModified { get; set; }
        public Int64 DateAdded { get; set; }
        public string Component { get; set; }
        public string Creator { get; set; }
        public string AddedBy { get; set; }

         private string Icon
         {
             get { return icon; }
             set
             {
                 icon = value;
             }
         }
        #endregion
        /// <summary>
         /// To set the icon image 
        /// </summary>
        public void SetIcon()
        {
            // Until this runs, Icon and its backing field stay null.
            Icon = "..\\images\\baseline_obj.gif";
        }
         
    }

}
