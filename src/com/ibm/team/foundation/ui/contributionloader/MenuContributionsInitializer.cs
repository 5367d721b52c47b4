/*
 * Discovers menu contributions for a component. It loads the contribution assemblies, creates
 * every concrete MenuContributionExtension subclass in them and registers each one in the shared
 * registry under its WrapperType.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.utils;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.foundation.ui.contributionloader {
	public class MenuContributionsInitializer {

		private readonly string componentName;

		private MenuContributionRegistry menuContributionRegistry;

        public MenuContributionsInitializer(string componentName) {
			this.componentName = componentName;
			this.menuContributionRegistry = MenuContributionRegistry.INSTANCE;
		}

        public List<MenuContributionExtension> GetMenuContributions() {
            List<MenuContributionExtension> resultAssemblyMenuContributions = new List<MenuContributionExtension>();
            // The first assembly is always the one holding the loader; others come from the
            // component's contribution folder.
            List<Assembly> contributionAssemblies = ContributionsAssemblyLoader.LoadContributions(componentName);
            foreach (Assembly assembly in contributionAssemblies) {
                List<MenuContributionExtension> assemblyMenuContributions = InitializeAssemblyMenuContributions(assembly);
                resultAssemblyMenuContributions.AddRange(assemblyMenuContributions);
            }

            return resultAssemblyMenuContributions;
        }

        private List<MenuContributionExtension> InitializeAssemblyMenuContributions(Assembly assembly) {
            List<MenuContributionExtension> assemblyMenuContributions = new List<MenuContributionExtension>();
            try {
                // Go through all the types defined in the assembly
                Type[] types = assembly.GetTypes();
                foreach (Type type in types) {
                    // Only concrete subclasses can be created. An abstract subclass is skipped
                    // so that the scan of that assembly goes on.
                    bool isMenuContribution = type.IsSubclassOf(typeof(MenuContributionExtension)) && !type.IsAbstract;
                    if (isMenuContribution) {
                        // Needs a parameterless constructor. If creation fails, the rest of this
                        // assembly is skipped.
                        MenuContributionExtension menuContribution = RegisterMenuContribution(type);
                        assemblyMenuContributions.Add(menuContribution);
                    }
                }
            } catch (Exception e) {
                // Failure is only traced. Contributions created before it stay registered and are
                // still returned, because the list lives outside the try.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return assemblyMenuContributions;
        }

        private MenuContributionExtension RegisterMenuContribution(Type menuContributionType) {
            MenuContributionExtension menuContribution = (MenuContributionExtension)Activator.CreateInstance(menuContributionType);
            Type data = menuContribution.WrapperType;
            // Keyed by the wrapper type the contribution set in its constructor.
            menuContributionRegistry.AddContextMenuContribution(data, menuContribution);
            return menuContribution;
        }
    }
}
