/*
 * Turns JSON sent from an embedded web page into .NET values and request parameters for the
 * subclasses that handle scripted operations. Each typed value is a JSON object with a type tag
 * under "TYPE" and a payload under "VALUE". GetField and GetListField read such a field, and
 * GetObject dispatches on its tag to build strings, longs, dates, lists, or SCM items that hold
 * only an item id. Separately, convertJSONContext flattens a context object into a string map, and
 * GetParmsContext reads that map to build a nested ParmsContext. The map keys written by the first
 * method must therefore match the keys the second one looks up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    public abstract class ScriptingHook
    {
        /// <summary>
        /// Every typed JSON value read here carries its tag under KEY_TYPE and its payload under
        /// KEY_VALUE.
        /// </summary>
        private const String KEY_TYPE = "TYPE";
        private const String KEY_VALUE = "VALUE";

        /// <summary>
        /// These are the type tags matched by GetObject and convertJSONContext; GetObject returns
        /// null for a tag missing from its switch.
        /// </summary>
        protected const String TYPE_DATE = "Date";
        protected const String TYPE_LONG = "Long";
        protected const String TYPE_STRING = "String";

        protected const String TYPE_I_WORKSPACE_HANDLE = "IWorkspaceHandle";
        protected const String TYPE_I_COMPONENT_HANDLE = "IComponentHandle";
        protected const String TYPE_I_CHANGE_SET_HANDLE = "IChangeSetHandle";
        protected const String TYPE_WORKSPACE_COMPONENT_STATE = "WorkspaceComponentState";
        protected const String TYPE_LIST = "List";

        /// <summary>
        /// These are the field names read inside JSON values; workspace and state are also used in
        /// keys of the converted context map, and stateId is read by CreateChangeSet.
        /// </summary>
        protected const String FIELD_SNAPSHOT = "snapshot";
        protected const String FIELD_WORKSPACE = "workspace";
        protected const String FIELD_COMPONENT = "component";
        protected const String FIELD_STATE = "state";
        protected const String FIELD_STATE_ID = "stateId";
        protected const String FIELD_REPOSITORY = "repositoryUri";

        public String Name { get; protected set; }
        public ScriptingMediatorInput Input { get; private set; }

        public ScriptingHook(ScriptingMediatorInput mediatorInput)
        {
            this.Input = mediatorInput;
        }

        /// <summary>
        /// Each subclass implements this to carry out one scripted operation and return a JSON
        /// result.
        /// </summary>
        public abstract JSONObject invokeOperation(String requestId, Object operationArgs, String callbackMethod, Dispatcher dispatcher);

        protected JSONObject GetSuccessResult()
        {
            return EmbeddedScriptingMediator.GetSuccessResult();
        }

        #region Type Conversion

        /// <summary>
        /// String entries are copied as they are, and extra keys are derived for GetParmsContext.
        /// For example, {"TYPE":"IWorkspaceHandle","VALUE":"w1"} yields TYPE, VALUE and
        /// workspace="w1". Because entries are added with Add to a case-insensitive map, two keys
        /// that differ only in case throw ArgumentException. So does a derived key that is already
        /// present in the input.
        /// </summary>
        protected Dictionary<String, String> convertJSONContext(JSONObject context)
        {
            // The comparer is OrdinalIgnoreCase, so "type" and "TYPE" refer to the same entry.
            Dictionary<String, String> map = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase);
            foreach (String key in context.Keys)
            {
                Object value = context.Get(key);
                
                // Values that are neither strings nor JSON objects, such as numbers or arrays, are
                // not copied.
                if (value is String)
                {
                    map.Add(key, (String)value);
                }
                else if (value is JSONObject) 
                {
                    JSONObject jsonValue = (JSONObject)value;
                    // The type comes from the context's own TYPE entry, not from the nested value,
                    // and the cast expects that entry to be a string.
                    String type = (String)context[KEY_TYPE];
                    
                    // handle special case for different pieces for WorkspaceComponentState
                    // context passes WorkspaceComponentState.workspace, WorkspaceComponentState.component, WorkspaceComponentState.state
                    //              instead of WorkspaceComponentState.{workspace:{value:{..},type:{..}}..}
                    if (TYPE_WORKSPACE_COMPONENT_STATE.Equals(context[KEY_TYPE]))
                    {
                        map.Add(type + ".workspace", (String)((JSONObject)jsonValue[FIELD_WORKSPACE])[KEY_VALUE]);
                        map.Add(type + ".component", (String)((JSONObject)jsonValue[FIELD_COMPONENT])[KEY_VALUE]);
                        map.Add(type + ".state", (String)((JSONObject)jsonValue[FIELD_STATE])[KEY_VALUE]);
                    }
                }
                
                // This runs once, when the loop reaches the TYPE key. It mirrors VALUE under the
                // key that GetParmsContext reads, and any other tag adds nothing.
                if (KEY_TYPE.Equals(key))
                {
                    switch ((String)context[KEY_TYPE])
                    {
                        case TYPE_I_WORKSPACE_HANDLE:
                            map.Add(FIELD_WORKSPACE, (String)context[KEY_VALUE]);
                            break;
                        case TYPE_I_COMPONENT_HANDLE:
                            map.Add(FilesystemClient.COMPONENT, (String)context[KEY_VALUE]);
                            break;
                        case TYPE_DATE:
                            map.Add(TYPE_DATE, (String)context[KEY_VALUE]);
                            break;
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Returns null when the field is absent or when its TYPE is missing or unrecognised. If
        /// the field is present, it must be a JSON object, or the cast throws.
        /// </summary>
        protected Object GetField(String fieldName, JSONObject json)
        {
            JSONObject field = (JSONObject)json.Get(fieldName);
            if (field != null)
            {
                return GetObject(field);
            }
            return null;
        }

        /// <summary>
        /// Never returns null: a missing field or a value that is not a list gives a new empty
        /// list.
        /// </summary>
        protected List<Object> GetListField(String fieldName, JSONObject json)
        {
            JSONObject field = (JSONObject)json.Get(fieldName);
            if (field != null)
            {
                Object o = GetObject(field);
                if (o is List<Object>) 
                {
                    return (List<Object>)o;
                }
            }
            return new List<Object>();
        }

        private Object GetObject(JSONObject json)
        {
            String type = (String)json.Get(KEY_TYPE);
            if (type != null)
            {
                return GetObject(type, json);
            }
            return null;
        }

        /// <summary>
        /// A null VALUE gives null whatever the type. The Long case parses digit text, so "42"
        /// becomes 42L, while non-numeric text makes Convert throw FormatException.
        /// </summary>
        private Object GetObject(String type, JSONObject json)
        {
            Object obj = json.Get(KEY_VALUE);
            if (obj == null)
            {
                return null;
            }
            switch (type)
            {
                case TYPE_STRING:
                    return (String)obj;
                case TYPE_LONG:
                    return Convert.ToInt64((String)obj);
                case TYPE_I_COMPONENT_HANDLE:
                    return CreateComponent(obj);
                case TYPE_I_WORKSPACE_HANDLE:
                    return CreateWorkspace(obj);
                case TYPE_I_CHANGE_SET_HANDLE:
                    return CreateChangeSet(obj, json);
                case TYPE_WORKSPACE_COMPONENT_STATE:
                    return CreateWorkspaceComponentState(obj);
                case TYPE_DATE:
                    return GetDate(obj);
                case TYPE_LIST:
                    return GetList(obj);
            }
            return null;
        }

        /// <summary>
        /// The text counts milliseconds since 1970-01-01 UTC, and the result is converted to local
        /// time. The marker "-1" means no date and maps to DateTime.MinValue. For example,
        /// "86400000" is 1970-01-02 00:00 UTC, expressed in the machine's time zone.
        /// </summary>
        private DateTime GetDate(Object obj)
        {
            String dateAsString = (String)obj;
            long dateAsLong = Convert.ToInt64(dateAsString);
            if (dateAsLong == -1) {
                return DateTime.MinValue;
            }
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime dateAsUTC = date.AddMilliseconds(dateAsLong).ToLocalTime();
            return dateAsUTC;
        }

        /// <summary>
        /// The payload is itself an object: its TYPE names the element type and its VALUE is an
        /// array. Every element is converted with that shared type, and only the element's VALUE is
        /// read. For example, {TYPE:"String", VALUE:[{VALUE:"a"},{VALUE:"b"}]} gives ["a","b"], and
        /// a missing array gives an empty list.
        /// </summary>
        private List<Object> GetList(Object obj)
        {
            JSONObject json = (JSONObject)obj;
            String type = (String)json.Get(KEY_TYPE);
            List<Object> returnList = new List<Object>();
            JSONArray array = (JSONArray)json.Get(KEY_VALUE);
            if (array != null)
            {
                foreach (JSONObject element in array) 
                {
                    returnList.Add(GetObject(type, element));
                }
            }
            return returnList;
        }

        /// <summary>
        /// Looks up the repository for a URL through the team platform's repository client; a null
        /// input gives null.
        /// </summary>
        private ITeamRepository CreateRepository(Object obj)
        {
            if (obj != null)
            {
                String repositoryURL = (String)obj;
                return TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
            }
            return null;
        }

        /// <summary>
        /// Builds a change set that holds only its item id and, when present, its state id. The as
        /// cast leaves stateId null if the stateId entry is not a string, and a null id gives null.
        /// </summary>
        private ChangeSet CreateChangeSet(Object obj, JSONObject json)
        {
            String id = (String)obj;
            String stateId = null;
            if (json.Contains(FIELD_STATE_ID))
            {
                stateId = json.Get(FIELD_STATE_ID) as String;
            }

            if (id != null)
            {
                ChangeSet cs = new ChangeSet();
                cs.ItemId = id;
                cs.StateId = stateId;
                return cs;
            }

            return null;
        }

        /// <summary>
        /// Builds a workspace that holds only its item id; a null id gives null.
        /// </summary>
        private Workspace CreateWorkspace(Object obj)
        {
            String id = (String)obj;
            if (id != null)
            {
                Workspace ws = new Workspace();
                ws.ItemId = id;
                return ws;
            }

            return null;
        }

        /// <summary>
        /// Builds a component that holds only its item id; a null id gives null.
        /// </summary>
        private Component CreateComponent(Object obj)
        {
            String id = (String)obj;
            if (id != null)
            {
                Component comp = new Component();
                comp.ItemId = id;
                return comp;
            }

            return null;
        }

        /// <summary>
        /// Keys are checked in a fixed order (baseline, change history, then TYPE), and the first
        /// match wins. The change-history branch also needs workspace and component entries, or the
        /// Dictionary indexer throws KeyNotFoundException. Null is returned when nothing matches,
        /// including for TYPE values other than the two handled.
        /// </summary>
        protected ParmsContext GetParmsContext(Dictionary<String, String> context, String repositoryUrl)
        {
            // check to see if the parameters passed in correspond to a baseline
            if (context.ContainsKey("baseline"))
            {
                return new ParmsContext
                {
                    itemId = context["baseline"],
                    repositoryUrl = repositoryUrl,
                    type = "baseline"
                };
            }
            else if (context.ContainsKey(FilesystemClient.CHANGEHISTORY))
            {
                // Each level of the workspace, component and change-history chain carries the same
                // repository URL.
                return new ParmsContext
                {
                    itemId = context[FIELD_WORKSPACE],
                    repositoryUrl = repositoryUrl,
                    type = FIELD_WORKSPACE,
                    subContext = new ParmsContext
                    {
                        repositoryUrl = repositoryUrl,
                        itemId = context[FilesystemClient.COMPONENT],
                        type = FilesystemClient.COMPONENT,
                        subContext = new ParmsContext
                        {
                            repositoryUrl = repositoryUrl,
                            itemId = context[FilesystemClient.CHANGEHISTORY],
                            type = FilesystemClient.CHANGEHISTORY
                        }
                    }
                };
            }
            else if (context.ContainsKey(KEY_TYPE))
            {
                // Both branches read keys written by convertJSONContext: VALUE for a workspace
                // handle, and the "WorkspaceComponentState.*" keys for a state, whose state text
                // is parsed so that "7" becomes 7.
                String type = context[KEY_TYPE];
                if (type.Equals(TYPE_I_WORKSPACE_HANDLE))
                {
                    return new ParmsContext
                    {
                        itemId = context[KEY_VALUE],
                        repositoryUrl = repositoryUrl,
                        type = FIELD_WORKSPACE
                    };
                }
                else if (type.Equals(TYPE_WORKSPACE_COMPONENT_STATE))
                {
                    return new ParmsContext
                    {
                        itemId = context["WorkspaceComponentState.workspace"],
                        repositoryUrl = repositoryUrl,
                        type = "historyreference",
                        state = Convert.ToInt64(context["WorkspaceComponentState.state"]),
                        subContext = new ParmsContext
                        {
                            repositoryUrl = repositoryUrl,
                            type = FilesystemClient.COMPONENT,
                            itemId = context["WorkspaceComponentState.component"],
                        }
                    };
                 }
            }
            return null;
        }

        /// <summary>
        /// Returns null unless all three fields are present, and each field must carry its own TYPE
        /// tag. State is unboxed to Int64, so its field must be tagged Long. Any other tag gives
        /// InvalidCastException, and a null result gives NullReferenceException.
        /// </summary>
        protected WorkspaceComponentState CreateWorkspaceComponentState(Object obj)
        {
            JSONObject json = (JSONObject)obj;
            if (!(json.Contains(FIELD_WORKSPACE) && json.Contains(FIELD_COMPONENT) && json.Contains(FIELD_STATE)))
            {
                return null;
            }
            return new WorkspaceComponentState
            {
                Workspace = (Workspace)GetField(FIELD_WORKSPACE, json),
                Component = (Component)GetField(FIELD_COMPONENT, json),
                State = (Int64)GetField(FIELD_STATE, json)
            };
        }

        #endregion
    }
}
