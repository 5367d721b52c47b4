/*
 * Wraps one contribution attached to a build result, keyed by a required contribution type ID. The
 * constructor copies the name and value of each given property into ExtendedProperties. The
 * Get...PropVal methods read known keys from that dictionary and fall back to a fixed value when a
 * key is missing or its value cannot be parsed. GetContentUri joins the repository URL with
 * ContentURI, which callers set after construction.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers {
    public class BuildResultContributionWrapper : com.ibm.team.foundation.core.wrappers.Wrapper {
        private readonly string repositoryURL;

        /// <summary>
        /// This is a public, replaceable field, so entries added later are seen by the getters
        /// below.
        /// </summary>
        public Dictionary<string, string> ExtendedProperties;

        public string ContributionTypeId { get; private set; }
        public string ItemId { get; private set; }
        public string ContentId { get; private set; }
        public long ContentLength { get; private set; }
        public string URI { get; private set; }
        public string Label { get; private set; }
        public string ComponentName { get; private set; }

        public string ContentURI { get; set; }
        public long TimeTaken { get; private set; }

        public BuildResultContributionWrapper(string repositoryURL, string contributionTypeId, string itemId, string contentId, long contentLenght, string label, string componentName, long timeTaken, ContributionProperty[] props) {
            Wrapper.AssertNotNullOrEmpty(repositoryURL, "repository URL should not be empty or null");
            Wrapper.AssertNotNullOrEmpty(contributionTypeId, "ContributionTypeId should not be empty or null");

            this.repositoryURL = repositoryURL;

            this.ContributionTypeId = contributionTypeId;
            this.ItemId = itemId;
            this.ContentId = contentId;
            this.ContentLength = contentLenght;
            // GetURI reads ContentId and ContributionTypeId, so it must run after both are
            // assigned; called earlier, it would return null.
            this.URI = GetURI();
            this.Label = label;
            this.ComponentName = componentName;
            this.TimeTaken = timeTaken;

            ExtendedProperties = new Dictionary<string, string>();
            if (props != null) {
                foreach (ContributionProperty prop in props) {
                    // Add throws ArgumentException when a property name repeats, and also throws
                    // when a name is null.
                    ExtendedProperties.Add(prop.Name, prop.Value);
                }
            }
        }

        private string GetURI() {
            // Only fixed-work-item contributions with a content ID get a relative URI: ContentId
            // "abc" gives "content/abc". Every other contribution gets null.
            if (this.ContentId != null && ContributionTypeId.Equals(BuildResultContributionType.FIXED_WORKITEMS)) {
                return "content/" + this.ContentId;
            }
            return null;
        }

        public override string RepositoryURL {
            get {
                return repositoryURL;
            }
        }

        public string GetFileNamePropVal() {
            string val;
            if (ExtendedProperties.TryGetValue(BuildContributionExtendedPropType.FILE_NAME, out val)) {
                return val;
            }
            // An empty string, not null, means the key is absent.
            return string.Empty;
        }

        /// <summary>
        /// Returns the FILE_SIZE value as a long, or 0 when it is missing, null, not numeric or
        /// outside long's range: "2048" gives 2048, and "2KB" gives 0.
        /// </summary>
        public long GetSizePropVal() {
            long lRet = 0;
            string val;
            if (ExtendedProperties.TryGetValue(BuildContributionExtendedPropType.FILE_SIZE, out val)) {
                try {
                    lRet = long.Parse(val);
                }
                catch (System.ArgumentException) {
                    //ignore
                }
                catch (System.FormatException) {
                    //ignore
                }
                catch (System.OverflowException) {
                    //ignore
                }
            }
            return lRet;
        }

        public string GetUrlPropVal() {
            string val;
            if (ExtendedProperties.TryGetValue(BuildContributionExtendedPropType.EXTERNAL_LINK, out val)) {
                return val;
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses the same way as GetSizePropVal but falls back to -1, so a missing time can be
        /// told apart from a time of 0.
        /// </summary>
        public long GetContributedTimePropVal() {
            long lRet = -1;
            string val;
            if (ExtendedProperties.TryGetValue(BuildContributionExtendedPropType.CONTRIBUTED_TIME, out val)) {
                try {
                    lRet = long.Parse(val);
                }
                catch (System.ArgumentException) {
                    //ignore
                }
                catch (System.FormatException) {
                    //ignore
                }
                catch (System.OverflowException) {
                    //ignore
                }
            }
            return lRet;
        }

        /// <summary>
        /// Plain string joining with no separator added; a null ContentURI leaves just the
        /// repository URL.
        /// </summary>
        public string GetContentUri() {
            return RepositoryURL + ContentURI;
        }
    }
}
