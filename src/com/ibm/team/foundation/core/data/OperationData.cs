/*
 * Abstract operation advise that adds a list of sub-operation advises to abstract severity and
 * title. The list keeps insertion order and allows duplicates. SubOperations returns a copy, so
 * callers change the list only through AddAdvise and ClearAdvises.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.foundation.core.data
{
    public abstract class OperationData : AdviseData
    {
        private readonly List<SubOperationData> advises;

        public abstract Severity Severity
        {
            get;
        }

        public abstract string OperationTitle
        {
            get;
        }

        protected OperationData()
        {
            advises = new List<SubOperationData>(1);
        }

        public void AddAdvise(SubOperationData subOperation)
        {
            // A null sub-operation is dropped silently, so HasAdvises never counts it.
            if (null != subOperation)
            {
                advises.Add(subOperation);
            }
        }

        public void ClearAdvises()
        {
            advises.Clear();
        }

        public bool HasAdvises
        {
            get
            {
                return (advises.Count > 0);
            }
        }

        public SubOperationData[] SubOperations
        {
            get
            {
                return advises.ToArray();
            }
        }

    }
}
