/*
 * Flattens a team area or a project area into a name, an item ID and a flag telling which kind it
 * is, so both kinds can sit in one list. Team areas are read directly and project areas through
 * their DTO. The third constructor takes all three values as given.
 */
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.common{
    public class VisibilityProcessArea {
        public VisibilityProcessArea(TeamAreaWorkingCopy teamArea) {
            this.Name = teamArea.Name ;
            this.ItemId = teamArea.ItemId ;
            this.IsProjectArea = false ;
        }

        public VisibilityProcessArea(ProjectAreaWorkingCopy projectArea) {
            this.Name = projectArea.DTO.Name ;
            this.ItemId = projectArea.DTO.ItemId ;
            this.IsProjectArea = true ;
        }

        public VisibilityProcessArea(string itemId, string name, bool isProjectArea) {
            this.Name = name ;
            this.ItemId = itemId ;
            this.IsProjectArea = isProjectArea ;
        }

        public string Name{
            get; set;
        }

        public string ItemId {
            get; set;
        }

        public bool IsProjectArea {
            get; set;
        }
    }
}
