/*
 * Moves the user database schema forward one step and describes the resulting model. Up adds a
 * nullable ScoreConfiguration text column of up to 128 characters to RaceSettings. It also
 * rewrites Results.ResultType as a non-null int with default 0 and drops a provider
 * value-generation annotation from it. Down undoes both in reverse order: it drops the column
 * first, then puts the annotation back. BuildTargetModel records the whole entity model as it
 * stands after Up, and EF Core's migration tooling compares against that snapshot when the next
 * migration is scaffolded.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PritaRel.Infrastructure.Database.User.Context;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Binds this migration to UserDatabaseContext. The Migration id sets where it sorts among the
    /// context's migrations, and it is the key EF Core writes to the migrations history table once
    /// Up has run.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20170522095755_RaceSetting_ScoreConfiguration")]
    public class RaceSetting_ScoreConfiguration : Migration
    {
        /// <summary>
        /// Applies the schema change. The two operations are independent because they touch
        /// different tables, so their order here does not matter.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The type (int), nullability (non-null) and default (0) match the old column, so the
            // only real difference is the annotation. The old column carried the provider's
            // value-generation flag; the new one does not.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .OldAnnotation("SqlCe:ValueGeneration", "True");

            // The column is nullable, so existing RaceSettings rows get null and no default value
            // is needed. Strings longer than 128 characters will not fit the column.
            migrationBuilder.AddColumn<string>(
                name: "ScoreConfiguration",
                table: "RaceSettings",
                maxLength: 128,
                nullable: true);
        }

        /// <summary>
        /// Reverts Up, reversing its order so the last change made is the first undone.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any score configuration stored since Up ran, so running
            // Down loses that data.
            migrationBuilder.DropColumn(
                name: "ScoreConfiguration",
                table: "RaceSettings");

            // Annotation, unlike OldAnnotation in Up, puts the value-generation flag back on the
            // reverted column, returning ResultType to its earlier shape.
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
        /// Builds the model as it stands after Up. Entity types and navigations are named by
        /// string, so this snapshot does not reference the domain classes directly.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records which EF Core tools version produced this snapshot.
            modelBuilder
                .HasAnnotation("ProductVersion", "1.1.2");

            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    // ValueGeneratedOnAdd lets the store generate Id on insert, so new
                    // ApplicationSettings rows are saved without a key value.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CameraType");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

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

                    // This composite index covers exactly the three columns of the foreign key to
                    // Club, declared further down, in the same order.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.CategoryClass", b =>
                {
                    // Unlike most entities here, this Id is not marked as generated on add, so
                    // each inserted CategoryClass must carry its own key. The same holds for
                    // DisciplineClass and PhaseClass.
                    b.Property<int>("Id");

                    b.Property<string>("Description");

                    b.Property<string>("DescriptionEn");

                    b.Property<byte>("Sex");

                    b.Property<string>("ShortDescription");

                    b.Property<string>("ShortDescriptionEn");

                    b.HasKey("Id");

                    b.ToTable("CategoryClass");
                });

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    // Nullable, because a discipline need not have a master. The value points back
                    // into this same table, as the ChildDisciplines relationship below shows.
                    b.Property<int?>("MasterDisciplineId");

                    b.Property<string>("Note")
                        .HasMaxLength(512);

                    b.Property<string>("NoteResult")
                        .HasMaxLength(512);

                    b.Property<int>("PhaseClassId");

                    b.Property<string>("PhaseOrder")
                        .HasMaxLength(2);

                    b.Property<int>("RaceId");

                    b.Property<DateTime>("Start");

                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    // Each foreign key column of Discipline gets its own single-column index. The
                    // indexes are CategoryClassId, DisciplineClassId, MasterDisciplineId,
                    // PhaseClassId and RaceId.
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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    // Id is not generated because it is also the foreign key to Discipline. A
                    // declaration therefore takes its discipline's Id, and each discipline can
                    // have at most one declaration.
                    b.Property<int>("Id");

                    // The twenty non-null decimal heights are listed in string order of their
                    // names, so Height10 through Height19 appear between Height1 and Height2.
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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

                    // With HasDefaultValue(false), EF Core treats the CLR default as unset.
                    // Inserting a Race with IsDeleted false omits the column and the database
                    // default applies; inserting true sends the value.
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

                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    // Shares its key with Race, as the one-to-one relationship below shows, so a
                    // race has zero or one setting row keyed by the race's own Id.
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    // Matches the column Up adds, keeping this snapshot in step with the database
                    // once Up has run.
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

                    b.Property<string>("SeasonBest");

                    // A length limit of 1 means a team value can hold at most one character.
                    b.Property<string>("Team")
                        .HasMaxLength(1);

                    b.Property<int>("Track");

                    b.HasKey("Id");

                    b.HasIndex("DisciplineId");

                    b.ToTable("Registrations");
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    // A join entity between Registration and Participant, carrying an Order value
                    // for each pair.
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    // The composite key stops the same participant from being linked twice to one
                    // registration. For example, a second row (5, 9) is rejected while (5, 9)
                    // already exists.
                    b.HasKey("RegistrationId", "ParticipantId");

                    // RegistrationId already leads the composite key, so only ParticipantId needs
                    // its own index to support lookups from the participant side.
                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    // Not generated, because Result shares its key with Registration. A result's
                    // Id equals the Id of the registration it belongs to.
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    b.Property<string>("Record");

                    // This matches Up: a non-null int with database default 0. As with IsDeleted,
                    // a ResultType of 0 is left to the database default on insert, and any other
                    // value, for example 2, is sent explicitly.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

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

            // Relationships are configured in a second pass after every entity type above is
            // declared, so each string name they use already refers to a known type.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    // The foreign key targets Club's (Id, Season, Number) rather than its primary
                    // key alone, which makes that triple an alternate key on Club. An athlete row
                    // must match all three values of an existing club.
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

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

                    // No delete behaviour is set here, unlike every other relationship in this
                    // model, which cascades. Removing a master discipline therefore does not
                    // cascade to its child disciplines through this link.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "MasterDiscipline")
                        .WithMany("ChildDisciplines")
                        .HasForeignKey("MasterDisciplineId");

                    b.HasOne("PritaRel.Domain.Entities.User.PhaseClass", "PhaseClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("PhaseClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting a race cascades down a chain. It removes the race's disciplines and
                    // setting; each discipline's registrations and pole-vault declaration go with
                    // it, and each registration takes its result and participant links, and each
                    // result its trials.
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("Disciplines")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    // The foreign key is PoleVaultDeclaration.Id itself, which forms the
                    // shared-primary-key one-to-one with Discipline described above.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    // The same shared-key pattern ties RaceSetting to Race, and the cascade
                    // removes the setting whenever its race is deleted.
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Participant", "Participant")
                        .WithMany("RegistrationParticipants")
                        .HasForeignKey("ParticipantId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Both sides of the join cascade. Deleting either a participant or a
                    // registration removes their link rows, but never the entity on the other
                    // side.
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithMany("RegistrationParticipants")
                        .HasForeignKey("RegistrationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    // Result.Id is the foreign key to Registration. Deleting a registration
                    // therefore removes its single result, and through the Trial relationship
                    // below, every trial of that result.
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    // Tracks are owned by an ApplicationSettings row and are deleted along with
                    // it.
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    // A result may have many trials. Trial.ResultId is indexed above to support
                    // loading them by result.
                    b.HasOne("PritaRel.Domain.Entities.User.Result", "Result")
                        .WithMany("Trials")
                        .HasForeignKey("ResultId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
