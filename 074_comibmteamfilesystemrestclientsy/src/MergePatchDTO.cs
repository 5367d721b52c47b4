/*
 * Reports the outcome of applying a patch with two independent flags, so a partial result has both
 * flags true.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class MergePatchDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// If both flags are false, no hunks were reported as either matched or failed, which is
        /// also the state when both keys are absent.
        /// </summary>
        [DataMember(Name = "someHunksFailed", Order = 1)]
        public bool SomeHunksFailed { get; set; }

        [DataMember(Name = "someHunksMatched", Order = 2)]
        public bool SomeHunksMatched { get; set; }
    }
}
