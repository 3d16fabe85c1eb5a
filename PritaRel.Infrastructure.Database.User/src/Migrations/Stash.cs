/*
 * Adds a key-value table named Stash to the user database through Entity Framework Core
 * migrations. Up creates the table with a database-generated key, a required Key of up to 16
 * characters and an optional Value of up to 2000, and Down drops it again, so the two must stay
 * mirror images. BuildTargetModel describes the whole user model as it stands once this step is
 * applied. It lists each entity's columns, keys and indexes first, then every relationship with
 * its delete rule. EF Core uses that description as this migration's target model.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PritaRel.Infrastructure.Database.User.Context;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to UserDatabaseContext, so it is only applied
    /// when migrating that context. The identifier in the Migration attribute is what the
    /// migrations history records. Migrations are ordered by that identifier, so it also fixes
    /// where this step runs.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20181213121900_Stash")]
    public class Stash : Migration
    {
        /// <summary>
        /// Runs when the database is migrated forward past this step. It only creates Stash and
        /// leaves every other table described in BuildTargetModel as it is.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Id is filled in by the database on insert, through the provider annotation
            // SqlCe:ValueGeneration. Key is NOT NULL and sized to 16 characters, so a longer
            // string does not fit the column. Value may be NULL and holds up to 2000 characters.
            migrationBuilder.CreateTable(
                name: "Stash",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    Key = table.Column<string>(maxLength: 16, nullable: false),
                    Value = table.Column<string>(maxLength: 2000, nullable: true)
                },
                constraints: table =>
                {
                    // Id alone forms the primary key, named PK_Stash. No index or unique
                    // constraint covers Key, so the table itself accepts two rows with the same
                    // Key.
                    table.PrimaryKey("PK_Stash", x => x.Id);
                });
        }

        /// <summary>
        /// Reverts Up when migrating back past this step. Dropping the table discards any rows
        /// stored in it. No other table in the model refers to Stash, so nothing else has to change
        /// first.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Stash");
        }

        /// <summary>
        /// Builds the complete model after this step, with entity types named by string rather than
        /// by CLR type, so this description does not depend on the current domain classes. Editing
        /// it changes what EF Core believes the schema to be, not the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // These are model-wide annotations. One records the EF Core product version; the other
            // caps generated identifier names, such as key and index names, at 128 characters.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // ApplicationSettings is the parent of Track. Track rows point to it through
            // ApplicationSettingsId and are deleted along with it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    // ValueGeneratedOnAdd on an int key means the database assigns Id when a row
                    // is inserted, and the application leaves it unset.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<bool>("AllowSortOutOfCompetition");

                    b.Property<int>("CameraType");

                    b.Property<bool>("DisplayResultReactionTime");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete refers to its club through three columns, ClubId, ClubSeason and ClubNumber,
            // which together form the foreign key to Club set up in the relationship section.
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

                    // The index covers the three club columns in the same order as the foreign
                    // key, so it backs joins from Athlete to Club and cascading deletes from Club.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // CategoryClass, like DisciplineClass and PhaseClass, declares Id without
            // ValueGeneratedOnAdd. The application must therefore supply each key itself; two
            // inserts that both leave Id at 0 would clash on the primary key. Its text columns
            // have no length limit here.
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

            // Club has its own generated Id. The Athlete relationship, however, targets Id, Season
            // and Number together, which also makes those three columns an alternate key on Club.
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

            // Discipline links the race data together. It points to a Race, a CategoryClass, a
            // DisciplineClass and a PhaseClass, and may point to a master Discipline.
            // Registrations and at most one PoleVaultDeclaration refer back to it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // CameraId is a nullable integer with no relationship declared in this model,
                    // so the schema does not check it against any table.
                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    b.Property<Guid>("Guid");

                    b.Property<bool>("IsOfficialRegistrations");

                    b.Property<bool>("IsOfficialResults");

                    // MasterDiscipline is nullable. A discipline with no master leaves it NULL,
                    // and one with a master holds that discipline's Id through the self-reference
                    // set up below.
                    b.Property<int?>("MasterDisciplineId");

                    b.Property<string>("Note")
                        .HasMaxLength(512);

                    b.Property<string>("NoteResult")
                        .HasMaxLength(512);

                    b.Property<int>("PhaseClassId");

                    // PhaseOrder holds at most two characters.
                    b.Property<string>("PhaseOrder")
                        .HasMaxLength(2);

                    b.Property<int>("RaceId");

                    b.Property<bool>("RegistrationsPrintTag");

                    b.Property<bool>("ResultsPrintTag");

                    b.Property<DateTime>("Start");

                    // Wind has no explicit column type, so it takes the provider's default decimal
                    // type, unlike ReactionTime on Result.
                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    // Each foreign key column of Discipline gets its own index here. These indexes
                    // support joins from the parent tables and the cascading deletes that run from
                    // them.
                    b.HasIndex("CategoryClassId");

                    b.HasIndex("DisciplineClassId");

                    b.HasIndex("MasterDisciplineId");

                    b.HasIndex("PhaseClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("Disciplines");
                });

            // DisciplineClass also relies on application-supplied Ids. LapsCount and TrackLength
            // may be NULL, while Sort is required.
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
            // relationship or index is declared for them in this model, so the database does not
            // check them against CategoryClass or DisciplineClass.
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

            // Participant keeps the club abbreviation and title as its own required text, with the
            // same 6 and 40 character limits as Club. There is no foreign key to Club, so later
            // edits to a club do not reach existing participants through the schema.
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

            // PhaseClass uses application-supplied Ids. Each of its texts comes in a plain and an
            // En column, none with a length limit.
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

            // PoleVaultDeclaration's Id is both its primary key and its foreign key to Discipline,
            // so a declaration shares its discipline's Id and each discipline has at most one. The
            // twenty Height columns are listed in string order, with Height10 to Height19 between
            // Height1 and Height2. All twenty are non-nullable decimals, so every row must carry a
            // value in each.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.Property<int>("Id");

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

            // Race is the root of the competition data. Its Disciplines, ScoreConfigurations and
            // single RaceSetting all cascade from it.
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

                    // IsDeleted and IsStatistic get a database default of false, so an insert that
                    // omits them stores false. Because false is also the CLR default for bool, EF
                    // Core cannot tell an explicit false from an unset value and leaves both cases
                    // to the database default.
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

                    // Title and Venue are the only required text columns on Race, capped at 150
                    // and 100 characters. The other texts may be NULL.
                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            // RaceSetting has no generated key. Its Id is the Id of the Race it belongs to, which
            // makes this a one-to-one extension of Race.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            // Registration ties entries to one Discipline. RelayTeamLabel and Team hold at most
            // one character each, while SeasonBest is unbounded text.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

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

            // RegistrationParticipant links registrations to participants. Its composite key means
            // a participant appears at most once per registration, and Order gives the position
            // within that registration. For example, a relay registration 7 with participants 3,
            // 9, 4 and 11 has four rows keyed (7,3), (7,9), (7,4) and (7,11).
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    b.HasKey("RegistrationId", "ParticipantId");

                    // The key already begins with RegistrationId, so only ParticipantId needs a
                    // separate index for lookups from the participant side.
                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // Result shares its Id with a Registration, so the result of registration 42 is the
            // Result row with Id 42, and each registration has at most one result.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderAdvance");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    // ReactionTime is stored as decimal(18, 3) and keeps three digits after the
                    // point, so a time such as 0.152 is held exactly. BestResult, BestWind and
                    // Score use the default decimal type.
                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");

                    b.Property<string>("Record");

                    // ResultType gets a database default of 0. As with the Race flags, an unset
                    // value and an explicit 0 both end up as the database default.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // ScoreConfiguration belongs to a Race through RaceId, which is indexed and cascades.
            // CategoryClassId has no relationship declared here. Value holds up to 128 characters.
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

            // This entry must agree with the table created in Up: a required Key of 16 characters
            // and an optional Value of 2000. If either side is changed alone, the next model
            // comparison will report a difference.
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

            // Track belongs to one ApplicationSettings row. Order and TrackNumber are separate
            // integers, so the position of a track and its number need not match.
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

            // Trial belongs to a Result through the indexed ResultId. Its Value is text of up to
            // 256 characters, and Wind may be NULL.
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

            // Because the principal key is (Id, Season, Number), an athlete with ClubId 5,
            // ClubSeason 7 and ClubNumber 12 must match a Club row with Id 5, Season 7 and Number
            // 12. Deleting that club deletes the athlete.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a Race, CategoryClass, DisciplineClass or PhaseClass removes every
            // Discipline that refers to it, together with everything cascading below those
            // disciplines.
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

                    // The self-reference has no delete behaviour set, so the EF Core default for
                    // an optional relationship applies instead of a cascade. Child disciplines are
                    // not deleted along with their master.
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

            // HasForeignKey on Id makes PoleVaultDeclaration's primary key also its foreign key,
            // so its row disappears with its Discipline.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The same shared-key pattern makes RaceSetting a one-to-one child of Race that is
            // deleted with it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Registrations cascade from their Discipline. Deleting one Race therefore removes its
            // disciplines, their registrations, each registration's Result and Trials, its
            // RegistrationParticipant links and any PoleVaultDeclaration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both sides cascade into the link table only. Deleting a registration removes its
            // link rows but keeps the Participant rows, and deleting a participant removes its
            // links but keeps the registrations.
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

            // The shared Id makes Result a one-to-one child of Registration, removed when its
            // registration is deleted.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Score configurations are deleted together with their Race.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("ScoreConfigurations")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Track rows are deleted together with the ApplicationSettings row they reference.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Trials form the last step of the delete chain that starts at Race. Removing a Result
            // removes all of its Trials.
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
