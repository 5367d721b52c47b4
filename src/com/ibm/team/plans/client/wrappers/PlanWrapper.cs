/*
 * Represents one node of a plan tree: a development line, an iteration or a plan. Each node
 * carries its repository URL, label, item id, type and project area, plus an optional owning
 * iteration, owning process area and child nodes. GetPlanType maps server plan-type ids to
 * PlanType, and GetTypeId maps PlanType back to short type ids in the WrapperData given to the
 * Wrapper base. WebURI joins the repository URL with a fixed item path and the item id.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using System.Collections.Generic;

namespace com.ibm.team.plans.client.wrappers
{
    /// <summary>
    /// The aliases share values with the main names, so CURRENT, CURRENT_ITERATION and CURR_PLAN
    /// are one value and are treated alike in GetTypeId and IsPlan.
    /// </summary>
    public enum PlanType { DEVELOPMENT_LINE, ITERATION, CURR_PLAN, RELEASE_PLAN, PRODUCT_BACKLOG, PLAN, PLANS_DOMAIN, CURRENT_ITERATION = CURR_PLAN, CURRENT = CURR_PLAN, RELEASE = RELEASE_PLAN, BACKLOG = PRODUCT_BACKLOG };

    public class PlanWrapper : Wrapper
    {

        public string Label { get; private set; }

        public string ItemID { get; private set; }

        public PlanType Type { get; private set; }

        public string ProjectAreaID { get; private set; }

        public string OwningProcessAreaID { get; set; }

        public string OwnerIterationID { get; private set; }
        /// <summary>
        /// Short type ids that GetTypeId writes into WrapperData.TypeId.
        /// </summary>
        public const string PLAN_CURRENT = "currentplan";
        public const string PLAN_DEFAULT = "defaultplan";
        public const string PLAN_BACKLOG = "backlogplan";
        public const string PLAN_RELEASE = "releaseplan";

        private readonly string repositoryURL;

        /// <summary>
        /// Path segment placed between the repository URL and the item id to build WebURI.
        /// </summary>
        const string URI_PREFIX = "resource/itemOid/com.ibm.team.apt.IterationPlanRecord/";
        /// <summary>
        /// Server plan-type ids; GetPlanType compares input against the backlog and the two release
        /// ids.
        /// </summary>
        const string PRODUCT_BACKLOG = "com.ibm.team.apt.plantype.product.backlog";
        const string DEFAULT_PLAN = "com.ibm.team.apt.plantype.default";
        const string PRJ_RELEASE_PLAN = "com.ibm.team.apt.plantype.release.project";
        const string RELEASE_PLAN = "com.ibm.team.apt.plantype.release";

        /// <summary>
        /// Created by AddChild, so it stays null until the first child is added.
        /// </summary>
        List<PlanWrapper> children;

        String webURI;

        /// <summary>
        /// Both constructors assert a non-empty repository URL and item id through
        /// AssertNotNullOrEmpty; label and project area may be null. Favorites are turned on only
        /// for plan types, not for development lines or iterations.
        /// </summary>
        public PlanWrapper(String repositoryURL, String label, string itemID, PlanType type,
            String owningPaId)
        {
            AssertNotNullOrEmpty(repositoryURL, "Repository should not be null");
            AssertNotNullOrEmpty(itemID, "ItemID should not be null");
            this.repositoryURL = repositoryURL;
            this.Label = label;
            this.ItemID = itemID;
            this.Type = type;
            this.ProjectAreaID = owningPaId;
            this.SupportsFavorites = this.IsPlan;
        }

        /// <summary>
        /// Used for plans from searches, adding the owning iteration id and the web URL passed in.
        /// </summary>
        public PlanWrapper(String repositoryURL, String label, string itemID, PlanType type,
                    String owningPaId, String ownerIterId, String webURI) : this(repositoryURL, label, itemID, type, owningPaId)
        {
            this.OwnerIterationID = ownerIterId;
            this.webURI = webURI;
        }

        /// <summary>
        /// The type id comes from GetTypeId, so development lines and iterations are reported with
        /// the default plan id.
        /// </summary>
        override public WrapperData GetWrapperData()
        {
            WrapperData wd = new WrapperData { RepoURL = this.RepositoryURL, Name = this.Label, TypeId=this.GetTypeId(),
                OwiningPA = this.ProjectAreaID, ItemId = this.ItemID
            };

            return wd;
        }

        String GetTypeId()
        {
            switch (this.Type)
            {
                case PlanType.CURR_PLAN:
                    return PLAN_CURRENT;
                case PlanType.PLAN:
                    return PLAN_DEFAULT;
                case PlanType.PRODUCT_BACKLOG:
                    return PLAN_BACKLOG;
                case PlanType.RELEASE_PLAN:
                    return PLAN_RELEASE;
                default:
                    return PLAN_DEFAULT;
            }

        }

        /// <summary>
        /// Appends in call order with no duplicate check.
        /// </summary>
        public void AddChild(PlanWrapper child)
        {
            if (children == null)
            {
                children = new List<PlanWrapper>(1);
            }


            children.Add(child);
        }

        /// <summary>
        /// Returns the list itself, or null when no child has been added; HasChildren avoids the
        /// null check.
        /// </summary>
        public List<PlanWrapper> GetChildren()
        {
            return children;
        }

        public Boolean HasChildren
        {
            get { return children != null && children.Count > 0; }
        }

        public Boolean IsPlan
        {
            get
            {
                return this.Type == PlanType.PLAN
                        || this.Type == PlanType.CURR_PLAN
                        || this.Type == PlanType.RELEASE_PLAN
                        || this.Type == PlanType.PRODUCT_BACKLOG;
            }
        }

        public Boolean IsDevLine
        {
            get
            {
                return this.Type == PlanType.DEVELOPMENT_LINE;
            }
        }

        public Boolean IsIteration
        {
            get
            {
                return this.Type == PlanType.ITERATION;
            }
        }

        /// <summary>
        /// Adds a slash only when the repository URL lacks a trailing one. A base of r becomes r/
        /// followed by the prefix and item id, while a base of r/ is used as it is.
        /// </summary>
        public String WebURI
        {
            get
            {
                if (repositoryURL.EndsWith("/"))
                {
                    return String.Format("{0}{1}", this.repositoryURL, this.GetWebUri());
                }
                else
                {
                    return String.Format("{0}/{1}", this.repositoryURL, this.GetWebUri());
                }
            }
        }

        private object GetWebUri()
        {
            return String.Format("{0}{1}", URI_PREFIX, this.ItemID);
        }

        public override string RepositoryURL
        {
            get { return this.repositoryURL; }
        }

        /// <summary>
        /// The two release ids map to RELEASE_PLAN, the backlog id to PRODUCT_BACKLOG, and anything
        /// else, null included, to PLAN. Equals is called on the constant, so null input does not
        /// throw, and CURR_PLAN is never returned.
        /// </summary>
        public static PlanType GetPlanType(String planTypeId)
        {
            if(PRODUCT_BACKLOG.Equals(planTypeId)){
                return PlanType.PRODUCT_BACKLOG;
            }
            if(PRJ_RELEASE_PLAN.Equals(planTypeId) || RELEASE_PLAN.Equals(planTypeId)){
                return PlanType.RELEASE_PLAN;
            }
            return PlanType.PLAN;
        }
    }
}
