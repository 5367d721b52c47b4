/*
 * Queues method calls with their arguments instead of running them, then runs them in the order
 * they were saved when Apply is called. Apply leaves the queue intact, so Clear must follow it or
 * the same calls run again.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.core.explorer.client {

    class DelegateWithParms {

        public Delegate Dlgate {
            get;
            private set;
        }

        public Object[] Parms {
            get;
            private set;
        }

        public DelegateWithParms(Delegate dlgate, Object[] parms) {
            Dlgate = dlgate;
            Parms = parms;
        }
    }

    class DelayedSaveStrategy : ISaveStrategy {

        List<DelegateWithParms> delegates = new List<DelegateWithParms>();

        public void Save(Delegate methodToRun, Object[] parms) {
            DelegateWithParms delegateWithParms = new DelegateWithParms(methodToRun, parms);
            delegates.Add(delegateWithParms);
        }

        public void Apply() {
            foreach (DelegateWithParms delegateWithParms in delegates) {
                // DynamicInvoke needs Parms to match the delegate's parameter count and types; a
                // mismatch or a throwing call raises an exception that stops the loop and skips
                // the remaining entries.
                delegateWithParms.Dlgate.DynamicInvoke(delegateWithParms.Parms);
            }
        }

        public void Clear() {
            delegates.Clear();
        }
    }
}
