/*
 * Immutable value describing one entry of the state combo: an id, display name, icon URL and
 * StateActionType. The summary section keeps the current STATE entry at index 0 with ACTION
 * entries after it, and reads Type and Id to choose how resolutions are queried.
 */
using System;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    public class StateAction
    {
        private readonly string id;
        private readonly string name;
        private readonly string iconUrl;
        private readonly StateActionType type;

        public StateAction(string id, string name, string iconUrl, StateActionType type)
        {
            this.id = id;
            this.name = name;
            this.iconUrl = iconUrl;
            this.type = type;
        }

        public string Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public string IconUrl
        {
            get { return iconUrl; }
        }

        public StateActionType Type
        {
            get { return type; }
        }

    }
}
