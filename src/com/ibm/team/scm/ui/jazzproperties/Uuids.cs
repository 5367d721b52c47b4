/*
 * Expandable property group showing a resource's identifiers from its ResourcePropertyData. It
 * gives a hidden repository id resolved from the repository URI, the item id as stored, and the
 * state id with a fallback text.
 */
using System.ComponentModel;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UUIDs
    {
        ResourcePropertyData dto;

        public UUIDs(ResourcePropertyData dto)
        {
            this.dto = dto;
        }

        [Browsable(false)]
        public string RepositoryID
        {
            get
            {
                // Only shared resources are looked up. An unshared resource, or a URI with no
                // repository returned, shows the unknown-value text.
                if (dto.IsShared)
                {
                    TeamRepositoryClient teamRepositoryClient = TeamRepositoryClient.DefaultInstance;
                    var teamRepository = teamRepositoryClient.GetTeamRepository(dto.RepositoryURI);
                    if (teamRepository != null)
                    {
                        return teamRepository.RepositoryId;
                    }
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        [GlobalDisplayName("ITEM_ID_PROPERTY")]
        public string ItemID
        {
            get
            {
                return dto.ItemId;
            }
        }

        [GlobalDisplayName("STATE_ID_PROPERTY")]
        public string StateID
        {
            get
            {
                // A null or empty state id displays the NO_STATE text instead.
                if ((!string.IsNullOrEmpty(dto.StateId)))
                {
                    return dto.StateId;
                }
                return SCMUILibraryResources.NO_STATE;
            }
        }

        public override string ToString()
        {
            // Empty text leaves the collapsed row blank so only the expanded identifiers show.
            return string.Empty;
        }
    }
}
