using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.usercontrols.expander;

using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.process.ui.teamdashboard
{
  /// <summary>
  /// Class that manages the persistence of the preferences required by the TeamDashboard
  /// 
  /// Preferences are stored in a specific file as follows:
  /// =======
  /// - (root)
  ///     |
  ///     - sections
  ///           |
  ///           - section 1
  ///           |
  ///           - section 2
  ///           |
  ///           - section 3
  ///           .
  ///           .
  ///           - section N
  /// 
  /// </summary>
  public class TeamDashboardPersistenceManager : AbstractPersistenceManager
  {
    // Saved Preferences types need not be process specific.
    //
    public static readonly string SECTION_TYPE_QUERY = "multiquery"; //$NON-NLS-1$
    public static readonly string SECTION_TYPE_EXPRESSION = "expression"; //$NON-NLS-1$
    public static readonly string SECTION_TYPE_EVENT_LOG = "eventlog"; //$NON-NLS-1$
    public static readonly string SECTION_TYPE_EVENT = "eventnews"; //$NON-NLS-1$
    public static readonly string SECTION_TYPE_CURRENT_WORK = "currentwork"; //$NON-NLS-1$
    public static readonly string SECTION_TYPE_FUTURE_WORK = "futurework"; //$NON-NLS-1$
    public static readonly string SECTION_TYPE_APPROVAL_PENDING = "approvalpending"; //$NON-NLS-1$
    public static readonly string SECTION_TYPE_APPROVAL_REQUEST = "approvalrequest"; //$NON-NLS-1$

    // The name of the default team dashboard preferences file
    private const string DEFAULT_TEAMDASHBOARD_PREF_FILE = "teamdashboard.prefs";

    // The internal preference that will contain all the sections
    private const string SECTIONS_NODE_NAME = "sections";
    private const string SECTION_NODE_DEFAULT_ID = "default";

    // Common preferences for all type of resources
    public const String VIEW_ID = "id";
    public const String VIEW_REPOSITORY_UUID = "repositoryuuid";
    public const String VIEW_PROJECT_AREA_CONF = "projectareaconf";
    public const String VIEW_PRIORITY = "priority";
    public const String VIEW_REFRESH_INTERVAL = "refreshInterval";
    public const String VIEW_VISIBILITY = "visibility";
    public const String VIEW_EXPANDED = "expanded";

    // Properties specific to grouping
    public const String VIEW_GROUPBY = "groupby";

    // Properties specific to several methods of generating work item content
    public const String VIEW_ITEMID = "itemId";
    public const String VIEW_QUERY = "query";
    public const String VIEW_REPOSITORY = "repository";
    public const String VIEW_PROJECT_AREA_UUID = "projectAreaUUID";

    public const String VIEW_NAME = "name";
    public const String VIEW_ORDER = "order";
    public const String VIEW_SHOW_AS = "showAs";

    // The user preferences object that will be backing the TeamDashboardPersistence Mananger
    private UserPreferences teamDashboardPreferences;

    // The top level preference node that handles the preferences for the end users sections
    private UserPreference topLevelSectionsNode;

    // The instance of the singleton
    private static TeamDashboardPersistenceManager instance;

    // Maps each section to its preference
    private Dictionary<AbstractExpanderItem, UserPreference> cache = new Dictionary<AbstractExpanderItem, UserPreference>();

    /// <summary>
    /// Provides access to the team dashboard persistence manager
    /// </summary>
    public static TeamDashboardPersistenceManager Instance
    {
      get 
      {
        // Created lazily with the default file. CreateInstance must run before the first access to
        // use a different file, because callers that already hold the old instance keep it.
        return instance ?? (instance = new TeamDashboardPersistenceManager());
      }

      private set
      {
        instance = value;
      }
    }

    /// <summary>
    /// Static method to create the singleton instance using the given file name
    /// </summary>
    /// <param name="fileName"></param>
    public static void CreateInstance(string fileName)
    {
      // Replaces any existing instance and loads the given file; the old instance's section cache
      // is not carried over.
      Instance = new TeamDashboardPersistenceManager(fileName);
    }

    private TeamDashboardPersistenceManager() : this(DEFAULT_TEAMDASHBOARD_PREF_FILE) { }

    /// <summary>
		/// DEBUG constructor
		/// </summary>
		private TeamDashboardPersistenceManager(string fileName)
		{
			InitializePreferences(fileName);
		}

    /// <summary>
    /// Using the singleton's user preferences, load up all the condition sections and
    /// add to the menu the conditions that are preconfigured. If the preferences have not
    /// been setup before, then initialize subtree to do so
    /// </summary>
    private void InitializePreferences(string fileName)
    {
      // Only the first "sections" node found is used; any further ones are ignored.
      teamDashboardPreferences = UserPreferences.GetCurrentPreferences(fileName);
      UserPreference[] sectionsPref =
        teamDashboardPreferences.GetPreferences(SECTIONS_NODE_NAME);

      //Set the user prefs if we found the subtree else 
      //initialize the subtree
      if (sectionsPref.Length > 0)
        this.topLevelSectionsNode = sectionsPref[0];
      else
      {
        // Creates the root "sections" node and saves it at once, so the file has the expected tree
        // from the first run.
        topLevelSectionsNode = new UserPreference(SECTIONS_NODE_NAME,
                                                  SECTION_NODE_DEFAULT_ID);
        teamDashboardPreferences.AddPreference(topLevelSectionsNode);
        Save();
      }
    }

    /// <summary>
    /// Retrieve the pre-saved preferences that are under the SECTIONS root created
    /// earlier
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public UserPreference[] GetPreferencesOfType(string type)
    {
      //Return all pre-saved sections
      return topLevelSectionsNode.GetAllChildPreferencesOfType(type);
    }

    /// <summary>
    /// Retrieve a specific child preference given a specific PrefType and Unique Id
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public UserPreference GetPreferenceFromTypeAndId(string type, string id)
    {
      // Looks only among the direct children of the sections node.
      return topLevelSectionsNode.GetChildPreference(type, id);
    }

    /// <summary>
    /// Update the entire preferences structure which will refresh all preferences 
    /// that are underneath the root tree SECTIONS which is the main user preferences
    /// interface (teamDashboardPreferences)
    /// </summary>
    public void UpdatePreferences()
    {
      // Pushes the in-memory tree into the preferences object before writing; saving without this
      // step would not include tree changes.
      teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
      Save();
    }

    /// <summary>
    /// This method deletes a section preferences
    /// </summary>
    /// <param name="section"></param>
    public void DeletePreference(AbstractExpanderItem section)
    {
      // Only sections registered through AddPreference are found. For anything else this does
      // nothing, and nothing is written.
      UserPreference preference = GetPreferenceForSection(section);
      if (null != preference)
      {
        // Remove it from the cache first
        cache.Remove(section);

        // Delete it from the TOP_LEVEL SECTIONS node
        topLevelSectionsNode.RemoveChildPreference(preference);
        // The removed child is written out by updating the root node and then saving.
        teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
        Save();
      }
    }

    /// <summary>
    /// This method deletes preference and updates it in the front end
    /// It doesn't deal with the UI section. It's intended for global information incoming
    /// from the backend/team.
    /// </summary>
    /// <param name="preference"></param>
    public void DeletePreference(UserPreference preference)
    {
      // Unlike the section overload, no cache entry is removed here; a section still mapped to
      // this preference keeps it in the cache.
      if (null != preference)
      {
        // Delete it from the TOP_LEVEL SECTIONS node
        topLevelSectionsNode.RemoveChildPreference(preference);
        teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
        Save();
      }
    }

    /// <summary>
    /// This method gets the associated preferences for a section
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    public UserPreference GetPreferenceForSection(AbstractExpanderItem section)
    {
      // Is it in cache yet?
      if (cache.ContainsKey(section))
        return cache[section];

      // Null means the section was never added or has been deleted.
      return null;
    }

    /// <summary>
    /// Adds a section and its associated preference to the cache, adds the preference
    /// to the child map underneath the default top level sections node, and write to
    /// disk the updated preferences
    /// </summary>
    /// <param name="section"></param>
    /// <param name="preference"></param>
    public void AddPreference(AbstractExpanderItem section, UserPreference preference)
    {
      //Update the cache
      cache.Add(section, preference);

      // Associate between the two
      topLevelSectionsNode.AddChildPreference(preference);

      // Update the user preference state
      teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);

      // Write out preferences. Should force a rewrite of everything
      Save();
    }

    /// <summary>
    /// This overload is for problems coming in from the back end and doesn't have the
    /// corresponding front end UIs
    /// </summary>
    /// <param name="preference"></param>
    public void AddPreference(UserPreference preference)
    {
      // Associate between the two
      topLevelSectionsNode.AddChildPreference(preference);

      // Update the user preference state
      teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);

      // Write out preferences. Should force a rewrite of everything
      Save();
    }

    /// <summary>
    /// This method refreshes the cache with the updated/modified preferences. 
    ///
    /// <para>
    /// Should be called when a refresh action if fired off. The refresh action fires off 
    /// re-running the query
    /// </para>
    /// </summary>
    /// <param name="section"></param>
    /// <param name="preference"></param>
    public void UpdatePreferenceInCache(AbstractExpanderItem section, UserPreference preference)
    {
      // Adds or replaces the cached entry only. The preference tree and the file are not updated
      // here.
      cache[section] = preference;
    }
    
    /// <summary>
    /// Write the preferences to file
    /// </summary>
    public override void Save()
    {
      teamDashboardPreferences.Save();
    }

  }
}
