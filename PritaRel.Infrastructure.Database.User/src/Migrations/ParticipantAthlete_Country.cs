/*
 * Schema migration for the user database context that adds an optional two-character Country
 * column to both the Participants and Athlete tables and removes a provider value-generation
 * annotation from Results.ResultType. Up applies these changes, and Down undoes them by dropping
 * the new columns and putting the annotation back. BuildTargetModel describes the complete entity
 * model as it stands once Up has run, including every table, key, index and relationship, so the
 * migrations tooling has a record of the state this migration produces. The methods share no
 * state, and the framework calls Up or Down depending on which direction the database is being
 * moved.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PritaRel.Infrastructure.Database.User.Context;
using System;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Binds this migration to UserDatabaseContext, so the migrations tooling applies it only when
    /// that context is the target. The identifier in the next attribute fixes its place in the
    /// ordered list of migrations.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20180320124120_ParticipantAthlete_Country")]
    public class ParticipantAthlete_Country : Migration
    {
        /// <summary>
        /// Moves the schema forward. The three operations are independent of one another, so their
        /// order here does not change the result.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ResultType stays a non-null int with default 0 on both sides of the change. The only
            // difference is that the old column carried the SqlCe value-generation annotation and
            // the new one carries none, so this alters value-generation metadata rather than the
            // column's type or content.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .OldAnnotation("SqlCe:ValueGeneration", "True");

            // The column is nullable, so existing rows get NULL and no default is needed. The
            // length limit of 2 matches the Country property on Participant in the model below.
            migrationBuilder.AddColumn<string>(
                name: "Country",
                table: "Participants",
                maxLength: 2,
                nullable: true);

            // Same shape as the Participants column, so Athlete and Participant keep matching
            // Country definitions. Note that Athlete's table name is singular, unlike
            // Participants.
            migrationBuilder.AddColumn<string>(
                name: "Country",
                table: "Athlete",
                maxLength: 2,
                nullable: true);
        }

        /// <summary>
        /// Reverts Up by dropping the added columns and restoring the annotation that Up removed.
        /// Dropping Country discards any values written into it after Up ran.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "Country",
                table: "Participants");

            migrationBuilder.DropColumn(
                name: "Country",
                table: "Athlete");

            // Mirror of the alteration in Up. Type, nullability and default 0 stay the same, and
            // Annotation puts the value-generation marker back on the column.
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
        /// Snapshot of the model after Up. Each entity is first declared with its scalar
        /// properties, key, indexes and table. Relationships are added afterwards in a second set
        /// of Entity blocks, so every entity they name has already been declared.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core tooling version string that produced this snapshot.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.0.1-rtm-125");

            // Settings entity whose Id is generated on insert. Track rows point back to it through
            // ApplicationSettingsId.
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

            // Required FirstName and LastName are capped at 15 and 20 characters, and Address,
            // City and ZipCode at 30, 20 and 6. Participant uses the same limits.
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
                        .HasMaxLength(2);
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
                    // Index over the three columns that form the composite foreign key to Club
                    // declared further down. Its column order matches the HasForeignKey order, so
                    // finding a club's athletes by that key can use it.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");
                    b.ToTable("Athlete");
                });

            // Lookup entity whose Id is not marked as generated, so inserts must supply the key
            // explicitly; DisciplineClass and PhaseClass work the same way. The description texts
            // have no length limit, so the provider's unbounded string type is used.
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

            // Club's primary key is Id alone. The Athlete relationship below, however, uses Id,
            // Season and Number together as its principal key, which makes that triple an
            // alternate key of Club and therefore unique.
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

            // Discipline ties a race to its category, discipline and phase classes, and each of
            // these foreign keys gets its own index here. MasterDisciplineId optionally points at
            // another Discipline.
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
                    b.Property<string>("PhaseOrder")
                        .HasMaxLength(2);
                    b.Property<int>("RaceId");
                    b.Property<bool>("RegistrationsPrintTag");
                    b.Property<bool>("ResultsPrintTag");
                    b.Property<DateTime>("Start");
                    // A decimal? with no column type uses the provider's default precision, unlike
                    // ReactionTime on Result, which is fixed at decimal(18, 3).
                    b.Property<decimal?>("Wind");
                    b.HasKey("Id");
                    b.HasIndex("CategoryClassId");
                    b.HasIndex("DisciplineClassId");
                    b.HasIndex("MasterDisciplineId");
                    b.HasIndex("PhaseClassId");
                    b.HasIndex("RaceId");
                    b.ToTable("Disciplines");
                });

            // Also keyed by an explicit, non-generated Id. LapsCount and TrackLength are nullable
            // ints, so a class may leave either one unset.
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

            // Hurdle stores CategoryClassId and DisciplineClassId as plain ints. No relationship
            // is configured for them in this model, so the database has no foreign key or cascade
            // on these columns.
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

            // Participant has no relationship to Club. Instead it keeps the club's abbreviation
            // and title as required text with the same limits as Club.Abbreviation (6) and
            // Club.Title (40).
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
                    // Column added by Up: optional and at most two characters long.
                    b.Property<string>("Country")
                        .HasMaxLength(2);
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

            // PoleVaultDeclaration's Id is not generated, because it is also the foreign key of
            // the one-to-one link to Discipline configured below. Each declaration therefore takes
            // the Id of its discipline, and a discipline has at most one declaration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.Property<int>("Id");
                    // Twenty non-nullable decimal heights. The snapshot lists properties by name,
                    // so Height10 to Height19 fall between Height1 and Height2; this listing order
                    // says nothing about the values.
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
                    // HasDefaultValue gives the column a database default of false. EF leaves the
                    // column out of an INSERT while the property still holds its CLR default, so
                    // the database supplies the value; IsStatistic works the same way.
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

            // RaceSetting shares its key with Race: Id is both the primary key and the foreign key
            // of the one-to-one relationship below. A race therefore has at most one settings row,
            // and that row must be inserted with the race's Id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");
                    b.Property<int>("RaceType");
                    b.Property<string>("ScoreConfiguration")
                        .HasMaxLength(128);
                    b.HasKey("Id");
                    b.ToTable("RaceSettings");
                });

            // Registration belongs to a Discipline. Team and RelayTeamLabel are each limited to
            // one character, while SeasonBest has no length limit.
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

            // Join entity between Registration and Participant. The composite key (RegistrationId,
            // ParticipantId) lets a participant appear only once in a given registration, and
            // Order records that participant's position within it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");
                    b.Property<int>("ParticipantId");
                    b.Property<int>("Order");
                    b.HasKey("RegistrationId", "ParticipantId");
                    // The composite key already covers lookups that start with RegistrationId, so
                    // only ParticipantId needs its own index for searches by participant.
                    b.HasIndex("ParticipantId");
                    b.ToTable("RegistrationParticipant");
                });

            // Result takes its Id from its Registration through the one-to-one relationship below,
            // so the key is supplied rather than generated.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");
                    b.Property<decimal?>("BestResult");
                    b.Property<decimal?>("BestWind");
                    b.Property<int?>("Order");
                    b.Property<int?>("OrderHelp");
                    b.Property<int?>("OrderInternal");
                    // Fixed at 18 digits with 3 after the decimal point, so a value such as 0.1234
                    // is kept only to three decimal places.
                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");
                    b.Property<string>("Record");
                    // Matches the state Up leaves behind: default 0, with no SqlCe annotation.
                    // Because it is marked as generated on add, EF lets the database default apply
                    // while the property holds 0.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);
                    b.Property<decimal?>("Score");
                    b.Property<bool>("WithCamera");
                    b.HasKey("Id");
                    b.ToTable("Results");
                });

            // Track rows belong to ApplicationSettings through the indexed ApplicationSettingsId.
            // TrackNumber, Order and TrackType are plain non-null ints.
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

            // Trial rows hang off a Result through the indexed ResultId. Value is free text of up
            // to 256 characters, and Wind is optional.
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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    // Composite foreign key: the three Athlete columns map position by position to
                    // Club's Id, Season and Number. An athlete must therefore match an existing
                    // club on all three values, and deleting that club deletes its athletes.
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a race, category class, discipline class or phase class cascades to its
            // disciplines. From there it cascades to registrations, results, trials, participant
            // links and pole vault declarations through the relationships configured below.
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
                    // No delete behavior is given for this optional self-reference, so EF's
                    // default for optional relationships applies. Deleting a master discipline is
                    // not configured to cascade to its child disciplines.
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
                    // One-to-one with Discipline as the principal. The dependent's foreign key is
                    // its own Id, and deleting the discipline deletes the declaration.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    // Same shared-key pattern: RaceSetting.Id references Race, and deleting the
                    // race deletes its settings.
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    // A registration is deleted together with its discipline.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    // Deleting either side removes the link rows. Deleting a Participant removes
                    // only its RegistrationParticipant entries, not the Registration itself.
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
                    // Result.Id is the foreign key to Registration, so each registration has at
                    // most one result, and that result is deleted with the registration.
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    // Tracks are deleted together with their ApplicationSettings row.
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    // Trials are deleted with their Result, which is itself deleted with its
                    // Registration, so deleting a registration clears its trials as well.
                    b.HasOne("PritaRel.Domain.Entities.User.Result", "Result")
                        .WithMany("Trials")
                        .HasForeignKey("ResultId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
