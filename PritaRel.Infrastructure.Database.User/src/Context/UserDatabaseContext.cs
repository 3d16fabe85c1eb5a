/*
 * Maps the race, discipline, registration, result, club and athlete entities to a relational
 * schema with Entity Framework Core. The constructor takes its options from an injected factory,
 * so the provider and connection are decided outside the context. OnModelCreating runs the base
 * configuration first and then sets column lengths, required flags, database defaults, composite
 * keys and relationships for each entity. The mappings here decide the tables and constraints that
 * migrations produce, and the DbSet properties give direct query access to six of the mapped
 * entities.
 */
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Entities.User;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Infrastructure.Database.User.Context;

public class UserDatabaseContext : EntityBaseContext<UserDatabaseContext>
{
    /// <summary>
    /// Create is called once for each context instance, and the options it returns go straight to
    /// the base constructor.
    /// </summary>
    public UserDatabaseContext(IUserDbContextOptionsFactory factory)
        : base(factory.Create())
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // If we override this method we should invoke base version as well in order to take base actions
        base.OnModelCreating(modelBuilder);

        // HasDefaultValue makes false a database default. When the property still holds its CLR
        // default, EF Core leaves the column out of the insert and the database supplies the
        // value.
        modelBuilder.Entity<Race>(entity =>
        {
            entity.Property(x => x.Title).IsRequired().HasMaxLength(150);
            entity.Property(x => x.OpenDate).IsRequired();
            entity.Property(x => x.Venue).IsRequired().HasMaxLength(100);
            entity.Property(x => x.Organiser).HasMaxLength(150);
            entity.Property(x => x.ResultsProcessedBy).HasMaxLength(50);
            entity.Property(x => x.ResultsProcessedByPhoneNumber).HasMaxLength(16);
            entity.Property(x => x.Note).HasMaxLength(1000);
            entity.Property(x => x.RaceDirector).HasMaxLength(256);
            entity.Property(x => x.ChiefReferee).HasMaxLength(256);
            entity.Property(x => x.TechnicalDelegate).HasMaxLength(256);
            entity.Property(x => x.IsDeleted).HasDefaultValue(false);
            entity.Property(x => x.IsStatistic).HasDefaultValue(false);
            entity.Property(x => x.RaceTypeDescription).HasMaxLength(50);
        });

        modelBuilder.Entity<RaceSetting>(entity =>
        {
            // RaceSetting has no key of its own. Its Id is also the foreign key to Race, so each
            // setting carries its race's Id, and there can be at most one setting per race.
            entity.HasOne(s => s.Race).WithOne(r => r.RaceSetting)
                .HasForeignKey<RaceSetting>(s => s.Id)
                .IsRequired(true);
        });

        modelBuilder.Entity<ScoreConfiguration>(entity =>
        {
            entity.HasOne(s => s.Race)
                .WithMany(r => r.ScoreConfigurations)
                .HasForeignKey(s => s.RaceId);

            entity.HasOne(s => s.CategoryClass)
                .WithMany(c => c.ScoreConfigurations)
                .HasForeignKey(s => s.CategoryClassId);

            entity.Property(x => x.Value).HasMaxLength(2024);
        });

        modelBuilder.Entity<TotalScoreCategoryGroup>()
            .HasOne(t => t.Race)
            .WithMany(r => r.TotalScoreCategoryGroups)
            .HasForeignKey(t => t.RaceId);

        // The composite key lets a given pair of group and category class appear only once.
        // Together with the two relationships below, it forms a many-to-many link between total
        // score groups and category classes.
        modelBuilder.Entity<TotalScoreCategoryGroupCategoryClass>()
            .HasKey(x => new { x.TotalScoreCategoryGroupId, x.CategoryClassId });

        modelBuilder.Entity<TotalScoreCategoryGroupCategoryClass>()
            .HasOne(t => t.CategoryClass)
            .WithMany(c => c.TotalScoreCategoryGroups)
            .HasForeignKey(t => t.CategoryClassId);

        modelBuilder.Entity<TotalScoreCategoryGroupCategoryClass>()
            .HasOne(t => t.TotalScoreCategoryGroup)
            .WithMany(g => g.CategoryClasses)
            .HasForeignKey(t => t.TotalScoreCategoryGroupId);

        modelBuilder.Entity<QualificationSettings>(entity =>
        {
            // QualificationSettings has no navigation back to Race, so the relationship is only
            // navigable from Race.QualificationSettings. RaceId still holds the link.
            entity.HasOne<Race>()
                .WithMany(r => r.QualificationSettings)
                .HasForeignKey(q => q.RaceId);
        });

        modelBuilder.Entity<QualificationDefinition>(entity =>
        {
            entity.HasOne(qd => qd.QualificationSettings)
                .WithMany(qs => qs.QualificationDefinitions)
                .HasForeignKey(qd => qd.QualificationSettingsId);
        });

        modelBuilder.Entity<Discipline>(entity =>
        {
            entity.HasOne(d => d.Race)
                .WithMany(r => r.Disciplines)
                .HasForeignKey(d => d.RaceId);

            // This is a self-reference. A discipline whose MasterDisciplineId points at another
            // discipline appears in that discipline's ChildDisciplines.
            entity.HasMany(e => e.ChildDisciplines)
                .WithOne(e => e.MasterDiscipline)
                .HasForeignKey(e => e.MasterDisciplineId);

            entity.Property(x => x.Note).HasMaxLength(512);
            entity.Property(x => x.NoteResult).HasMaxLength(512);
            entity.Property(x => x.PhaseOrder).HasMaxLength(2);
            // When a Discipline is added with an empty Guid, EF Core generates a new value on the
            // client before inserting.
            entity.Property(x => x.Guid).HasValueGenerator<Microsoft.EntityFrameworkCore.ValueGeneration.GuidValueGenerator>();
        });

        // Like RaceSetting, the declaration shares its Id with its Discipline, which allows at
        // most one declaration per discipline.
        modelBuilder.Entity<PoleVaultDeclaration>()
            .HasOne(p => p.Discipline)
            .WithOne(d => d.PoleVaultDeclaration)
            .HasForeignKey<PoleVaultDeclaration>(p => p.Id);

        modelBuilder.Entity<Discipline>()
            .HasOne(d => d.CategoryClass)
            .WithMany(c => c.Disciplines)
            .HasForeignKey(d => d.CategoryClassId);

        // Ids for CategoryClass, DisciplineClass and PhaseClass are never generated. The caller
        // must set them, and inserting two rows with the same Id breaks the primary key.
        modelBuilder.Entity<CategoryClass>().Property(x => x.Id).ValueGeneratedNever();

        modelBuilder.Entity<Discipline>()
            .HasOne(d => d.DisciplineClass)
            .WithMany(dc => dc.Disciplines)
            .HasForeignKey(d => d.DisciplineClassId);

        modelBuilder.Entity<DisciplineClass>().Property(x => x.Id).ValueGeneratedNever();

        modelBuilder.Entity<Discipline>()
            .HasOne(d => d.PhaseClass)
            .WithMany(p => p.Disciplines)
            .HasForeignKey(d => d.PhaseClassId);

        modelBuilder.Entity<PhaseClass>().Property(x => x.Id).ValueGeneratedNever();

        modelBuilder.Entity<Hurdle>();

        modelBuilder.Entity<Registration>(entity =>
        {
            entity.HasOne(reg => reg.Discipline)
                .WithMany(d => d.Registrations)
                .HasForeignKey(reg => reg.DisciplineId);
            // Team and RelayTeamLabel are stored as single-character columns.
            entity.Property(x => x.Team).HasMaxLength(1);
            entity.Property(x => x.RelayTeamLabel).HasMaxLength(1);
        });

        modelBuilder.Entity<Result>(entity =>
        {
            // Each Result takes the Id of its Registration, so a registration has at most one
            // result.
            entity.HasOne(r => r.Registration)
                .WithOne(reg => reg.Result)
                .HasForeignKey<Result>(r => r.Id);

            entity.Property(x => x.BestResult).IsRequired(false);
            entity.Property(x => x.BestWind).IsRequired(false);
            // If ResultType still holds its CLR default on insert, EF Core omits the column and
            // the database stores ResultType.Ok.
            entity.Property(x => x.ResultType).HasDefaultValue(ResultType.Ok);
            entity.Property(x => x.Score).IsRequired(false);
            entity.Property(x => x.WithCamera);
            entity.Property(x => x.DQRule);
            // The column keeps three decimal places, so a reaction time such as 0.145 is stored at
            // thousandth precision.
            entity.Property(x => x.ReactionTime)
                .HasColumnType("decimal(18, 3)")
                .IsRequired(false);
            // Qualify is saved as whatever GetValue returns, in at most three characters. On read
            // it is rebuilt by passing the stored value to the type's constructor, so the two must
            // round-trip.
            entity.Property(x => x.Qualify)
                .HasMaxLength(3)
                .HasConversion(
                    v => v.GetValue(),
                    o => new(o));
        });

        modelBuilder.Entity<Trial>(entity =>
        {
            // A result owns many trials, which are linked through ResultId.
            entity.HasOne(t => t.Result)
                .WithMany(r => r.Trials)
                .HasForeignKey(t => t.ResultId);

            entity.Property(x => x.Value).HasMaxLength(256);
            entity.Property(x => x.Wind).IsRequired(false);
        });

        // The composite key lists each participant at most once per registration. The two
        // relationships below make this a many-to-many link between registrations and
        // participants.
        modelBuilder.Entity<RegistrationParticipant>()
            .HasKey(x => new { x.RegistrationId, x.ParticipantId });

        modelBuilder.Entity<RegistrationParticipant>()
            .HasOne(rp => rp.Registration)
            .WithMany(r => r.RegistrationParticipants)
            .HasForeignKey(rp => rp.RegistrationId);

        modelBuilder.Entity<RegistrationParticipant>()
            .HasOne(rp => rp.Participant)
            .WithMany(p => p.RegistrationParticipants)
            .HasForeignKey(rp => rp.ParticipantId);

        // A participant stores its own club abbreviation and title, and both are required. It does
        // not reference a Club row.
        modelBuilder.Entity<Participant>(entity =>
        {
            entity.Property(x => x.FirstName).HasMaxLength(90).IsRequired();
            entity.Property(x => x.LastName).HasMaxLength(60).IsRequired();
            entity.Property(x => x.BirthDate).IsRequired(false);
            entity.Property(x => x.Address).HasMaxLength(30);
            entity.Property(x => x.City).HasMaxLength(20);
            entity.Property(x => x.ZipCode).HasMaxLength(6);
            entity.Property(x => x.Country).HasMaxLength(3);
            entity.Property(x => x.ClubAbbreviation).HasMaxLength(6).IsRequired();
            entity.Property(x => x.ClubTitle).HasMaxLength(60).IsRequired();
            entity.Property(x => x.ClubCountry).HasMaxLength(3);
        });

        modelBuilder.Entity<Club>(entity =>
        {
            // The athlete's three foreign key columns must match a club's Id, Season and Number
            // together. For example, ClubId 5, ClubSeason 3 and ClubNumber 12 point to the club
            // with those three values. HasPrincipalKey turns that trio into an alternate key on
            // Club.
            entity.HasMany(c => c.Athletes)
                .WithOne(a => a.Club)
                .HasForeignKey(a => new { a.ClubId, a.ClubSeason, a.ClubNumber })
                .HasPrincipalKey(c => new { c.Id, c.Season, c.Number });

            entity.Property(x => x.Abbreviation).HasMaxLength(6).IsRequired();
            entity.Property(x => x.Title).HasMaxLength(60).IsRequired();
            entity.Property(x => x.Country).HasMaxLength(3);
        });

        modelBuilder.Entity<Athlete>(entity =>
        {
            entity.Property(x => x.FirstName).HasMaxLength(90).IsRequired();
            entity.Property(x => x.LastName).HasMaxLength(60).IsRequired();
            entity.Property(x => x.BirthDate).IsRequired(false);
            entity.Property(x => x.Address).HasMaxLength(30);
            entity.Property(x => x.City).HasMaxLength(20);
            entity.Property(x => x.ZipCode).HasMaxLength(6);
            entity.Property(x => x.Country).HasMaxLength(3);
        });

        // Each track belongs to one ApplicationSettings row through ApplicationSettingsId.
        modelBuilder.Entity<Track>()
            .HasOne(cs => cs.ApplicationSettings)
            .WithMany(c => c.Tracks)
            .HasForeignKey(cs => cs.ApplicationSettingsId);

        modelBuilder.Entity<Stash>(entity =>
        {
            // Stash rows need a key of up to 16 characters and hold a value of up to 2000.
            entity.Property(x => x.Key).HasMaxLength(16).IsRequired();
            entity.Property(x => x.Value).HasMaxLength(2000);
        });
    }

    /// <summary>
    /// Entities without a DbSet here, such as Trial or Club, are still part of the model through
    /// the configuration above and can be reached with Set&lt;T&gt;().
    /// </summary>
    public DbSet<Race> Races { get; set; }

    public DbSet<RaceSetting> RaceSettings { get; set; }

    public DbSet<Discipline> Disciplines { get; set; }

    public DbSet<Registration> Registrations { get; set; }

    public DbSet<Participant> Participants { get; set; }

    public DbSet<Result> Results { get; set; }
}
