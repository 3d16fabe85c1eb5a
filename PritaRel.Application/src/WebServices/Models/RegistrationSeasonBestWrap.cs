/*
 * Groups season and personal bests for one discipline and category class pair in a dictionary
 * keyed by long.
 */
using System.Collections.Generic;

namespace PritaRel.Application.WebServices.Models
{
    public class RegistrationSeasonBestWrap
    {
        public int DisciplineClassId { get; set; }
        
        public int CategoryClassId { get; set; }

        public IDictionary<long, RegistrationSeasonBest> Results;
    }
}
