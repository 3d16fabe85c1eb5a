/*
 * Moves the user database schema forward by one step: Up adds two non-nullable bool columns to
 * Disciplines and drops the SqlCe value-generation annotation from Results.ResultType, and Down
 * undoes both. BuildTargetModel describes the whole model as it stands once Up has run. Entity
 * types are named by full-name strings, so the model needs no domain classes. The table and column
 * names in Up and Down must match the ToTable and Property names in that model.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using PritaRel.Infrastructure.Database.User.Context;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Ties the migration to UserDatabaseContext, so EF applies it only to that context's database.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20170926092456_Discipline_PrintTags")]
    public class Discipline_PrintTags : Migration
    {
        /// <summary>
        /// Applies the schema change; the three operations do not depend on each other's results.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Type, nullability and default stay int, non-null and 0. The only change is that the
            // old SqlCe:ValueGeneration annotation is not carried over. This matches the target
            // model, where ResultType keeps ValueGeneratedOnAdd with a default of 0.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .OldAnnotation("SqlCe:ValueGeneration", "True");

            // Non-nullable with a default of false, so every existing Disciplines row receives
            // false when the column is added, and the add cannot fail on rows that already exist.
            migrationBuilder.AddColumn<bool>(
                name: "RegistrationsPrintTag",
                table: "Disciplines",
                nullable: false,
                defaultValue: false);

            // Same pattern as the column above: existing rows get false and the column never holds
            // null.
            migrationBuilder.AddColumn<bool>(
                name: "ResultsPrintTag",
                table: "Disciplines",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// Reverses Up in the opposite order: columns are dropped first, then the ResultType
        /// annotation is restored.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any flag values stored in it; running Up again brings
            // every row back as false.
            migrationBuilder.DropColumn(
                name: "RegistrationsPrintTag",
                table: "Disciplines");

            // Same data loss as the drop above, for the results flag.
            migrationBuilder.DropColumn(
                name: "ResultsPrintTag",
                table: "Disciplines");

            // Uses Annotation rather than OldAnnotation, so SqlCe:ValueGeneration is set again on
            // ResultType and the column returns to its state before Up.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .Annotation("SqlCe:ValueGeneration", "True");
        }

        /// <summary>
        /// Describes every entity, key, index and relationship as they exist after Up. Any table or
        /// column this migration touches must agree with what is declared here.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the tool version as the annotation value shown.
            modelBuilder
                .HasAnnotation("ProductVersion", "1.1.2");

            // ApplicationSettings gets a database-generated Id; the Track relationship further
            // down hangs the Tracks collection on this key.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CameraType");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete strings carry maximum lengths. FirstName and LastName are required, and the
            // remaining text fields may be null.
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

                    // Nullable, unlike ClubNumber, so an athlete can have no host club number.
                    b.Property<int?>("ClubNumberHost");

                    b.Property<int>("ClubSeason");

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

                    // Covers the same three columns as the composite foreign key to Club declared
                    // further down, in the same order, so lookups by that key can use the index.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // The key has no ValueGeneratedOnAdd, so every CategoryClass row must be inserted with
            // its Id already set. The same holds for DisciplineClass and PhaseClass.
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

            // Id is generated, but Athlete's foreign key targets Id, Season and Number together.
            // Changing Season or Number on a Club with athletes therefore breaks that principal
            // key.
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

            // Discipline is the central table: it has required links to race, category, discipline
            // class and phase, plus an optional link to a master discipline.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    b.Property<int?>("MasterDisciplineId");

                    b.Property<string>("Note")
                        .HasMaxLength(512);

                    b.Property<string>("NoteResult")
                        .HasMaxLength(512);

                    b.Property<int>("PhaseClassId");

                    // At most two characters.
                    b.Property<string>("PhaseOrder")
                        .HasMaxLength(2);

                    b.Property<int>("RaceId");

                    // The two flags added by Up appear here as plain non-nullable bools.
                    b.Property<bool>("RegistrationsPrintTag");

                    b.Property<bool>("ResultsPrintTag");

                    b.Property<DateTime>("Start");

                    // Nullable; a discipline can be stored with no wind value.
                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    b.HasIndex("CategoryClassId");

                    b.HasIndex("DisciplineClassId");

                    b.HasIndex("MasterDisciplineId");

                    b.HasIndex("PhaseClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("Disciplines");
                });

            // Lookup data with caller-supplied Ids. LapsCount and TrackLength are nullable, so a
            // class may leave either unset.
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

            // CategoryClassId and DisciplineClassId have no relationship or index declared in this
            // model, so they are plain integer columns with no foreign key constraint.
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

            // Participant stores the club abbreviation and title as its own required strings, with
            // the same 6 and 40 limits as Club, instead of a foreign key to Club.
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

                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<string>("FirstName")
                        .IsRequired()
                        .HasMaxLength(15);

                    // A plain flag on the participant row; no relationship in this model depends
                    // on it.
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

            // Lookup data with caller-supplied Ids; every text column is nullable and unbounded.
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

            // Id is not generated because it is also the foreign key to Discipline, declared
            // further down. A declaration row must reuse an existing Discipline's Id, and each
            // discipline can have at most one.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.Property<int>("Id");

                    // The twenty heights are listed in ordinal name order, so Height10 to Height19
                    // come before Height2. A column's position here does not give its height
                    // number.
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

            // Race keeps its own Id generation; Disciplines and RaceSetting hang off this key.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

                    // The database default of false fills IsDeleted when an insert does not supply
                    // it.
                    b.Property<bool>("IsDeleted")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    b.Property<string>("Note")
                        .HasMaxLength(1000);

                    b.Property<DateTime>("OpenDate");

                    b.Property<string>("Organiser")
                        .HasMaxLength(150);

                    b.Property<string>("RaceDirector")
                        .HasMaxLength(256);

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

                    // Title and Venue are the only required Race strings.
                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            // Id is both the primary key and the foreign key to Race, giving each race at most one
            // setting row, with the Race's Id supplied on insert.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.Property<string>("ScoreConfiguration")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            // Registration belongs to one Discipline. Participants attach through
            // RegistrationParticipant, and at most one Result attaches by sharing the Id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

                    // Both labels are limited to one character.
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

            // Join table between Registration and Participant, with Order as an extra column on
            // each link.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    // The composite key allows each participant to appear at most once per
                    // registration; inserting a duplicate pair violates the key.
                    b.HasKey("RegistrationId", "ParticipantId");

                    // The key index leads with RegistrationId, so this separate index serves
                    // lookups by participant.
                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // Id equals the owning Registration's Id, per the one-to-one below, so a Result is
            // inserted with that Id rather than a generated one.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    b.Property<string>("Record");

                    // Declared here without the SqlCe annotation that Up removes, keeping the
                    // target model in line with the altered column.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // Each Track row belongs to one ApplicationSettings row through ApplicationSettingsId.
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

            // Trials are the many side of Result; Number and Value are stored per trial, with
            // Value up to 256 characters.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("Number");

                    b.Property<int>("ResultId");

                    b.Property<string>("Value")
                        .HasMaxLength(256);

                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    b.HasIndex("ResultId");

                    b.ToTable("Trial");
                });

            // Composite foreign key: (ClubId, ClubSeason, ClubNumber) must match a Club's (Id,
            // Season, Number), and deleting that Club cascades to its athletes.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Every link except MasterDiscipline is required and cascading, so deleting a Race,
            // CategoryClass, DisciplineClass or PhaseClass deletes its disciplines. Those deletes
            // then cascade on to registrations, results and trials.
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

                    // Optional self-reference with no OnDelete set, unlike the other Discipline
                    // links; a discipline with a null MasterDisciplineId has no master.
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

            // One-to-one on a shared key: PoleVaultDeclaration.Id points at Discipline.Id, and the
            // declaration is deleted with its discipline.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Same shared-key pattern for RaceSetting and Race; deleting the race removes its
            // setting.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a Discipline deletes its registrations, and through them their participant
            // links, result and trials.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The link row is removed if either side is deleted; the Participant itself is not
            // deleted when its registration is.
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

            // Shared-key one-to-one: Result.Id references Registration.Id, so a result cannot
            // exist without its registration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting an ApplicationSettings row deletes all of its Tracks.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Last link in the cascade chain: deleting a Result deletes its Trials, so a Race
            // delete reaches all the way down to trials.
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
