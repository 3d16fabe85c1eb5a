using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;

namespace PritaRel.Domain.Entities
{
    public static class EntitiesExtension
    {
        /// <summary>
        /// Throws InvalidOperationException on an empty collection; on equal Order values the first
        /// in collection order wins, since OrderBy is stable.
        /// </summary>
        public static RegistrationParticipant GetFirstByOrder(this ICollection<RegistrationParticipant> participantsInRegistration)
        {
            return participantsInRegistration.OrderBy(x => x.Order).First();
        }

        /// <summary>
        /// Null on an empty collection; on equal Order values the last in collection order wins.
        /// </summary>
        public static RegistrationParticipant GetLastByOrder(this ICollection<RegistrationParticipant> participantsInRegistration)
        {
            return participantsInRegistration.OrderBy(x => x.Order).LastOrDefault();
        }

        /// <summary>
        /// Comma and dot both count as the decimal separator, so "12,34" and "12.34" both give
        /// 12.34 whatever the machine culture is.
        /// </summary>
        public static decimal GetValueAsDecimal(this Trial trial)
        {
            if (!string.IsNullOrEmpty(trial.Value) &&
                decimal.TryParse(trial.Value.Replace(",", "."), NumberStyles.Number,
                    CultureInfo.InvariantCulture, out decimal value))
            {
                return value;
            }

            // Empty or unparsable values return 0, so callers cannot tell a missing value from a
            // real zero.
            return 0.0M; // No Value != Error -> Therefore 0.0M, not -1.0M !!!    
        }

        /// <summary>
        /// Reads the value of a trial DTO the same way as that of a Trial.
        /// </summary>
        public static decimal GetValueAsDecimal(this TrialDto trial)
        {
            return new Trial { Value = trial.Value }.GetValueAsDecimal();
        }
    }
}
