/*
 * Adds a required integer ScoreResolverType column to the RaceSettings table and records the full
 * user database model as it stands once that column exists. Up and Down are inverse schema steps
 * that the EF Core migrator runs when it moves the database forward past this migration or back
 * before it. BuildTargetModel rebuilds, entity by entity, the tables, keys, indexes and
 * relationships that UserDatabaseContext maps after Up has run. It works in two passes: every
 * entity's scalar properties and keys come first, then a second pass wires the foreign keys
 * between them. None of the methods holds state; each only records operations or model metadata on
 * the builder it is handed.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to UserDatabaseContext, so tooling run against
    /// another context ignores it. The Migration attribute supplies the id that EF Core sorts
    /// migrations by, and that id is written into the migrations history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20190422134217_RaceSetting_ScoreResolverType")]
    public class RaceSetting_ScoreResolverType : Migration
    {
        /// <summary>
        /// Records a single column addition, which the migrator turns into provider SQL and runs
        /// against the RaceSettings table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows already in RaceSettings need a value. Each
            // existing row receives 0, and 0 is also the database default for inserts that omit
            // the column. A race setting saved before this migration therefore reads back with
            // ScoreResolverType equal to 0.
            migrationBuilder.AddColumn<int>(
                name: "ScoreResolverType",
                table: "RaceSettings",
                nullable: false,
                defaultValue: 0);
        }

        /// <summary>
        /// Reverses Up by removing the column. Values written to ScoreResolverType since Up ran are
        /// lost, and running Up again brings every row back as 0 rather than restoring them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ScoreResolverType",
                table: "RaceSettings");
        }

        /// <summary>
        /// Describes the model that exists once Up has run. EF Core reads this model when it turns
        /// this migration's operations into SQL, so it has to match the schema Up produces,
        /// including the new ScoreResolverType property on RaceSetting.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.1-servicing-10028")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Entities are named by string rather than by CLR type, so this model does not depend
            // on the entity classes compiling in their present shape.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    // ValueGeneratedOnAdd on an int key means the database assigns Id on insert.
                    // Entities below whose Id lacks this call must be given their Id by whoever
                    // inserts the row.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // ApplicationSettings holds only flags, a camera setting and a Season. It is
                    // the principal for the Track rows configured near the end of this method.
                    b.Property<bool>("AllowSortOutOfCompetition");

                    b.Property<int>("CameraType");

                    b.Property<bool>("DisplayResultReactionTime");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete rows carry the three columns ClubId, ClubSeason and ClubNumber, which
            // together form the foreign key to Club declared in the relationship pass.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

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

                    // FirstName and LastName are the only required strings on Athlete; the other
                    // string columns accept null. HasMaxLength caps each column's length, for
                    // example 15 characters for FirstName.
                    b.Property<string>("FirstName")
                        .IsRequired()
                        .HasMaxLength(15);

                    b.Property<string>("LastName")
                        .IsRequired()
                        .HasMaxLength(20);

                    b.Property<byte>("Sex");

                    b.Property<string>("ZipCode")
                        .HasMaxLength(6);

                    b.HasKey("Id");

                    // This composite index covers the same three columns, in the same order, as
                    // the foreign key to Club, so lookups of a club's athletes by that key can use
                    // it.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // CategoryClass, DisciplineClass and PhaseClass declare Id without
            // ValueGeneratedOnAdd, so their key values are not produced by the database and must
            // be supplied on insert. Their string properties set no length and no requirement, so
            // they map to the provider's default nullable string type.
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

            // Club's Id, Season and Number also serve as the principal key of the Athlete
            // relationship declared below. That makes the triple an alternate key of Club, even
            // though this block lists only the primary key.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Club", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Abbreviation")
                        .IsRequired()
                        .HasMaxLength(6);

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<int>("Number");

                    b.Property<int>("Season");

                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(40);

                    b.HasKey("Id");

                    b.ToTable("Club");
                });

            // Discipline references CategoryClass, DisciplineClass, PhaseClass, Race and,
            // optionally, another Discipline. Each of those foreign keys gets its own index below.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // CameraId and MasterDisciplineId are nullable, so a discipline can exist
                    // without either. Only MasterDisciplineId takes part in a relationship in this
                    // model.
                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    b.Property<Guid>("Guid");

                    b.Property<bool>("IsOfficialRegistrations");

                    b.Property<bool>("IsOfficialResults");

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

                    // Wind and the other decimal properties that set no explicit column type use
                    // the provider's default decimal mapping, unlike Result.ReactionTime further
                    // down.
                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    b.HasIndex("CategoryClassId");

                    b.HasIndex("DisciplineClassId");

                    b.HasIndex("MasterDisciplineId");

                    b.HasIndex("PhaseClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("Disciplines");
                });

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

            // Hurdle stores CategoryClassId and DisciplineClassId as plain integers. No
            // relationship or index is declared for them, so the database does not require them to
            // match existing rows.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Hurdle", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("DisciplineClassId");

                    b.Property<int>("Height");

                    b.Property<int>("SeasonType");

                    b.HasKey("Id");

                    b.ToTable("Hurdle");
                });

            // Participant repeats Athlete's personal columns but keeps ClubAbbreviation and
            // ClubTitle as text, with the same length limits as Club's columns, instead of a
            // foreign key. A participant row therefore does not change when a Club row is edited
            // or deleted.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Participant", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Address")
                        .HasMaxLength(30);

                    b.Property<int>("Bib");

                    b.Property<DateTime?>("BirthDate");

                    b.Property<string>("City")
                        .HasMaxLength(20);

                    b.Property<string>("ClubAbbreviation")
                        .IsRequired()
                        .HasMaxLength(6);

                    b.Property<string>("ClubTitle")
                        .IsRequired()
                        .HasMaxLength(40);

                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<string>("FirstName")
                        .IsRequired()
                        .HasMaxLength(15);

                    b.Property<bool>("IsHost");

                    b.Property<string>("LastName")
                        .IsRequired()
                        .HasMaxLength(20);

                    b.Property<byte>("Sex");

                    b.Property<string>("ZipCode")
                        .HasMaxLength(6);

                    b.HasKey("Id");

                    b.ToTable("Participants");
                });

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

            // PoleVaultDeclaration's Id is also its foreign key to Discipline, declared in the
            // relationship pass. Each discipline therefore has at most one declaration, and that
            // declaration carries the discipline's own Id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.Property<int>("Id");

                    // The twenty Height columns are listed in name order, so Height10 through
                    // Height19 come before Height2; this order carries no meaning. All twenty are
                    // non-nullable decimals.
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

            // QualificationDefinition belongs to one QualificationSettings row through
            // QualificationSettingsId. AdvanceDisciplineId is a plain integer with no relationship
            // declared in this model.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("AdvanceDisciplineId");

                    b.Property<int>("MaximumAthletes");

                    b.Property<int?>("Order");

                    b.Property<decimal?>("Performance");

                    b.Property<int>("QualificationSettingsId");

                    b.HasKey("Id");

                    b.HasIndex("QualificationSettingsId");

                    b.ToTable("QualificationDefinition");
                });

            // QualificationSettings links to Race only through RaceId. The relationship below
            // names no navigation on this side, so only Race exposes the collection.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("DisciplineClassId");

                    b.Property<int>("PhaseClassId");

                    b.Property<int>("RaceId");

                    b.HasKey("Id");

                    b.HasIndex("RaceId");

                    b.ToTable("QualificationSettings");
                });

            // Race is the principal for Disciplines, QualificationSettings, ScoreConfigurations
            // and the single RaceSetting, all with cascade delete, so deleting a race row removes
            // those dependents as well.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int?>("CertifiedCamera");

                    b.Property<int?>("CertifiedWindspeedJumps");

                    b.Property<int?>("CertifiedWindspeedRuns");

                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

                    // IsDeleted and IsStatistic get a database default of false and are marked as
                    // generated on add. An insert that leaves them at false lets the database
                    // supply the value.
                    b.Property<bool>("IsDeleted")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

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

                    // Title and Venue are the only required strings on Race; the other text
                    // columns accept null within their length limits.
                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            // RaceSetting is the table this migration alters. Its Id has no ValueGeneratedOnAdd
            // because it is also the foreign key to Race, set up in the relationship pass, so each
            // race has at most one setting row with the same Id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    // Declared as a non-nullable int so that the model matches the column Up adds.
                    b.Property<int>("ScoreResolverType");

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            // Registration belongs to one Discipline. No relationship in this model uses its Track
            // column.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

                    // RelayTeamLabel and Team are each limited to a single character.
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

            // RegistrationParticipant joins Registration and Participant and has no surrogate Id
            // of its own.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    // The composite key lets a participant be linked to a given registration at
                    // most once. Order is stored per link, not per participant.
                    b.HasKey("RegistrationId", "ParticipantId");

                    // The key leads with RegistrationId, which already serves lookups by
                    // registration. This extra index covers the foreign key and lookups by
                    // ParticipantId.
                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // Result shares its Id with the Registration it belongs to, a one-to-one link set in
            // the relationship pass, so a registration has at most one result.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderAdvance");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    b.Property<string>("Qualify")
                        .HasMaxLength(3);

                    // The explicit decimal(18, 3) type keeps three digits after the decimal point.
                    // For example, 0.152 fits as written, while 0.1525 exceeds that scale.
                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");

                    b.Property<string>("Record");

                    // ResultType, like Race.IsDeleted, has a database default and is treated as
                    // generated on add; here the default is 0.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // ScoreConfiguration belongs to a Race and is deleted with it. CategoryClassId has no
            // relationship or index here.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("RaceId");

                    b.Property<string>("Value")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.HasIndex("RaceId");

                    b.ToTable("ScoreConfiguration");
                });

            // Stash is a standalone key/value table with no relationships. Key is required and
            // limited to 16 characters, and Value may be null with up to 2000 characters. No
            // unique index is declared on Key, so the database accepts duplicate keys.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Stash", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Key")
                        .IsRequired()
                        .HasMaxLength(16);

                    b.Property<string>("Value")
                        .HasMaxLength(2000);

                    b.HasKey("Id");

                    b.ToTable("Stash");
                });

            // Track rows belong to one ApplicationSettings row and are deleted with it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("ApplicationSettingsId");

                    b.Property<int>("Order");

                    b.Property<int>("TrackNumber");

                    b.Property<int>("TrackType");

                    b.HasKey("Id");

                    b.HasIndex("ApplicationSettingsId");

                    b.ToTable("Track");
                });

            // Trial rows belong to one Result through ResultId. The index on ResultId backs that
            // foreign key and the loading of a result's trials.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<bool>("IsCurrent");

                    b.Property<int>("Number");

                    b.Property<int>("ResultId");

                    b.Property<string>("Value")
                        .HasMaxLength(256);

                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    b.HasIndex("ResultId");

                    b.ToTable("Trial");
                });

            // The relationship pass starts here. It reopens entities declared above and adds their
            // foreign keys and delete behaviour.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    // The foreign key is the triple ClubId, ClubSeason, ClubNumber, matched in
                    // order to Club's Id, Season and Number. An athlete row must therefore agree
                    // with one club on all three values, and deleting that club deletes its
                    // athletes.
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    // CategoryClass, DisciplineClass and PhaseClass all cascade here. Deleting one
                    // of those rows removes every discipline that uses it and, through the
                    // cascades further down, those disciplines' registrations and results.
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.DisciplineClass", "DisciplineClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("DisciplineClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The self-reference lets a discipline point at a master discipline and
                    // exposes the children as ChildDisciplines. No delete behaviour is set, so
                    // unlike the other Discipline links this one does not cascade.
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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    // HasForeignKey names the dependent type because, in a one-to-one link, either
                    // side could hold the key. Here PoleVaultDeclaration.Id is that key, so the
                    // declaration is deleted with its discipline.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.QualificationSettings", "QualificationSettings")
                        .WithMany("QualificationDefinitions")
                        .HasForeignKey("QualificationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationSettings", b =>
                {
                    // Deleting a race removes its qualification settings, and the
                    // QualificationDefinition rows follow through the cascade just above.
                    b.HasOne("PritaRel.Domain.Entities.User.Race")
                        .WithMany("QualificationSettings")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    // Same shared-key pattern as PoleVaultDeclaration: RaceSetting.Id equals the
                    // Race Id, so the setting, including its ScoreResolverType, is deleted with
                    // the race.
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    // Deleting a discipline deletes its registrations, which in turn remove their
                    // results, trials and participant links through the cascades below.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both sides of the join cascade. Removing either the participant or the registration
            // deletes the link row, but neither deletion removes the other principal.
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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    // Result.Id is the foreign key to Registration. A result cannot be inserted
                    // before its registration exists, and it takes that registration's Id.
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("ScoreConfigurations")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Trials end the chain Race, Discipline, Registration, Result, Trial, so deleting a
            // race cascades all the way down to its trials.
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
