/*
 * Adds a nullable string column DQRule to the Results table and records the whole entity model as
 * it stands once that column exists. Up and Down are inverses: Up adds the column and Down drops
 * it, so rolling back discards any DQRule values already stored. BuildTargetModel lists every
 * entity, key, index and relationship after Up has run. EF Core compares that model with the next
 * migration's model to work out later schema changes, so it has to match the database state that
 * Up leaves behind. The two attributes tie the migration to one context and fix its place in the
 * applied sequence.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace PritaRel.Infrastructure.Database.User.Mssql.Migrations
{
    /// <summary>
    /// Binds this migration to MssqlUserDatabaseContext, so the migrations tooling applies it only
    /// for that context and ignores it for any other.
    /// </summary>
    [DbContext(typeof(MssqlUserDatabaseContext))]
    [Migration("20230826090322_DqRule")]
    public class DqRule : Migration
    {
        /// <summary>
        /// Adds DQRule as a nullable column. Existing Results rows get NULL, so the ALTER needs no
        /// default value. No max length is given, so on SQL Server the string maps to
        /// nvarchar(max), which matches the unbounded DQRule property in the target model below.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "DQRule",
                table: "Results",
                nullable: true);
        }

        /// <summary>
        /// Reverses Up by dropping the same column from the same table. Any DQRule text stored
        /// since Up ran is lost, and nothing here copies it elsewhere.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "DQRule",
                table: "Results");
        }

        /// <summary>
        /// Describes the full model after Up. Entities and relationships are named by string rather
        /// than by CLR type, so renaming or moving domain classes does not change this description.
        /// The differ works only from these strings and annotations.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Sets model-wide defaults. The 128-character identifier limit matches SQL Server's
            // limit for names. Int keys marked for value generation become IDENTITY columns unless
            // a property says otherwise.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.1-servicing-10028")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Application-wide settings row. Track rows point to it through ApplicationSettingsId
            // and are deleted with it, as set in the relationship section further down.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    // The database assigns Id on insert as an IDENTITY value, and EF Core reads it
                    // back into the entity after saving. Callers must not set it themselves.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<bool>("AllowSortOutOfCompetition");

                    b.Property<int>("CameraType");

                    b.Property<bool>("DisplayResultReactionTime");

                    b.Property<bool>("EvaluateRecords");

                    // Nullable, so NULL can stand for an athletes import that has not happened
                    // yet; the other flags and ints here are NOT NULL.
                    b.Property<DateTime?>("LastAthletesImport");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete links to its club through three columns, ClubId, ClubSeason and ClubNumber,
            // rather than through a single id. Address-style strings carry small max lengths, so
            // longer input fails at save time on SQL Server.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Address")
                        .HasMaxLength(30);

                    b.Property<DateTime?>("BirthDate");

                    b.Property<string>("City")
                        .HasMaxLength(20);

                    b.Property<int>("ClubId");

                    b.Property<int>("ClubNumber");

                    b.Property<int?>("ClubNumberHost");

                    b.Property<int>("ClubSeason");

                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    // IsRequired together with HasMaxLength(90) maps to NOT NULL nvarchar(90). A
                    // null or a longer first name is rejected by the database, not silently cut
                    // short.
                    b.Property<string>("FirstName")
                        .IsRequired()
                        .HasMaxLength(90);

                    b.Property<bool>("Foreigner");

                    b.Property<string>("LastName")
                        .IsRequired()
                        .HasMaxLength(60);

                    // Stored as a single byte. The model itself places no limit on which byte
                    // values are allowed.
                    b.Property<byte>("Sex");

                    b.Property<bool>("TransferDeleted");

                    b.Property<string>("ZipCode")
                        .HasMaxLength(6);

                    b.HasKey("Id");

                    // A composite index in the same column order as the three-part foreign key to
                    // Club. It serves joins and the cascade delete from Club, which match on all
                    // three columns together.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // Id has no value generation, so rows are inserted with an explicit Id supplied by the
            // application. Disciplines, score configurations and total-score groups all refer to
            // these ids.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.CategoryClass", b =>
                {
                    b.Property<int>("Id");

                    b.Property<string>("Description");

                    b.Property<string>("DescriptionEn");

                    b.Property<byte>("Sex");

                    b.Property<string>("ShortDescription");

                    b.Property<string>("ShortDescriptionEn");

                    b.HasKey("Id");

                    b.ToTable("CategoryClass");
                });

            // Club is the principal of the Athlete relationship, which matches on Id, Season and
            // Number together, so that triple identifies the club an athlete row points to.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Club", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Abbreviation and Title keep the same lengths (6 and 60) as the copied club
                    // columns on Participant. Values copied between the two therefore fit without
                    // being cut.
                    b.Property<string>("Abbreviation")
                        .IsRequired()
                        .HasMaxLength(6);

                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<int>("Number");

                    b.Property<int>("Season");

                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(60);

                    b.HasKey("Id");

                    b.ToTable("Club");
                });

            // Discipline belongs to a Race, a CategoryClass, a DisciplineClass and a PhaseClass,
            // and may also hang under a master Discipline. Each of those foreign key columns gets
            // its own index below.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    // A plain uniqueidentifier column with no value generation, so the application
                    // must set it. Nothing in this model makes it unique.
                    b.Property<Guid>("Guid");

                    b.Property<bool>("IsOfficialRegistrations");

                    b.Property<bool>("IsOfficialResults");

                    // Nullable self-reference. NULL marks a discipline that has no master; a value
                    // points at another Disciplines row.
                    b.Property<int?>("MasterDisciplineId");

                    b.Property<string>("Note")
                        .HasMaxLength(512);

                    b.Property<string>("NoteResult")
                        .HasMaxLength(512);

                    b.Property<int>("PhaseClassId");

                    b.Property<string>("PhaseOrder")
                        .HasMaxLength(2);

                    b.Property<int>("RaceId");

                    b.Property<bool>("RegistrationsPrintTag");

                    b.Property<bool>("ResultsPrintTag");

                    b.Property<DateTime>("Start");

                    // No column type is given, so EF Core's SQL Server default of decimal(18, 2)
                    // applies. A wind of 1.25 is stored exactly, while 1.255 is rounded to two
                    // decimal places.
                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    b.HasIndex("CategoryClassId");

                    b.HasIndex("DisciplineClassId");

                    b.HasIndex("MasterDisciplineId");

                    b.HasIndex("PhaseClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("Disciplines");
                });

            // Like CategoryClass, Id is not generated, so each row is inserted with the id the
            // application chooses.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.DisciplineClass", b =>
                {
                    b.Property<int>("Id");

                    b.Property<string>("Description");

                    b.Property<string>("DescriptionEn");

                    b.Property<byte>("DisciplineType");

                    b.Property<int?>("LapsCount");

                    b.Property<string>("Mask");

                    b.Property<string>("MaskWithoutCamera");

                    b.Property<string>("ShortDescription");

                    b.Property<string>("ShortDescriptionEn");

                    b.Property<int>("Sort");

                    b.Property<int?>("TrackLength");

                    b.HasKey("Id");

                    b.ToTable("DisciplineClass");
                });

            // CategoryClassId and DisciplineClassId are plain int columns here. No relationship is
            // declared for Hurdle, so the database enforces no foreign key on them and no index is
            // created for them.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Hurdle", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("DisciplineClassId");

                    b.Property<int>("Height");

                    b.Property<int>("SeasonType");

                    b.HasKey("Id");

                    b.ToTable("Hurdle");
                });

            // Participant keeps its own copy of club data as strings (abbreviation, title,
            // country) instead of a key to Club. Changing a Club row therefore does not change
            // existing participants.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Participant", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Address")
                        .HasMaxLength(30);

                    b.Property<int>("Bib");

                    b.Property<DateTime?>("BirthDate");

                    b.Property<string>("City")
                        .HasMaxLength(20);

                    // The required club abbreviation and title are NOT NULL, so every participant
                    // must carry club text even though no Club row is referenced.
                    b.Property<string>("ClubAbbreviation")
                        .IsRequired()
                        .HasMaxLength(6);

                    b.Property<string>("ClubCountry")
                        .HasMaxLength(3);

                    b.Property<string>("ClubTitle")
                        .IsRequired()
                        .HasMaxLength(60);

                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<string>("FirstName")
                        .IsRequired()
                        .HasMaxLength(90);

                    b.Property<bool>("Foreigner");

                    b.Property<bool>("IsHost");

                    b.Property<string>("LastName")
                        .IsRequired()
                        .HasMaxLength(60);

                    b.Property<byte>("Sex");

                    b.Property<string>("ZipCode")
                        .HasMaxLength(6);

                    b.HasKey("Id");

                    b.ToTable("Participants");
                });

            // PhaseClass ids are supplied by the application, and each Discipline refers to
            // exactly one of them.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PhaseClass", b =>
                {
                    b.Property<int>("Id");

                    b.Property<string>("Description");

                    b.Property<string>("DescriptionEn");

                    b.Property<string>("Qualify");

                    b.Property<string>("QualifyEn");

                    b.Property<string>("QualifyFrom");

                    b.Property<string>("QualifyFromEn");

                    b.HasKey("Id");

                    b.ToTable("PhaseClass");
                });

            // Shares its primary key with Discipline. Id is both the key and the foreign key, so
            // at most one declaration exists per discipline. The twenty heights are listed in
            // ordinal name order, which is why Height10 follows Height1.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.Property<int>("Id");

                    // Each HeightN is a non-nullable decimal with the default decimal(18, 2)
                    // mapping, so every one of the twenty values must hold a number, not NULL.
                    b.Property<decimal>("Height1");

                    b.Property<decimal>("Height10");

                    b.Property<decimal>("Height11");

                    b.Property<decimal>("Height12");

                    b.Property<decimal>("Height13");

                    b.Property<decimal>("Height14");

                    b.Property<decimal>("Height15");

                    b.Property<decimal>("Height16");

                    b.Property<decimal>("Height17");

                    b.Property<decimal>("Height18");

                    b.Property<decimal>("Height19");

                    b.Property<decimal>("Height2");

                    b.Property<decimal>("Height20");

                    b.Property<decimal>("Height3");

                    b.Property<decimal>("Height4");

                    b.Property<decimal>("Height5");

                    b.Property<decimal>("Height6");

                    b.Property<decimal>("Height7");

                    b.Property<decimal>("Height8");

                    b.Property<decimal>("Height9");

                    b.HasKey("Id");

                    b.ToTable("PoleVaultDeclaration");
                });

            // Belongs to a QualificationSettings row and is deleted with it. AdvanceDisciplineId
            // has no declared relationship, so the database does not check it against Disciplines.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("AdvanceDisciplineId");

                    b.Property<int>("MaximumAthletes");

                    // Order and Performance are nullable, so a definition may leave either unset.
                    // MaximumAthletes is always required.
                    b.Property<int?>("Order");

                    b.Property<decimal?>("Performance");

                    b.Property<int>("QualificationSettingsId");

                    b.HasKey("Id");

                    b.HasIndex("QualificationSettingsId");

                    b.ToTable("QualificationDefinition");
                });

            // Only RaceId is tied to a relationship and indexed. CategoryClassId,
            // DisciplineClassId and PhaseClassId are plain ints with no foreign key checks.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("DisciplineClassId");

                    b.Property<int>("PhaseClassId");

                    b.Property<int>("RaceId");

                    b.HasKey("Id");

                    b.HasIndex("RaceId");

                    b.ToTable("QualificationSettings");
                });

            // Race is the root of most cascades in this model: disciplines, qualification
            // settings, score configurations, total-score groups and the one-to-one RaceSetting
            // all depend on it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int?>("CertifiedCamera");

                    b.Property<int?>("CertifiedWindspeedJumps");

                    b.Property<int?>("CertifiedWindspeedRuns");

                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<int?>("ChiefRefereeId");

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

                    // The column has a database default of false. EF Core leaves a bool equal to
                    // its CLR default out of the INSERT, so the database fills in false, and the
                    // stored value is the same either way.
                    b.Property<bool>("IsDeleted")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    // Same pattern as IsDeleted: both the CLR default and the database default are
                    // false, so a new race starts with IsStatistic false.
                    b.Property<bool>("IsStatistic")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    b.Property<string>("Note")
                        .HasMaxLength(1000);

                    b.Property<DateTime>("OpenDate");

                    b.Property<string>("Organiser")
                        .HasMaxLength(150);

                    b.Property<string>("RaceDirector")
                        .HasMaxLength(256);

                    b.Property<int?>("RaceType");

                    b.Property<string>("RaceTypeDescription")
                        .HasMaxLength(50);

                    b.Property<DateTime?>("RegistrationCloseDate");

                    b.Property<DateTime?>("RegistrationOpenDate");

                    b.Property<string>("ResultsProcessedBy")
                        .HasMaxLength(50);

                    b.Property<string>("ResultsProcessedByPhoneNumber")
                        .HasMaxLength(16);

                    b.Property<int>("Season");

                    b.Property<int>("SeasonType");

                    b.Property<string>("TechnicalDelegate")
                        .HasMaxLength(256);

                    // Title and Venue are the only required strings on Race. Every other text
                    // column here accepts NULL.
                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            // Shares its key with Race. Id is both the key and the foreign key, so each race has
            // at most one RaceSetting, and the row cannot exist without its race.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.Property<int>("ScoreResolverType");

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            // Registration belongs to one Discipline and gathers its participants through the
            // RegistrationParticipant join rows.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

                    b.Property<string>("PersonalBest");

                    // RelayTeamLabel and Team hold one character each. Longer values are rejected
                    // by the database.
                    b.Property<string>("RelayTeamLabel")
                        .HasMaxLength(1);

                    b.Property<string>("SeasonBest");

                    b.Property<string>("Team")
                        .HasMaxLength(1);

                    b.Property<int>("Track");

                    b.HasKey("Id");

                    b.HasIndex("DisciplineId");

                    b.ToTable("Registrations");
                });

            // Join entity between Registration and Participant, with an Order value for each
            // pairing, for example the leg position within a relay registration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    // The composite key lets a participant appear at most once per registration.
                    // Inserting the same pair twice violates the primary key.
                    b.HasKey("RegistrationId", "ParticipantId");

                    // The key's leading column is RegistrationId, so lookups starting from a
                    // participant need this separate index on ParticipantId.
                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // Shares its key with Registration. Id is also the foreign key, so each registration
            // has at most one Result, keyed by the registration's id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    // The column Up adds: nullable and without a length, which matches the
                    // nvarchar(max) NULL column that Up creates. Changing either here without a
                    // matching migration would make the next diff emit an alter.
                    b.Property<string>("DQRule");

                    b.Property<DateTime?>("Date");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderAdvance");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    b.Property<string>("Qualify")
                        .HasMaxLength(3);

                    // Explicitly decimal(18, 3), keeping three decimal places where other decimals
                    // keep two. A reaction time of 0.1234 is stored as 0.123.
                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");

                    b.Property<string>("Record");

                    // Database default 0. Because 0 is also the CLR default for int, EF Core omits
                    // it on insert and the database supplies 0, so new results start with
                    // ResultType 0.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // Joins a Race and a CategoryClass to a text Value of up to 128 characters. Nothing in
            // this model makes that pair unique.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("RaceId");

                    b.Property<string>("Value")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.HasIndex("CategoryClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("ScoreConfiguration");
                });

            // Key/value storage. Key is required and limited to 16 characters, and no unique index
            // is declared, so the schema itself allows repeated keys.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Stash", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Key")
                        .IsRequired()
                        .HasMaxLength(16);

                    b.Property<string>("Value")
                        .HasMaxLength(2000);

                    b.HasKey("Id");

                    b.ToTable("Stash");
                });

            // Group of category classes within one race. Its members are listed through the join
            // entity that follows.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroup", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("RaceId");

                    b.HasKey("Id");

                    b.HasIndex("RaceId");

                    b.ToTable("TotalScoreCategoryGroup");
                });

            // Composite key (TotalScoreCategoryGroupId, CategoryClassId), so a category class
            // belongs to a given group at most once.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroupCategoryClass", b =>
                {
                    b.Property<int>("TotalScoreCategoryGroupId");

                    b.Property<int>("CategoryClassId");

                    b.HasKey("TotalScoreCategoryGroupId", "CategoryClassId");

                    // Index on the second key column, for lookups by category class that the
                    // composite primary key does not serve.
                    b.HasIndex("CategoryClassId");

                    b.ToTable("TotalScoreCategoryGroupCategoryClass");
                });

            // Track rows belong to the ApplicationSettings row and carry a number, a type and an
            // ordering value.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("ApplicationSettingsId");

                    b.Property<int>("Order");

                    b.Property<int>("TrackNumber");

                    b.Property<int>("TrackType");

                    b.HasKey("Id");

                    b.HasIndex("ApplicationSettingsId");

                    b.ToTable("Track");
                });

            // One attempt within a Result, numbered by Number. IsCurrent is a plain flag, and
            // nothing here limits how many trials of a result have it set.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<bool>("IsCurrent");

                    b.Property<int>("Number");

                    b.Property<int>("ResultId");

                    // Value is stored as text up to 256 characters, so the column type does not
                    // restrict what a trial value looks like.
                    b.Property<string>("Value")
                        .HasMaxLength(256);

                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    b.HasIndex("ResultId");

                    b.ToTable("Trial");
                });

            // Relationships are declared in a second pass, after all entities exist, so that
            // either side can be named by string. Athlete matches Club on three columns paired in
            // order: ClubId with Id, ClubSeason with Season, ClubNumber with Number. An athlete
            // with (5, 3, 12) points only to the club with Id 5, Season 3 and Number 12, and
            // deleting that club deletes the athlete.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Four required links cascade. Deleting a Race, a CategoryClass, a DisciplineClass or
            // a PhaseClass also deletes its disciplines, and in turn their registrations, results
            // and trials.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.DisciplineClass", "DisciplineClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("DisciplineClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // No OnDelete is given, so this optional self-reference uses EF Core's default
                    // for optional relationships. The database does not cascade, and deleting a
                    // master that still has children fails unless EF Core has those children
                    // loaded and sets their MasterDisciplineId to null. A cascade on a
                    // self-reference would also form a cycle that SQL Server does not accept.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "MasterDiscipline")
                        .WithMany("ChildDisciplines")
                        .HasForeignKey("MasterDisciplineId");

                    b.HasOne("PritaRel.Domain.Entities.User.PhaseClass", "PhaseClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("PhaseClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("Disciplines")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // One-to-one in which the declaration's own Id is the foreign key, so it takes the
            // discipline's id and is deleted along with that discipline.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a QualificationSettings row also deletes its definitions. Together with the
            // next entry, deleting a race clears both levels.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.QualificationSettings", "QualificationSettings")
                        .WithMany("QualificationDefinitions")
                        .HasForeignKey("QualificationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // No navigation name is given on the dependent side, so QualificationSettings has no
            // property pointing back to its Race. Only Race exposes the collection.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationSettings", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race")
                        .WithMany("QualificationSettings")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Same shared-key pattern as the pole vault declaration: RaceSetting.Id equals
            // Race.Id, and the setting is deleted with the race.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a discipline cascades to its registrations, and from there on to results,
            // trials and join rows.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both sides cascade, so removing either a Participant or a Registration deletes the
            // join rows that link them. Neither of the two ends needs the join rows removed first.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Participant", "Participant")
                        .WithMany("RegistrationParticipants")
                        .HasForeignKey("ParticipantId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithMany("RegistrationParticipants")
                        .HasForeignKey("RegistrationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Result's Id is the foreign key to Registration, keeping the one-to-one shape.
            // Deleting a registration deletes its result, and through the Trial relationship
            // below, every trial of that result.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // A score configuration is deleted when either its race or its category class is
            // deleted.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("ScoreConfigurations")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("ScoreConfigurations")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a race deletes its total-score groups, and through the join relationship
            // below, their category class links.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroup", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("TotalScoreCategoryGroups")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The join rows cascade from both ends. A CategoryClass deletion and a group deletion
            // each remove the matching links without touching the other side.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroupCategoryClass", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("TotalScoreCategoryGroups")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.TotalScoreCategoryGroup", "TotalScoreCategoryGroup")
                        .WithMany("CategoryClasses")
                        .HasForeignKey("TotalScoreCategoryGroupId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Tracks cascade from ApplicationSettings, so deleting the settings row removes every
            // track attached to it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Trials cascade from Result. The ResultId index declared on Trial supports this
            // delete and lookups of trials by result.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Result", "Result")
                        .WithMany("Trials")
                        .HasForeignKey("ResultId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
