/*
 * Orders project area working copies by their process area name, using string.Compare with the
 * current culture. When the names tie, it orders by the connection name of each owning repository.
 * A null name makes the method return at once.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.workitem.ui.utils.comparer
{
    public class ProjectAreaNameComparer : IComparer<ProjectAreaWorkingCopy>
    {

        public int Compare(ProjectAreaWorkingCopy A, ProjectAreaWorkingCopy B)
        {
            String sortNameA = ((ProcessAreaDTO)A.DTO).Name;
            // A null name on A returns 1 before B is read, so A sorts after B; when both are null
            // the result is still 1.
            if(sortNameA == null)
            {
                return 1;
            }
            String sortNameB = ((ProcessAreaDTO)B.DTO).Name;
            if(sortNameB == null)
            {
                return -1;
            }


            int result =  string.Compare(sortNameA,sortNameB);
            
            if(result == 0)
            {
               // Read only on a tie. Parent must be an ITeamRepository, and its connection name
               // breaks the tie with the same null rule.
               sortNameA = (A.Parent as ITeamRepository).ConnectionInfo.Name;
               if(sortNameA == null)
               {
                   return 1;
               }

               sortNameB = (B.Parent as ITeamRepository).ConnectionInfo.Name;
               if(sortNameB == null)
               {
                   return -1;
               }

               result = string.Compare(sortNameA, sortNameB);
            }
            return result;   
        }
    }
}
