/*
 * Wraps a ColumnSettings object so a view can bind to its column, grouping and sorting options.
 * Every property reads and writes straight through to the wrapped instance, so the view keeps no
 * state of its own and a change lands in the settings as soon as a setter runs.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.explorer.settings;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.ui.explorer;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// Winforms view of ColumnSettings class.
    /// </summary>
    public class ColumnSettingsView
    {

        /// <summary>
        /// Set once by the constructor and never replaced; a null here makes every property access
        /// throw NullReferenceException.
        /// </summary>
        private ColumnSettings _settings;

        public ColumnSettingsView(ColumnSettings settings)
        {
            _settings = settings;
        }

        public bool IsDefault
        {
            get
            {
                return _settings.IsDefault;
            }
            set
            {
                _settings.IsDefault = value;
            }
        }

        public LocalizedString DisplayName
        {
            get
            {
                // Each read builds a new LocalizedString from the separate name and description
                // fields, so only assigning DisplayName writes anything back.
                return new LocalizedString(_settings.DisplayName, _settings.Description);
            }
            set
            {
                // Both fields come from the one value; assigning null throws before either field
                // is changed.
                _settings.DisplayName = value.DisplayName;                
                _settings.Description = value.Description;
            }
        }

        public bool IsGrouped
        {
            get
            {
                return _settings.IsGrouped;
            }
            set
            {
                _settings.IsGrouped = value;
            }
        }

        public string GroupedColumnName
        {
            get
            {
                return _settings.GroupedColumnName;
            }
            set
            {
                _settings.GroupedColumnName = value;
            }
        }

        public GroupingAlgorithm Algorithm
        {
            get
            {
                return _settings.Algorithm;
            }
            set
            {
                _settings.Algorithm = value;
            }
        }

        public bool SortAscending
        {
            get
            {
                return _settings.SortAscending;
            }
            set
            {
                _settings.SortAscending = value;
            }
        }

        /// <summary>
        /// Like GroupedColumnName, this name passes through unchecked; nothing here tests that it
        /// matches a column in Columns.
        /// </summary>
        public string NestedColumnName
        {
            get
            {
                return _settings.NestedColumnName;
            }
            set
            {
                _settings.NestedColumnName = value;
            }
        }


        public string SortOrder
        {
            get
            {
                return _settings.SortOrder;
            }
            set
            {
                _settings.SortOrder = value;
            }
        }

        /// <summary>
        /// Read-only: callers get the list from ColumnSpecs and cannot replace it through this
        /// view.
        /// </summary>
        public IList<ColumnSpec> Columns
        {
            get
            {
                return _settings.ColumnSpecs;
            }
        }
    }
}
