/*
 * An Entity Framework Core migration that adds three nullable integer columns, CertifiedCamera,
 * CertifiedWindspeedJumps and CertifiedWindspeedRuns, to the Races table. Up adds the columns and
 * Down drops the same three. BuildTargetModel describes the entire user-database model as it
 * stands once this migration is applied. EF compares that model with later model changes to work
 * out what the next migration must do, and it never runs that method against the database. The two
 * attributes on the class link the migration to its context and set its place in the ordered
 * migration history.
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
    /// Binds this migration to UserDatabaseContext, so the EF tools list and apply it only for that
    /// context's migrations.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20180515140013_Race_CertifiedDevices")]
    public class Race_CertifiedDevices : Migration
    {
        /// <summary>
        /// Runs when the database is moved forward past this migration. The three columns are added
        /// one after another in the order written.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // nullable: true lets the ALTER succeed on a Races table that already has rows:
            // existing races get NULL and no default value is needed. A non-nullable int column
            // would need a default for those rows.
            migrationBuilder.AddColumn<int>(
                name: "CertifiedCamera",
                table: "Races",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "CertifiedWindspeedJumps",
                table: "Races",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "CertifiedWindspeedRuns",
                table: "Races",
                nullable: true);
        }

        /// <summary>
        /// Reverts Up by dropping the same three columns. Any values stored in them are lost, and
        /// reapplying Up afterwards brings them back as NULL. The names must stay identical to
        /// those in Up, or the revert fails or leaves columns behind.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "CertifiedCamera",
                table: "Races");

            migrationBuilder.DropColumn(
                name: "CertifiedWindspeedJumps",
                table: "Races");

            migrationBuilder.DropColumn(
                name: "CertifiedWindspeedRuns",
                table: "Races");
        }

        /// <summary>
        /// Records the model after this migration, with every entity, property, key, index and
        /// relationship written out by name as a string. Entity declarations come first.
        /// Relationships are added afterwards in separate Entity calls for the same types, so that
        /// every referenced type already exists. Editing this method changes nothing in the
        /// database. It only changes what EF believes the schema looked like at this point.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core version this model description was built with.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.0.2-rtm-10011")
                ;

            // Settings entity with an identity key. Track rows reference it through
            // ApplicationSettingsId.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
            {
                // ValueGeneratedOnAdd on the int key means the database assigns Id on insert, so
                // new rows are inserted without one.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<bool>("AllowSortOutOfCompetition");

                b.Property<int>("CameraType");

                b.Property<bool>("DisplayResultReactionTime");

                b.Property<int>("Season");

                b.HasKey("Id");

                b.ToTable("ApplicationSettings");
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                // HasMaxLength limits become the column length. A longer string fails when it is
                // saved, rather than being shortened.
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

                // Ean is a non-nullable long, so every athlete row stores a value, with 0 when
                // none is set.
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

                // Composite index that matches the three-column foreign key to Club declared in
                // the relationship section further down. It keeps lookups of a club's athletes
                // from scanning the whole table.
                b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                b.ToTable("Athlete");
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.CategoryClass", b =>
            {
                // No ValueGeneratedOnAdd here, unlike the identity keys, so CategoryClass Ids are
                // supplied by the application and are not generated by the database. The same
                // holds for DisciplineClass and PhaseClass.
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

                // Nullable, unlike CategoryClassId and the other required references, so a
                // discipline can exist without a camera value.
                b.Property<int?>("CameraId");

                b.Property<int>("CategoryClassId");

                b.Property<int>("Day");

                b.Property<int>("DisciplineClassId");

                // Optional self-reference: a discipline may point to a master discipline. The
                // relationship itself is configured in the relationship section.
                b.Property<int?>("MasterDisciplineId");

                b.Property<string>("Note")
                    .HasMaxLength(512);

                b.Property<string>("NoteResult")
                    .HasMaxLength(512);

                b.Property<int>("PhaseClassId");

                // PhaseOrder is stored as a string of at most two characters, not as a number.
                b.Property<string>("PhaseOrder")
                    .HasMaxLength(2);

                b.Property<int>("RaceId");

                b.Property<bool>("RegistrationsPrintTag");

                b.Property<bool>("ResultsPrintTag");

                b.Property<DateTime>("Start");

                // Nullable decimal, so a discipline with no wind measurement stores NULL instead
                // of 0.
                b.Property<decimal?>("Wind");

                b.HasKey("Id");

                // One index for each foreign key column of Discipline, so joins and cascade
                // deletes from each principal table can find the matching disciplines.
                b.HasIndex("CategoryClassId");

                b.HasIndex("DisciplineClassId");

                b.HasIndex("MasterDisciplineId");

                b.HasIndex("PhaseClassId");

                b.HasIndex("RaceId");

                b.ToTable("Disciplines");
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.DisciplineClass", b =>
            {
                // Key assigned by the application, as for CategoryClass. Disciplines reference
                // these rows through DisciplineClassId.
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

            // Hurdle has plain int CategoryClassId and DisciplineClassId columns but no
            // relationships configured in this model, so the database enforces no foreign key on
            // them.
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

                // Participant copies the club title and abbreviation into its own required
                // columns. It has no foreign key to Club, so these values do not follow later
                // changes to a Club row.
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
                // PhaseClass key is supplied by the application, as for the other class tables.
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
                // Id is not generated because it doubles as the foreign key to Discipline (see the
                // one-to-one relationship further down). Each declaration takes the Id of its
                // discipline, and a discipline can have at most one.
                b.Property<int>("Id");

                // The twenty Height properties are listed in name order, so Height10 comes before
                // Height2. Their order here says nothing about which height comes first.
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

                // The three columns that Up adds appear here as int?, matching nullable: true, so
                // the next comparison with the model sees no difference for them.
                b.Property<int?>("CertifiedCamera");

                b.Property<int?>("CertifiedWindspeedJumps");

                b.Property<int?>("CertifiedWindspeedRuns");

                b.Property<string>("ChiefReferee")
                    .HasMaxLength(256);

                b.Property<DateTime?>("CloseDate");

                b.Property<int?>("ExternalDatabaseId");

                b.Property<bool>("IsActive");

                // HasDefaultValue(false) puts a database default on the column. EF does not send
                // the property when it holds the CLR default (false), so the database default
                // applies. Since both are false, the stored result is the same.
                b.Property<bool>("IsDeleted")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(false);

                b.Property<bool>("IsStatistic")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(false);

                // Race text fields have explicit lengths. Title and Venue are the only required
                // ones, so a race cannot be saved without them.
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
                // RaceSetting shares its primary key with Race, one to one, so the Id must equal
                // an existing race's Id and is never generated.
                b.Property<int>("Id");

                b.Property<int>("RaceType");

                b.HasKey("Id");

                b.ToTable("RaceSettings");
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("DisciplineId");

                b.Property<bool>("OutOfCompetition");

                // Team and RelayTeamLabel hold at most one character each.
                b.Property<string>("RelayTeamLabel")
                    .HasMaxLength(1);

                // SeasonBest has no length limit and is stored as text, not as a numeric value.
                b.Property<string>("SeasonBest");

                b.Property<string>("Team")
                    .HasMaxLength(1);

                b.Property<int>("Track");

                b.HasKey("Id");

                b.HasIndex("DisciplineId");

                b.ToTable("Registrations");
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
            {
                // Join entity between Registration and Participant. Order is an ordinary column,
                // not part of the key.
                b.Property<int>("RegistrationId");

                b.Property<int>("ParticipantId");

                b.Property<int>("Order");

                // The composite key lets a participant appear at most once in each registration.
                // Its leading column RegistrationId already serves lookups by registration, so a
                // separate index is needed only for ParticipantId.
                b.HasKey("RegistrationId", "ParticipantId");

                b.HasIndex("ParticipantId");

                b.ToTable("RegistrationParticipant");
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
            {
                // Result has no generated key because its Id is also the foreign key to
                // Registration, giving each registration at most one result.
                b.Property<int>("Id");

                b.Property<decimal?>("BestResult");

                b.Property<decimal?>("BestWind");

                b.Property<int?>("Order");

                b.Property<int?>("OrderAdvance");

                b.Property<int?>("OrderHelp");

                b.Property<int?>("OrderInternal");

                // ReactionTime is given an explicit decimal(18, 3) column type, keeping three
                // decimal places. The other decimal properties use the provider's default decimal
                // type.
                b.Property<decimal?>("ReactionTime")
                    .HasColumnType("decimal(18, 3)");

                b.Property<string>("Record");

                // A database default of 0 applies when the property still holds the CLR default 0,
                // the same mechanism as IsDeleted on Race.
                b.Property<int>("ResultType")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(0);

                b.Property<decimal?>("Score");

                b.Property<bool>("WithCamera");

                b.HasKey("Id");

                b.ToTable("Results");
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("CategoryClassId");

                b.Property<int>("RaceId");

                // Value is a free-form string of at most 128 characters, tied to a race and a
                // category class id. Only RaceId is indexed and has a foreign key.
                b.Property<string>("Value")
                    .HasMaxLength(128);

                b.HasKey("Id");

                b.HasIndex("RaceId");

                b.ToTable("ScoreConfiguration");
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

                b.Property<bool>("IsCurrent");

                b.Property<int>("Number");

                b.Property<int>("ResultId");

                // Trial values are stored as strings of at most 256 characters. Wind is kept per
                // trial as a nullable decimal.
                b.Property<string>("Value")
                    .HasMaxLength(256);

                b.Property<decimal?>("Wind");

                b.HasKey("Id");

                b.HasIndex("ResultId");

                b.ToTable("Trial");
            });

            // Relationship section. Each block adds foreign keys and navigations to an entity
            // declared above. The string names of the navigations must match properties on the
            // entity types.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
            {
                // The foreign key spans three columns and targets Club's (Id, Season, Number)
                // instead of its primary key alone, so that combination acts as an alternate key
                // on Club. Deleting a club cascades to its athletes.
                b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                    .WithMany("Athletes")
                    .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                    .HasPrincipalKey("Id", "Season", "Number")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
            {
                // Cascade means deleting a category class deletes its disciplines, and through the
                // relationships below, their registrations, results and trials.
                b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                    .WithMany("Disciplines")
                    .HasForeignKey("CategoryClassId")
                    .OnDelete(DeleteBehavior.Cascade);

                b.HasOne("PritaRel.Domain.Entities.User.DisciplineClass", "DisciplineClass")
                    .WithMany("Disciplines")
                    .HasForeignKey("DisciplineClassId")
                    .OnDelete(DeleteBehavior.Cascade);

                // No OnDelete call, so this optional self-reference gets EF's default behaviour
                // for optional relationships instead of a database cascade. Deleting a master
                // discipline therefore does not remove its child disciplines through the database.
                b.HasOne("PritaRel.Domain.Entities.User.Discipline", "MasterDiscipline")
                    .WithMany("ChildDisciplines")
                    .HasForeignKey("MasterDisciplineId");

                b.HasOne("PritaRel.Domain.Entities.User.PhaseClass", "PhaseClass")
                    .WithMany("Disciplines")
                    .HasForeignKey("PhaseClassId")
                    .OnDelete(DeleteBehavior.Cascade);

                // Deleting a race cascades to its disciplines, then to registrations, then to
                // results, then to trials, through the relationships below.
                b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                    .WithMany("Disciplines")
                    .HasForeignKey("RaceId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
            {
                // One to one, with the foreign key on PoleVaultDeclaration's own Id. Removing the
                // discipline removes its declaration.
                b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                    .WithOne("PoleVaultDeclaration")
                    .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
            {
                // Same shared-key pattern as PoleVaultDeclaration: RaceSetting.Id is the race's
                // Id, and the setting is deleted with the race.
                b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                    .WithOne("RaceSetting")
                    .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
            {
                // A registration belongs to exactly one discipline. Its required DisciplineId uses
                // the index declared on Registration.
                b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                    .WithMany("Registrations")
                    .HasForeignKey("DisciplineId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
            {
                // Deleting either a participant or a registration removes the join rows that link
                // them. Neither of the two entities is deleted in the process.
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
                // Result is keyed by its registration's Id, so it is created for an existing
                // registration and is removed when that registration is deleted.
                b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                    .WithOne("Result")
                    .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
            {
                // Score configurations belong to one race and are deleted with it.
                b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                    .WithMany("ScoreConfigurations")
                    .HasForeignKey("RaceId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
            {
                // Deleting the settings row removes all of its Track rows.
                b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                    .WithMany("Tracks")
                    .HasForeignKey("ApplicationSettingsId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
            {
                // Last step of the cascade chain. Trials are attached to a result by ResultId and
                // are deleted along with it.
                b.HasOne("PritaRel.Domain.Entities.User.Result", "Result")
                    .WithMany("Trials")
                    .HasForeignKey("ResultId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
        }
    }
}
