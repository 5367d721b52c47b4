/*
 * A process-wide cache of contributors, grouped by repository URI. It is created lazily as a
 * single shared instance under a class-level lock. Adding a contributor skips entries whose item
 * id is already stored for that URI, and logging out of a repository drops that repository's whole
 * list. One instance lock guards the map for adds, reads and logout removals.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.utils {

  public class ContributorCache {
    private static readonly Object lockClass = new Object();
    private static ContributorCache instance;
    private IDictionary<string, List<ContributorWrapper>> contributorMap;

    private readonly Object lockInstance = new Object();

    /**
     * Default private constructor in order to protect the singleton design
     */

    private ContributorCache() {
      // The constructor subscribes to logout events; since it runs only once, the handler is
      // registered once.
      contributorMap = new Dictionary<string, List<ContributorWrapper>>(1);
      TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedOut += new EventHandler<RepositoryOperationEventArgs>(ContributorCache_RepositoryLoggedOut);
      
    }

    void ContributorCache_RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e) {
      lock (lockInstance) {
          // Removal is keyed by the logged-out repository's URI; a null or empty URI removes
          // nothing.
          if (!String.IsNullOrEmpty(e.repository.ConnectionInfo.RepositoryURI)) {
            contributorMap.Remove(e.repository.ConnectionInfo.RepositoryURI);
          }
      }
      
    }

    /**
     * Returns the singleton instance of the ContributorCache class
     */

    public static ContributorCache DefaultInstance {
      get {
        // Creation happens under lockClass, so concurrent first calls build only one instance.
        lock (lockClass) {
          if (instance == null) {
            instance = new ContributorCache();
          }
        }
        return instance;
      }
    }

    /// <summary>
    /// Null URLs or contributors are ignored. The first add for a URI creates its list, and later
    /// adds append only contributors whose ItemId is not already present.
    /// </summary>
    public void AddContributor(string repoURL, ContributorWrapper contributor) {
      if (repoURL != null && contributor != null) {
        List<ContributorWrapper> myList;
        lock (lockInstance) {
          if (!contributorMap.ContainsKey(repoURL)) {
            myList = new List<ContributorWrapper>(1);
            contributorMap[repoURL] = myList;
          }
          else {
            myList = contributorMap[repoURL];
          }
          if (myList != null && NotContain(myList, contributor)) {
            myList.Add(contributor);
          }
        }
      }
    }

    public ContributorWrapper[] GetContributors(string repoURL) {
      // Reads also take lockInstance. A URI with nothing stored returns null, not an
      // empty array.
      lock (lockInstance) {
        if (repoURL != null && contributorMap.ContainsKey(repoURL)) {
          List<ContributorWrapper> myData = contributorMap[repoURL];
          // Returns a new array copied from the list, so callers never hold the list the lock
          // protects.
          return myData.ToArray();
        }
      }
      return null;
    }

    /// <summary>
    /// A linear scan comparing item ids: returns false at the first match and true when the list is
    /// empty or has no match.
    /// </summary>
    private static Boolean NotContain(IEnumerable<ContributorWrapper> contributors, ContributorWrapper contributor) {
      foreach (ContributorWrapper con in contributors) {
        if (con.ItemId.Equals(contributor.ItemId)) {
          return false;
        }
      }
      return true;
    }

  }
}
