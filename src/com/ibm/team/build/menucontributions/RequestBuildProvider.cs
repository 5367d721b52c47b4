/*
 * Holds a process-wide, replaceable IBuildProviderInterface that is created lazily. When nothing
 * has been assigned, it falls back to DefaultBuildProvider, which builds a plain RequestBuild and
 * offers no rich property editing.
 */
using System.Windows;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.menucontributions
{
    public class RequestBuildProvider
    {
        /// <summary>
        /// Static, so one provider is shared by every caller in the process until it is reassigned.
        /// </summary>
        private static IBuildProviderInterface provider = null;

        public static IBuildProviderInterface BuildProvider
        {
            get
            {
                // The first get with no assigned provider creates the default one, and later gets
                // return that same instance.
                if (provider == null)
                {
                    provider = new DefaultBuildProvider();
                }
                return provider;
            }
            set
            {
                // Assigning null makes the next get create a fresh DefaultBuildProvider.
                provider = value;
            }
        }
    }

    internal class DefaultBuildProvider : IBuildProviderInterface
    {
        public RequestBuild GetRequestBuild(DependencyObject parent, BuildDefinitionWrapper wrapper)
        {
            return new RequestBuild(parent, wrapper, new RequestBuildLogicProvider());
        }

        /// <summary>
        /// Always returns false, so no property type is treated as rich-editable by the default
        /// provider.
        /// </summary>
        public bool IsProprtyRichEditable(string propertyType)
        {
            return false;
        }

        public void GetPropertyFromUser(DependencyObject parent, ITeamRepository repository, out string internalValue, out string displayValue)
        {
            // Both out values are set to null, meaning the default provider never supplies a value
            // from the user.
            internalValue = displayValue = null;
        }
    }
}
