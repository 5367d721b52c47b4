/*
 * Wraps a team area or project area as a combo box entry, holding a display name and a
 * VisibilityProcessArea that copies the area's name and item id and records which kind of area it
 * came from.
 */
using System.Windows;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.ui.editors.workspace
{
    class ComboBox_StreamVisibilitySourceItem
    {
        string name;
        VisibilityProcessArea handle;

        /// <summary>
        /// Team areas supply Name and ItemId directly, and IsProjectArea is set false.
        /// </summary>
        public ComboBox_StreamVisibilitySourceItem(TeamAreaWorkingCopy teamArea)
        {
            name = teamArea.Name;
            handle = new VisibilityProcessArea();
            handle.Name = teamArea.Name;
            handle.ItemId = teamArea.ItemId;
            handle.IsProjectArea = false;
        }

        /// <summary>
        /// Project areas supply their values through DTO, and IsProjectArea is set true.
        /// </summary>
        public ComboBox_StreamVisibilitySourceItem(ProjectAreaWorkingCopy projectArea)
        {
            name = projectArea.DTO.Name;
            handle = new VisibilityProcessArea();
            handle.Name = projectArea.DTO.Name;
            handle.ItemId = projectArea.DTO.ItemId;
            handle.IsProjectArea = true;
        }

        public string Name
        {
            get { return name; }
        }

        public VisibilityProcessArea Handle
        {
            get { return handle; }
        }
    }

    /// <summary>
    /// Plain settable holder with no checks.
    /// </summary>
    public class VisibilityProcessArea
    {
        public string Name { get; set; }
        public string ItemId { get; set; }
        public bool IsProjectArea { get; set; }       
    }
}
