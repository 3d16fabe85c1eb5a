/*
 * Supplies Entity Framework Core with a fresh random Guid each time a new entity needs a value.
 */
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ValueGeneration;

namespace PritaRel.Infrastructure.Database.User.ValueGenerators
{
    internal class GuidValueGenerator : ValueGenerator
    {
        /// <summary>
        /// False marks each Guid as final, so it is saved as generated.
        /// </summary>
        public override bool GeneratesTemporaryValues => false;

        protected override object NextValue(EntityEntry entry)
        {
            return System.Guid.NewGuid();
        }
    }
}
