/*
 * Bundles two read-only options: whether to fetch build definitions, and a predicate over
 * BuildFolderWrapper. A default instance has false and a null Filter.
 */
using System;

using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.data {

    public struct BuildTreeViewDataProviderParms {

        public BuildTreeViewDataProviderParms(bool fetchBuildDefinitions, Predicate<BuildFolderWrapper> filter) {
            this.FetchBuildDefinitions = fetchBuildDefinitions;
            this.Filter = filter;
        }

        public readonly bool FetchBuildDefinitions;

        public readonly Predicate<BuildFolderWrapper> Filter;
    }

}
