/*
 * Base for menu contributions bound to a wrapper type. The constructor stores the type and then
 * calls the Initialize hook.
 */
using System;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.foundation.ui.contributionloader {
    public abstract class MenuContributionExtension : MenuContribution {

        protected Type wrapperType;

		protected virtual void Initialize() {
		}

		protected MenuContributionExtension(Type wrapperType) {
			this.WrapperType = wrapperType;
			// Runs after WrapperType is set. A subclass override runs before that subclass's own
			// constructor body.
			Initialize();
		}

		public Type WrapperType {
			get { return wrapperType; } 
			private set { wrapperType = value; } 
		}
	}
}
