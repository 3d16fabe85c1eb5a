/*
 * Adds two nullable columns, RaceType (int) and RaceTypeDescription (string of at most 50
 * characters), to the Races table, and removes them again when the migration is reverted. Up and
 * Down are exact inverses over the same two columns, so applying and then reverting leaves the
 * Races schema as it was, though any values stored in those columns are lost. BuildTargetModel
 * records the full entity model as it stands once Up has run. Entity Framework compares that
 * recorded model with the live model when the next migration is produced, so its Races entry must
 * match what Up adds.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to UserDatabaseContext, and the Migration id is
    /// what Entity Framework sorts on to decide where it falls in the sequence of applied and
    /// pending migrations.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20180906092651_RaceType")]
    public class RaceType : Migration
    {
        /// <summary>
        /// Both columns are nullable, so existing Races rows take NULL for them and no default
        /// value is needed for the schema change to succeed on a populated table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Integer column with no maximum or default; a row that never sets a race type keeps
            // NULL here.
            migrationBuilder.AddColumn<int>(
                name: "RaceType",
                table: "Races",
                nullable: true);

            // The 50-character limit matches HasMaxLength(50) on RaceTypeDescription in
            // BuildTargetModel below; changing one without the other makes the recorded model
            // differ from the real schema.
            migrationBuilder.AddColumn<string>(
                name: "RaceTypeDescription",
                table: "Races",
                maxLength: 50,
                nullable: true);
        }

        /// <summary>
        /// Reverting drops both columns, which discards any race type values already written; it
        /// restores the earlier schema, not the data.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "RaceType",
                table: "Races");

            migrationBuilder.DropColumn(
                name: "RaceTypeDescription",
                table: "Races");
        }

        /// <summary>
        /// Describes every entity, key, index and relationship as they exist after Up, by entity
        /// type name as a string rather than by CLR type, so it still reads the same if those
        /// classes later change.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide annotations; MaxIdentifierLength caps the length of names the relational
            // provider generates for keys, indexes and constraints at 128 characters.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.0-rtm-30799")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // One settings row per Id; Track rows point back to it through ApplicationSettingsId
            // further down.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    // ValueGeneratedOnAdd means the database assigns Id on insert, so callers
                    // leave it at the default when adding a row.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<bool>("AllowSortOutOfCompetition");

                    b.Property<int>("CameraType");

                    b.Property<bool>("DisplayResultReactionTime");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete belongs to a club through three columns at once, and its relationship is
            // configured in the second pass near the end of this method.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Address")
                        .HasMaxLength(30);

                    b.Property<DateTime?>("BirthDate");

                    b.Property<string>("City")
                        .HasMaxLength(20);

                    // ClubId, ClubSeason and ClubNumber together form the foreign key to Club;
                    // none of them is nullable, so every athlete must reference a club.
                    b.Property<int>("ClubId");

                    b.Property<int>("ClubNumber");

                    b.Property<int?>("ClubNumberHost");

                    b.Property<int>("ClubSeason");

                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    // Ean is a non-null long, so an athlete without one is stored as 0 rather than
                    // NULL.
                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    // IsRequired makes FirstName NOT NULL, and HasMaxLength caps it at 15
                    // characters; LastName below follows the same pattern with 20.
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

                    // Index columns are in the same order as the composite foreign key, so lookups
                    // by club, season and number can use it.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // Id has no ValueGeneratedOnAdd, so the caller must supply it on insert; the same
            // holds for DisciplineClass and PhaseClass below.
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

            // Club's identity for athletes is the triple Id, Season and Number, used as the
            // principal key in the Athlete relationship.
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

            // Discipline is the hub of the model: it hangs off Race, CategoryClass,
            // DisciplineClass and PhaseClass, may point to a parent Discipline, and owns
            // Registrations and an optional PoleVaultDeclaration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    b.Property<bool>("IsOfficialRegistrations");

                    b.Property<bool>("IsOfficialResults");

                    // Nullable, so a discipline with no parent stores NULL here; this is the only
                    // self-referencing key in the model.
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

                    // Wind is nullable, so a discipline with no wind reading stores NULL rather
                    // than 0.
                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    // One single-column index per foreign key column, each created to support
                    // joins and cascading deletes from the referenced table.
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

            // Hurdle declares no relationships in this model, so CategoryClassId and
            // DisciplineClassId here are plain integers with no foreign key constraint or index.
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

            // Participant stores club abbreviation and title as its own required columns rather
            // than a key to Club, so a participant row keeps those values even when no Club row
            // matches.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Participant", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Address")
                        .HasMaxLength(30);

                    // Bib is a non-null int, so a participant without an assigned bib stores 0.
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

                    // IsHost is a plain bool with no configured default, so a new row stores
                    // whatever the entity holds, false unless set.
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

            // Id is both the primary key and the foreign key to Discipline, configured in the
            // relationship section, which gives each discipline at most one declaration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.Property<int>("Id");

                    // Twenty non-null decimal heights; properties are listed in text order of
                    // their names, so Height10 follows Height1 and Height2 comes after Height19.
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

            // This is the entity the migration changes: RaceType and RaceTypeDescription below are
            // the two columns added by Up.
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

                    // HasDefaultValue(false) with ValueGeneratedOnAdd puts a database default on
                    // the column; when the entity still holds the CLR default of false on insert,
                    // the value is left to the database, which also stores false.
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

                    // Matches the nullable int added in Up; a race with no type set keeps NULL.
                    b.Property<int?>("RaceType");

                    // Matches the 50-character nullable string added in Up.
                    b.Property<string>("RaceTypeDescription")
                        .HasMaxLength(50);

                    b.Property<DateTime?>("RegistrationCloseDate");

                    b.Property<DateTime?>("RegistrationOpenDate");

                    b.Property<string>("ResultsProcessedBy")
                        .HasMaxLength(50);

                    // Phone number text is limited to 16 characters.
                    b.Property<string>("ResultsProcessedByPhoneNumber")
                        .HasMaxLength(16);

                    b.Property<int>("Season");

                    b.Property<int>("SeasonType");

                    b.Property<string>("TechnicalDelegate")
                        .HasMaxLength(256);

                    // Title and Venue are the only required strings on Race; an insert without
                    // either is rejected.
                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            // RaceSetting shares its key with Race, so there is at most one setting row per race;
            // its own RaceType is a non-null int, unlike the nullable column on Races.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            // Each registration belongs to one discipline and links to participants through
            // RegistrationParticipant rather than directly.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

                    // RelayTeamLabel and Team each hold a single character.
                    b.Property<string>("RelayTeamLabel")
                        .HasMaxLength(1);

                    // SeasonBest has no length limit and is stored as text, not as a number.
                    b.Property<string>("SeasonBest");

                    b.Property<string>("Team")
                        .HasMaxLength(1);

                    b.Property<int>("Track");

                    b.HasKey("Id");

                    b.HasIndex("DisciplineId");

                    b.ToTable("Registrations");
                });

            // Join entity between Registration and Participant with an extra Order column.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    // The composite key allows each registration and participant pair only once;
                    // inserting the same pair again violates the key.
                    b.HasKey("RegistrationId", "ParticipantId");

                    // The key already begins with RegistrationId, so only ParticipantId needs its
                    // own index for lookups from the participant side.
                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // Id is also the foreign key to Registration, so a registration has at most one result
            // and the result takes the registration's Id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderAdvance");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    // decimal(18, 3) keeps three digits after the point, enough for reaction times
                    // in thousandths of a second such as 0.142.
                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");

                    b.Property<string>("Record");

                    // Database default of 0; with ValueGeneratedOnAdd, an insert whose ResultType
                    // is still the CLR default 0 leaves the value to the database.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // ScoreConfiguration links to Race through RaceId; CategoryClassId has no relationship
            // configured, so only RaceId gets an index and a foreign key.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("RaceId");

                    // Value is free text of at most 128 characters.
                    b.Property<string>("Value")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.HasIndex("RaceId");

                    b.ToTable("ScoreConfiguration");
                });

            // Track rows belong to one ApplicationSettings row and are removed with it.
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

            // Trial rows are the individual attempts under a Result, numbered by Number; IsCurrent
            // flags one of them, though nothing in the model limits it to one per result.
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

            // Second pass over entities already declared above: this call adds navigations and
            // foreign keys to the same Athlete type rather than defining a new one.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    // HasPrincipalKey points the three-column foreign key at Club's Id, Season and
                    // Number instead of Id alone, so an athlete must match a club on all three
                    // values; Cascade deletes its athletes when that club row is deleted.
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting any of Race, CategoryClass, DisciplineClass or PhaseClass cascades to the
            // disciplines that reference it, and from there on to registrations, results and
            // trials.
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

                    // No OnDelete is given for the parent link, so Cascade is not set on it;
                    // deleting a parent discipline therefore does not remove its child disciplines
                    // through this relationship.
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

            // Shared primary key one-to-one: the declaration's Id is the foreign key, so it can
            // exist only for an existing discipline and is deleted with it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Same shared-key pattern as PoleVaultDeclaration: RaceSetting.Id must equal an
            // existing Race Id, and deleting the race removes its setting.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Cascade from Discipline means removing a discipline removes its registrations, which
            // in turn removes their results and participant links.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The join row is removed when either side is deleted, so removing a participant drops
            // their registration links but not the registrations themselves.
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

            // Result.Id references Registration, making the result share the registration's key;
            // deleting the registration deletes its result and, through the Trial relationship
            // below, its trials.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Score configurations are deleted with their race.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("ScoreConfigurations")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Tracks are deleted with the ApplicationSettings row they reference.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Trials are deleted with their result, which ends the cascade chain that starts at
            // Race, passes through Discipline, Registration and Result, and reaches Trial.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Result", "Result")
                        .WithMany("Trials")
                        .HasForeignKey("ResultId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
