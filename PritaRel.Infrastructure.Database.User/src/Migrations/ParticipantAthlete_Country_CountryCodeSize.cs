/*
 * Widens the Country column of the Participants and Athlete tables from two to three characters
 * and removes a provider value-generation annotation from Results.ResultType, and Down undoes both
 * changes. Entity Framework Core runs Up when the database moves forward past this migration and
 * Down when it is rolled back before it. Both methods only alter columns, so no rows are added or
 * removed. BuildTargetModel describes the whole user-database model as it stands once Up has run,
 * and the migrations tooling compares against it when working out the next change. The Country
 * length of 3 in that model matches what Up sets.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to UserDatabaseContext, so it is applied only
    /// for that context. The Migration attribute's id orders it among the other migrations and is
    /// the value recorded as applied.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20180328065321_ParticipantAthlete_Country_CountryCodeSize")]
    public class ParticipantAthlete_Country_CountryCodeSize : Migration
    {
        /// <summary>
        /// Issues three independent column alterations, so their order here does not matter.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Type, nullability and the default of 0 are the same before and after. The only
            // change is that the SqlCe:ValueGeneration annotation appears only as an old
            // annotation, so the altered column no longer carries it.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .OldAnnotation("SqlCe:ValueGeneration", "True");

            // Raises the limit from 2 to 3 characters and keeps the column nullable, so rows with
            // no country stay valid. Because the column only grows, every existing two-character
            // value still fits.
            migrationBuilder.AlterColumn<string>(
                name: "Country",
                table: "Participants",
                maxLength: 3,
                nullable: true,
                oldClrType: typeof(string),
                oldNullable: true,
                oldMaxLength: 2);

            // Applies the same widening to Athlete, so both tables keep equal Country limits, as
            // the target model also shows.
            migrationBuilder.AlterColumn<string>(
                name: "Country",
                table: "Athlete",
                maxLength: 3,
                nullable: true,
                oldClrType: typeof(string),
                oldNullable: true,
                oldMaxLength: 2);
        }

        /// <summary>
        /// Reverses each alteration from Up, one for one.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restores the annotation with Annotation rather than OldAnnotation, so after rollback
            // the column carries SqlCe:ValueGeneration again.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .Annotation("SqlCe:ValueGeneration", "True");

            // Narrows the column back to 2 characters. A three-character value written after Up is
            // longer than this restored limit allows.
            migrationBuilder.AlterColumn<string>(
                name: "Country",
                table: "Participants",
                maxLength: 2,
                nullable: true,
                oldClrType: typeof(string),
                oldNullable: true,
                oldMaxLength: 3);

            // Narrows Athlete.Country the same way, keeping it in step with Participants.
            migrationBuilder.AlterColumn<string>(
                name: "Country",
                table: "Athlete",
                maxLength: 2,
                nullable: true,
                oldClrType: typeof(string),
                oldNullable: true,
                oldMaxLength: 3);
        }

        /// <summary>
        /// Gives the full model after this migration. Entities are named by string rather than by
        /// CLR type, so this description does not depend on the current shape of the domain
        /// classes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records which version of the Entity Framework Core tooling built this model.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.0.1-rtm-125");

            // Holds application-wide settings with a generated Id. Track rows hang off it through
            // ApplicationSettingsId, with cascade delete.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<bool>("AllowSortOutOfCompetition");

                    b.Property<int>("CameraType");

                    b.Property<bool>("DisplayResultReactionTime");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete belongs to a Club through three columns rather than one, as configured
            // further down.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Address")
                        .HasMaxLength(30);

                    b.Property<DateTime?>("BirthDate");

                    b.Property<string>("City")
                        .HasMaxLength(20);

                    // ClubId, ClubSeason and ClubNumber together form the foreign key to Club.
                    // None of them is nullable, so every athlete must have a club.
                    b.Property<int>("ClubId");

                    b.Property<int>("ClubNumber");

                    b.Property<int?>("ClubNumberHost");

                    b.Property<int>("ClubSeason");

                    // A limit of 3 is the value Up sets for this column.
                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    // FirstName and LastName are the only required strings on Athlete, limited to
                    // 15 and 20 characters.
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

                    // Indexes the three foreign-key columns in the same order the relationship
                    // uses them, which backs lookups of athletes by club.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // The Id has no value generation recorded, so inserted rows must carry their own Id.
            // DisciplineClass and PhaseClass are declared the same way.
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

            // Id, Season and Number together make up the principal key that the Athlete foreign
            // key points at.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Club", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // Abbreviation (6) and Title (40) are required. Participant repeats them as
                    // ClubAbbreviation and ClubTitle with the same limits.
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

            // Discipline links to a category, a discipline class, a phase, a race and optionally a
            // master discipline, and each of these foreign keys has its own index.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    // Nullable, so a discipline may have no master. A child discipline points at
                    // its master through the ChildDisciplines relationship.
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

                    // Wind is a nullable decimal with no explicit column type, unlike ReactionTime
                    // on Result.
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

            // Participant keeps club details as copied strings rather than a foreign key to Club.
            // Its only relationship is to RegistrationParticipant.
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

                    // Widened to 3 by Up, matching Athlete.Country.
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

            // The Id is also the foreign key to Discipline, so each discipline has at most one
            // declaration. The twenty Height properties are listed in string order, which is why
            // Height10 follows Height1.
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

            // Race is the top of the delete chain: disciplines, registrations, results and trials
            // below it all cascade from it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

                    // With ValueGeneratedOnAdd and a default of false, an inserted row that leaves
                    // IsDeleted at false gets the database default. IsStatistic works the same
                    // way.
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

                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            // The Id is shared with Race through the one-to-one relationship below, so a race has
            // at most one setting row and the Id is never generated here.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.Property<string>("ScoreConfiguration")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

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

            // Joins registrations to participants. The composite key on RegistrationId and
            // ParticipantId stops one participant from appearing twice in the same registration,
            // and Order holds the participant's position.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    b.HasKey("RegistrationId", "ParticipantId");

                    // The key already leads with RegistrationId, so only ParticipantId needs a
                    // separate index for lookups from the participant side.
                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // The Id doubles as the foreign key to Registration, giving at most one result per
            // registration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    // decimal(18, 3) keeps three decimal places, so a reaction time of 0.153 is
                    // stored exactly.
                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");

                    b.Property<string>("Record");

                    // Default 0 with ValueGeneratedOnAdd matches the column Up leaves. The model
                    // carries no SqlCe annotation here, which agrees with Up removing it.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // Track rows belong to one ApplicationSettings row, and Order sets their sequence.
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

            // Each trial belongs to one Result, with Number telling the trials of a result apart
            // and Value holding up to 256 characters.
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

            // The relationship section reopens entities already described above. Here it adds only
            // foreign keys and navigations.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    // Columns pair up by position: ClubId with Id, ClubSeason with Season and
                    // ClubNumber with Number. Deleting a club deletes its athletes.
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    // Deleting a category class deletes its disciplines. The same cascade applies
                    // to discipline classes, phases and races below.
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.DisciplineClass", "DisciplineClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("DisciplineClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // No delete behavior is set for this self-reference, unlike the other four
                    // Discipline relationships, which all cascade.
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
                    // A one-to-one relationship on a shared key: PoleVaultDeclaration.Id equals
                    // the owning Discipline.Id and is removed with it.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    // RaceSetting.Id equals Race.Id, and deleting the race deletes its setting.
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    // Deleting a discipline deletes its registrations, and through them their
                    // results and trials.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    // Both sides of the join cascade, so deleting either a participant or a
                    // registration removes the linking rows.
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
                    // Result.Id equals Registration.Id, so removing a registration removes its
                    // single result.
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    // Deleting an ApplicationSettings row deletes its tracks.
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    // This completes the cascade chain Race, Discipline, Registration, Result,
                    // Trial. In this model, deleting one race removes every trial recorded under
                    // it.
                    b.HasOne("PritaRel.Domain.Entities.User.Result", "Result")
                        .WithMany("Trials")
                        .HasForeignKey("ResultId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
