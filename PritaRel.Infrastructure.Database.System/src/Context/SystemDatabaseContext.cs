using System.IO;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Entities.System;
using PritaRel.Shared;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Infrastructure.Database.System.Context
{
    /// <summary>
    /// The installation's own database (product registration, export metadata), one file in the
    /// application data directory beside the user databases, on the same provider.
    /// </summary>
    public class SystemDatabaseContext : EntityBaseContext<SystemDatabaseContext>
    {
        public const string DatabaseFileName = "System.sdf";

        public SystemDatabaseContext()
            : base(new DbContextOptionsBuilder<SystemDatabaseContext>()
                .UseSqlCe("Data Source=" + Path.Combine(Paths.ApplicationDataDirectory, DatabaseFileName) + ";")
                .Options)
        {
        }

        public DbSet<ProductRegistration> ProductRegistrations { get; set; }

        public DbSet<ExportMetadata> ExportMetadata { get; set; }
    }
}
