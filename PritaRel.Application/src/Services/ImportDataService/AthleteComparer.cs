/*
 * Compares athletes by their external database ids so a sort puts lower ids first; equal ids
 * compare as zero.
 */
using PritaRel.Domain.Entities.User;
using System.Collections.Generic;

namespace PritaRel.Application.Services.ImportDataService
{
    class AthleteComparer : IComparer<Athlete>
    {
        public int Compare(Athlete x, Athlete y)
        {
            int a = x.ExternalDatabaseId.Value;
            int b = y.ExternalDatabaseId.Value;            
            // Using < and > rather than subtracting cannot overflow; ids 3 and 7 give -1.
            if (a < b)
            {
                return -1;
            }
            else if (a > b)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
