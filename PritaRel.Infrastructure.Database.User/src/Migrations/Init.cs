/*
 * Creates, removes and describes the initial schema of the user database for UserDatabaseContext
 * through Entity Framework Core migrations. Up builds seventeen tables with their keys, foreign
 * keys and indexes. Down drops the same seventeen tables, each one after every table whose foreign
 * keys point at it. BuildTargetModel records the entity model those tables map to, naming entities
 * and relationships by string. Every foreign key except the self-reference on Disciplines cascades
 * on delete, so the tables form chains such as Races to Disciplines to Registrations to Results to
 * Trial. Up, Down and the target model describe one schema, so a change to one of them has to be
 * matched in the other two.
 */
using System;
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20170410163632_Init")]
    public partial class Init : Migration
    {
        /// <summary>
        /// Creates the tables of the target model below, principals before the tables that point at
        /// them, with the alternate key (Id, Season, Number) of Club that Athlete's foreign key
        /// points at, and the indexes of the model.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The SqlCe:ValueGeneration annotation on Id makes the database generate the key on
            // insert, matching ValueGeneratedOnAdd for this entity in the target model. Track rows
            // hang off this table and go with it on delete.
            migrationBuilder.CreateTable(
                name: "ApplicationSettings",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    CameraType = table.Column<int>(nullable: false),
                    Season = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // A single-column primary key. Track's foreign key targets this column, so it
                    // must exist before Track is created.
                    table.PrimaryKey("PK_ApplicationSettings", x => x.Id);
                });

            // CategoryClass.Id carries no generation annotation, so whoever inserts a row must
            // supply the Id. Disciplines points here with a cascading foreign key: deleting one
            // category row removes every discipline of that category, and through them their
            // registrations, results, trials and pole vault declarations.
            migrationBuilder.CreateTable(
                name: "CategoryClass",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    DescriptionEn = table.Column<string>(nullable: true),
                    Sex = table.Column<byte>(nullable: false),
                    ShortDescription = table.Column<string>(nullable: true),
                    ShortDescriptionEn = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CategoryClass", x => x.Id);
                });

            // Club rows are referenced from Athlete by three columns at once rather than by Id
            // alone. The required Abbreviation (6) and Title (40) limits are the same ones
            // Participants uses for its copied club text.
            migrationBuilder.CreateTable(
                name: "Club",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    Abbreviation = table.Column<string>(maxLength: 6, nullable: false),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    Number = table.Column<int>(nullable: false),
                    Season = table.Column<int>(nullable: false),
                    Title = table.Column<string>(maxLength: 40, nullable: false)
                },
                constraints: table =>
                {
                    // Id is the primary key and is generated on insert, like the other annotated
                    // Id columns.
                    table.PrimaryKey("PK_Club", x => x.Id);
                    // Since Id alone is already unique, every (Id, Season, Number) triple is
                    // unique too. The constraint gives Athlete's three-column foreign key a unique
                    // target. For a club with Id 7, Season 3 and Number 120, an athlete must carry
                    // ClubId 7, ClubSeason 3 and ClubNumber 120; a row with ClubId 7 and
                    // ClubSeason 4 is rejected.
                    table.UniqueConstraint("AK_Club_Id_Season_Number", x => new { x.Id, x.Season, x.Number });
                });

            // DisciplineClass.Id is supplied by the inserting code, not generated. LapsCount and
            // TrackLength may be null, while Sort is a required int. The string columns have no
            // length limit here.
            migrationBuilder.CreateTable(
                name: "DisciplineClass",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    DescriptionEn = table.Column<string>(nullable: true),
                    DisciplineType = table.Column<byte>(nullable: false),
                    LapsCount = table.Column<int>(nullable: true),
                    Mask = table.Column<string>(nullable: true),
                    MaskWithoutCamera = table.Column<string>(nullable: true),
                    ShortDescription = table.Column<string>(nullable: true),
                    ShortDescriptionEn = table.Column<string>(nullable: true),
                    Sort = table.Column<int>(nullable: false),
                    TrackLength = table.Column<int>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DisciplineClass", x => x.Id);
                });

            // CategoryClassId and DisciplineClassId are plain int columns with no foreign key or
            // index. The database does not check them against CategoryClass or DisciplineClass,
            // and deleting rows there leaves Hurdle rows untouched.
            migrationBuilder.CreateTable(
                name: "Hurdle",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    CategoryClassId = table.Column<int>(nullable: false),
                    DisciplineClassId = table.Column<int>(nullable: false),
                    Height = table.Column<int>(nullable: false),
                    SeasonType = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Hurdle", x => x.Id);
                });

            // Participants has no foreign key of its own: club data is kept as ClubAbbreviation
            // and ClubTitle text rather than a key into Club. It reaches registrations only
            // through RegistrationParticipant, whose link rows are removed when a participant is
            // deleted.
            migrationBuilder.CreateTable(
                name: "Participants",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    Address = table.Column<string>(maxLength: 30, nullable: true),
                    Bib = table.Column<int>(nullable: false),
                    BirthDate = table.Column<DateTime>(nullable: true),
                    City = table.Column<string>(maxLength: 20, nullable: true),
                    ClubAbbreviation = table.Column<string>(maxLength: 6, nullable: false),
                    ClubTitle = table.Column<string>(maxLength: 40, nullable: false),
                    Ean = table.Column<long>(nullable: false),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    FirstName = table.Column<string>(maxLength: 15, nullable: false),
                    LastName = table.Column<string>(maxLength: 20, nullable: false),
                    Sex = table.Column<byte>(nullable: false),
                    ZipCode = table.Column<string>(maxLength: 6, nullable: true)
                },
                constraints: table =>
                {
                    // The primary key here is the target of RegistrationParticipant.ParticipantId.
                    table.PrimaryKey("PK_Participants", x => x.Id);
                });

            // PhaseClass.Id is not generated, so inserted rows must bring their own Id.
            // Disciplines references it with a cascading foreign key, like the other class tables.
            migrationBuilder.CreateTable(
                name: "PhaseClass",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    DescriptionEn = table.Column<string>(nullable: true),
                    Qualify = table.Column<string>(nullable: true),
                    QualifyEn = table.Column<string>(nullable: true),
                    QualifyFrom = table.Column<string>(nullable: true),
                    QualifyFromEn = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PhaseClass", x => x.Id);
                });

            // Races is a root of the largest cascade chain. Deleting one race removes its
            // RaceSettings row and every Disciplines row with that RaceId, and from those their
            // registrations, participant links, results, trials and pole vault declarations;
            // Participants rows themselves stay. IsDeleted gets a database default of false, so an
            // insert that leaves it out still yields a value.
            migrationBuilder.CreateTable(
                name: "Races",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    ChiefReferee = table.Column<string>(maxLength: 256, nullable: true),
                    CloseDate = table.Column<DateTime>(nullable: true),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    IsActive = table.Column<bool>(nullable: false),
                    IsDeleted = table.Column<bool>(nullable: false, defaultValue: false),
                    Note = table.Column<string>(maxLength: 1000, nullable: true),
                    OpenDate = table.Column<DateTime>(nullable: false),
                    Organiser = table.Column<string>(maxLength: 150, nullable: true),
                    RaceDirector = table.Column<string>(maxLength: 256, nullable: true),
                    RegistrationCloseDate = table.Column<DateTime>(nullable: true),
                    RegistrationOpenDate = table.Column<DateTime>(nullable: true),
                    ResultsProcessedBy = table.Column<string>(maxLength: 50, nullable: true),
                    Season = table.Column<int>(nullable: false),
                    SeasonType = table.Column<int>(nullable: false),
                    TechnicalDelegate = table.Column<string>(maxLength: 256, nullable: true),
                    Title = table.Column<string>(maxLength: 150, nullable: false),
                    Venue = table.Column<string>(maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    // Races.Id is the principal for both Disciplines.RaceId and the shared key of
                    // RaceSettings.
                    table.PrimaryKey("PK_Races", x => x.Id);
                });

            // Track rows belong to one ApplicationSettings row through a required
            // ApplicationSettingsId. Order, TrackNumber and TrackType are plain required ints with
            // no constraints.
            migrationBuilder.CreateTable(
                name: "Track",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    ApplicationSettingsId = table.Column<int>(nullable: false),
                    Order = table.Column<int>(nullable: false),
                    TrackNumber = table.Column<int>(nullable: false),
                    TrackType = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Track", x => x.Id);
                    // Because the delete cascades, removing an ApplicationSettings row also
                    // deletes all of its Track rows. An insert with an ApplicationSettingsId that
                    // matches no row is rejected.
                    table.ForeignKey(
                        name: "FK_Track_ApplicationSettings_ApplicationSettingsId",
                        column: x => x.ApplicationSettingsId,
                        principalTable: "ApplicationSettings",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The three club columns come right after Id because they form one composite foreign
            // key. ClubNumberHost is a separate nullable int that is not part of that key and is
            // not checked against Club.
            migrationBuilder.CreateTable(
                name: "Athlete",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    ClubId = table.Column<int>(nullable: false),
                    ClubSeason = table.Column<int>(nullable: false),
                    ClubNumber = table.Column<int>(nullable: false),
                    Address = table.Column<string>(maxLength: 30, nullable: true),
                    BirthDate = table.Column<DateTime>(nullable: true),
                    City = table.Column<string>(maxLength: 20, nullable: true),
                    ClubNumberHost = table.Column<int>(nullable: true),
                    Ean = table.Column<long>(nullable: false),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    FirstName = table.Column<string>(maxLength: 15, nullable: false),
                    LastName = table.Column<string>(maxLength: 20, nullable: false),
                    Sex = table.Column<byte>(nullable: false),
                    ZipCode = table.Column<string>(maxLength: 6, nullable: true)
                },
                constraints: table =>
                {
                    // Athlete has its own generated Id, so the club triple is not unique here;
                    // many athletes can share one club.
                    table.PrimaryKey("PK_Athlete", x => x.Id);
                    // The foreign key targets the AK_Club_Id_Season_Number constraint and
                    // cascades, so deleting a club deletes its athletes. No update action is
                    // given, so the database rejects a change to a club's Season or Number while
                    // athletes still carry the old values.
                    table.ForeignKey(
                        name: "FK_Athlete_Club_ClubId_ClubSeason_ClubNumber",
                        columns: x => new { x.ClubId, x.ClubSeason, x.ClubNumber },
                        principalTable: "Club",
                        principalColumns: new[] { "Id", "Season", "Number" },
                        onDelete: ReferentialAction.Cascade);
                });

            // Disciplines ties together a race, a category, a discipline class and a phase, and it
            // is the principal for registrations and pole vault declarations. CameraId is a plain
            // nullable int with no foreign key or index. PhaseOrder holds at most 2 characters.
            migrationBuilder.CreateTable(
                name: "Disciplines",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    CategoryClassId = table.Column<int>(nullable: false),
                    DisciplineClassId = table.Column<int>(nullable: false),
                    MasterDisciplineId = table.Column<int>(nullable: true),
                    PhaseClassId = table.Column<int>(nullable: false),
                    RaceId = table.Column<int>(nullable: false),
                    CameraId = table.Column<int>(nullable: true),
                    Day = table.Column<int>(nullable: false),
                    Note = table.Column<string>(maxLength: 512, nullable: true),
                    PhaseOrder = table.Column<string>(maxLength: 2, nullable: true),
                    Start = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    // Disciplines.Id is generated and is also reused as the Id of
                    // PoleVaultDeclaration rows.
                    table.PrimaryKey("PK_Disciplines", x => x.Id);
                    // This foreign key and the next, together with the PhaseClass and Races keys
                    // below, all cascade. A discipline row is therefore removed when any one of
                    // its four principal rows is deleted.
                    table.ForeignKey(
                        name: "FK_Disciplines_CategoryClass_CategoryClassId",
                        column: x => x.CategoryClassId,
                        principalTable: "CategoryClass",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Disciplines_DisciplineClass_DisciplineClassId",
                        column: x => x.DisciplineClassId,
                        principalTable: "DisciplineClass",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // MasterDisciplineId is optional and points back into Disciplines itself, with
                    // no referential action. A discipline that other rows name as their master
                    // cannot be deleted in the database until those rows are cleared or removed
                    // first.
                    table.ForeignKey(
                        name: "FK_Disciplines_Disciplines_MasterDisciplineId",
                        column: x => x.MasterDisciplineId,
                        principalTable: "Disciplines",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Disciplines_PhaseClass_PhaseClassId",
                        column: x => x.PhaseClassId,
                        principalTable: "PhaseClass",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // A row whose RaceId matches no Races row is rejected, and deleting a race
                    // cascades down to its disciplines.
                    table.ForeignKey(
                        name: "FK_Disciplines_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RaceSettings shares its primary key with Races: Id is not generated and must equal
            // an existing Races.Id. This allows at most one settings row per race.
            migrationBuilder.CreateTable(
                name: "RaceSettings",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    RaceType = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RaceSettings", x => x.Id);
                    // The foreign key sits on the primary key column itself, which makes the
                    // relationship one-to-one. Deleting the race removes its settings row.
                    table.ForeignKey(
                        name: "FK_RaceSettings_Races_Id",
                        column: x => x.Id,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PoleVaultDeclaration shares its key with Disciplines, so each discipline has at most
            // one declaration. All twenty heights are required decimals, so every row stores
            // twenty values. The columns come in ordinal string order, which puts Height10 through
            // Height19 before Height2.
            migrationBuilder.CreateTable(
                name: "PoleVaultDeclaration",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    Height1 = table.Column<decimal>(nullable: false),
                    Height10 = table.Column<decimal>(nullable: false),
                    Height11 = table.Column<decimal>(nullable: false),
                    Height12 = table.Column<decimal>(nullable: false),
                    Height13 = table.Column<decimal>(nullable: false),
                    Height14 = table.Column<decimal>(nullable: false),
                    Height15 = table.Column<decimal>(nullable: false),
                    Height16 = table.Column<decimal>(nullable: false),
                    Height17 = table.Column<decimal>(nullable: false),
                    Height18 = table.Column<decimal>(nullable: false),
                    Height19 = table.Column<decimal>(nullable: false),
                    Height2 = table.Column<decimal>(nullable: false),
                    Height20 = table.Column<decimal>(nullable: false),
                    Height3 = table.Column<decimal>(nullable: false),
                    Height4 = table.Column<decimal>(nullable: false),
                    Height5 = table.Column<decimal>(nullable: false),
                    Height6 = table.Column<decimal>(nullable: false),
                    Height7 = table.Column<decimal>(nullable: false),
                    Height8 = table.Column<decimal>(nullable: false),
                    Height9 = table.Column<decimal>(nullable: false)
                },
                constraints: table =>
                {
                    // The primary key doubles as the foreign key below, so no separate index is
                    // created for it.
                    table.PrimaryKey("PK_PoleVaultDeclaration", x => x.Id);
                    // Deleting the discipline deletes its declaration. A declaration whose Id
                    // matches no discipline is rejected.
                    table.ForeignKey(
                        name: "FK_PoleVaultDeclaration_Disciplines_Id",
                        column: x => x.Id,
                        principalTable: "Disciplines",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Registrations.Track is a plain required int and not a foreign key to the Track
            // table. Team holds at most one character, while SeasonBest is unlimited text. Each
            // registration belongs to exactly one discipline.
            migrationBuilder.CreateTable(
                name: "Registrations",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    DisciplineId = table.Column<int>(nullable: false),
                    OutOfCompetition = table.Column<bool>(nullable: false),
                    SeasonBest = table.Column<string>(nullable: true),
                    Team = table.Column<string>(maxLength: 1, nullable: true),
                    Track = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // Registrations.Id is the principal for RegistrationParticipant, and it is
                    // also the shared key of Results.
                    table.PrimaryKey("PK_Registrations", x => x.Id);
                    // The cascade means deleting a discipline removes its registrations, which in
                    // turn cascades into results, trials and participant links.
                    table.ForeignKey(
                        name: "FK_Registrations_Disciplines_DisciplineId",
                        column: x => x.DisciplineId,
                        principalTable: "Disciplines",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A join table with no surrogate key: each row links one registration to one
            // participant and carries a required Order value.
            migrationBuilder.CreateTable(
                name: "RegistrationParticipant",
                columns: table => new
                {
                    RegistrationId = table.Column<int>(nullable: false),
                    ParticipantId = table.Column<int>(nullable: false),
                    Order = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // Because the composite key is (RegistrationId, ParticipantId), a participant
                    // can be linked to a given registration at most once, while one registration
                    // may hold several participants. A second insert of the same pair fails.
                    table.PrimaryKey("PK_RegistrationParticipant", x => new { x.RegistrationId, x.ParticipantId });
                    // Deleting a participant removes only its link rows. The registrations they
                    // pointed at remain.
                    table.ForeignKey(
                        name: "FK_RegistrationParticipant_Participants_ParticipantId",
                        column: x => x.ParticipantId,
                        principalTable: "Participants",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a registration removes its link rows. The participants stay.
                    table.ForeignKey(
                        name: "FK_RegistrationParticipant_Registrations_RegistrationId",
                        column: x => x.RegistrationId,
                        principalTable: "Registrations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Results shares its key with Registrations, so Id is not generated and must equal an
            // existing registration's Id. The generation annotation sits on ResultType instead,
            // which is paired with a default of 0, matching ValueGeneratedOnAdd with
            // HasDefaultValue(0) in the target model. Every other result value except WithCamera
            // may be null.
            migrationBuilder.CreateTable(
                name: "Results",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    BestResult = table.Column<decimal>(nullable: true),
                    BestWind = table.Column<decimal>(nullable: true),
                    Order = table.Column<int>(nullable: true),
                    OrderHelp = table.Column<int>(nullable: true),
                    OrderInternal = table.Column<int>(nullable: true),
                    Record = table.Column<string>(nullable: true),
                    ResultType = table.Column<int>(nullable: false, defaultValue: 0)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    Score = table.Column<decimal>(nullable: true),
                    WithCamera = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    // The single-column key also serves as the one-to-one foreign key, giving at
                    // most one result per registration.
                    table.PrimaryKey("PK_Results", x => x.Id);
                    // Deleting the registration deletes its result, and through it that result's
                    // trials.
                    table.ForeignKey(
                        name: "FK_Results_Registrations_Id",
                        column: x => x.Id,
                        principalTable: "Registrations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Trial holds many rows per result, each with its own generated Id, a required Number,
            // and optional Value text (up to 256) and Wind.
            migrationBuilder.CreateTable(
                name: "Trial",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    ResultId = table.Column<int>(nullable: false),
                    Number = table.Column<int>(nullable: false),
                    Value = table.Column<string>(maxLength: 256, nullable: true),
                    Wind = table.Column<decimal>(nullable: true)
                },
                constraints: table =>
                {
                    // The primary key is Trial's own Id; ResultId below is a separate, indexed
                    // column.
                    table.PrimaryKey("PK_Trial", x => x.Id);
                    // Because Results.Id equals a Registrations.Id, ResultId in practice names a
                    // registration that has a result. Deleting that result removes all of its
                    // trials.
                    table.ForeignKey(
                        name: "FK_Trial_Results_ResultId",
                        column: x => x.ResultId,
                        principalTable: "Results",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes are created only after every table exists. There is one for each foreign key
            // whose columns are not already the leading columns of the table's primary key. Keys
            // on Id (RaceSettings, PoleVaultDeclaration, Results) and
            // RegistrationParticipant.RegistrationId are covered by primary keys, so they get
            // none. This index lists the club columns in the same order as Athlete's foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_Athlete_ClubId_ClubSeason_ClubNumber",
                table: "Athlete",
                columns: new[] { "ClubId", "ClubSeason", "ClubNumber" });

            migrationBuilder.CreateIndex(
                name: "IX_Disciplines_CategoryClassId",
                table: "Disciplines",
                column: "CategoryClassId");

            migrationBuilder.CreateIndex(
                name: "IX_Disciplines_DisciplineClassId",
                table: "Disciplines",
                column: "DisciplineClassId");

            // MasterDisciplineId is nullable; rows without a master still take part in this index.
            migrationBuilder.CreateIndex(
                name: "IX_Disciplines_MasterDisciplineId",
                table: "Disciplines",
                column: "MasterDisciplineId");

            migrationBuilder.CreateIndex(
                name: "IX_Disciplines_PhaseClassId",
                table: "Disciplines",
                column: "PhaseClassId");

            migrationBuilder.CreateIndex(
                name: "IX_Disciplines_RaceId",
                table: "Disciplines",
                column: "RaceId");

            // The composite primary key starts with RegistrationId, so it cannot serve lookups by
            // ParticipantId alone. This index covers that case.
            migrationBuilder.CreateIndex(
                name: "IX_RegistrationParticipant_ParticipantId",
                table: "RegistrationParticipant",
                column: "ParticipantId");

            migrationBuilder.CreateIndex(
                name: "IX_Registrations_DisciplineId",
                table: "Registrations",
                column: "DisciplineId");

            migrationBuilder.CreateIndex(
                name: "IX_Track_ApplicationSettingsId",
                table: "Track",
                column: "ApplicationSettingsId");

            // This is the last of the nine indexes, matching the HasIndex calls in the target
            // model.
            migrationBuilder.CreateIndex(
                name: "IX_Trial_ResultId",
                table: "Trial",
                column: "ResultId");
        }

        /// <summary>
        /// Reverses Up by dropping all seventeen tables, together with their keys, constraints and
        /// indexes, and all data in them. The order is chosen so that no table is dropped while
        /// another table's foreign key still points at it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The first seven tables dropped are ones that no other table references. Athlete,
            // Hurdle, PoleVaultDeclaration, RaceSettings, RegistrationParticipant, Track and Trial
            // can go in any order among themselves.
            migrationBuilder.DropTable(
                name: "Athlete");

            migrationBuilder.DropTable(
                name: "Hurdle");

            migrationBuilder.DropTable(
                name: "PoleVaultDeclaration");

            migrationBuilder.DropTable(
                name: "RaceSettings");

            migrationBuilder.DropTable(
                name: "RegistrationParticipant");

            migrationBuilder.DropTable(
                name: "Track");

            migrationBuilder.DropTable(
                name: "Trial");

            // Club can be dropped now that Athlete, the only table referencing it, is gone.
            migrationBuilder.DropTable(
                name: "Club");

            // Participants was referenced only by RegistrationParticipant, which has already been
            // dropped.
            migrationBuilder.DropTable(
                name: "Participants");

            // ApplicationSettings was referenced only by Track, which has already been dropped.
            migrationBuilder.DropTable(
                name: "ApplicationSettings");

            // Results must wait for Trial, and Registrations below must wait for both Results and
            // RegistrationParticipant.
            migrationBuilder.DropTable(
                name: "Results");

            migrationBuilder.DropTable(
                name: "Registrations");

            // Disciplines goes after PoleVaultDeclaration and Registrations. Its foreign key to
            // itself disappears with the table.
            migrationBuilder.DropTable(
                name: "Disciplines");

            // CategoryClass, DisciplineClass and PhaseClass were principals only for Disciplines,
            // so they are free to drop now.
            migrationBuilder.DropTable(
                name: "CategoryClass");

            migrationBuilder.DropTable(
                name: "DisciplineClass");

            migrationBuilder.DropTable(
                name: "PhaseClass");

            // Races comes last because both RaceSettings and Disciplines pointed at it.
            migrationBuilder.DropTable(
                name: "Races");
        }

        /// <summary>
        /// Records the entity model as it stands once Up has run. It makes no database change
        /// itself. Entities are named by full type-name strings, and relationships are configured
        /// in a second pass after every entity has been declared.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The ProductVersion annotation records which EF Core release produced this model. It
            // has no effect on the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "1.1.1");

            // Each entity block lists properties, key, indexes and table name. ValueGeneratedOnAdd
            // here corresponds to the SqlCe:ValueGeneration annotation on the same column in Up.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CameraType");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete's three club properties form the composite foreign key that is declared
            // further down in the relationship pass.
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

                    // IsRequired with HasMaxLength matches nullable: false and maxLength: 15 for
                    // FirstName in Up. Strings without IsRequired map to nullable columns.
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

                    // This mirrors IX_Athlete_ClubId_ClubSeason_ClubNumber, with the columns in
                    // the same order as the foreign key.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // No ValueGeneratedOnAdd on Id, which matches the unannotated, caller-supplied key
            // column in Up.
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

            // The (Id, Season, Number) alternate key is not declared in this block; it follows
            // from HasPrincipalKey in the Athlete relationship below.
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

            // The Discipline entity maps to the Disciplines table, so entity name and table name
            // differ here. ToTable carries the table name used by Up.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    // MasterDisciplineId is nullable, which makes the self-relationship configured
                    // below optional.
                    b.Property<int?>("MasterDisciplineId");

                    b.Property<string>("Note")
                        .HasMaxLength(512);

                    b.Property<int>("PhaseClassId");

                    b.Property<string>("PhaseOrder")
                        .HasMaxLength(2);

                    b.Property<int>("RaceId");

                    b.Property<DateTime>("Start");

                    b.HasKey("Id");

                    b.HasIndex("CategoryClassId");

                    b.HasIndex("DisciplineClassId");

                    b.HasIndex("MasterDisciplineId");

                    b.HasIndex("PhaseClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("Disciplines");
                });

            // DisciplineClass has no indexes or relationships of its own in this block; its link
            // to Discipline is declared from the Discipline side.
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

            // Hurdle has no HasOne call anywhere in the relationship pass, which matches the
            // absence of foreign keys on its class-id columns.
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

            // The Participant entity maps to the Participants table.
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

            // Id has no ValueGeneratedOnAdd because its value comes from the owning Discipline
            // through the one-to-one relationship below.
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

            // The Race entity maps to the Races table.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

                    // With ValueGeneratedOnAdd and a default of false, an insert that leaves
                    // IsDeleted at the CLR default lets the database default apply. Since both
                    // values are false, the stored result is the same either way.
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

            // The RaceSetting entity maps to RaceSettings. Its Id is not generated because it is
            // copied from the Race.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            // The Registration entity maps to the Registrations table. Its DisciplineId index
            // mirrors IX_Registrations_DisciplineId.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

                    b.Property<string>("SeasonBest");

                    b.Property<string>("Team")
                        .HasMaxLength(1);

                    b.Property<int>("Track");

                    b.HasKey("Id");

                    b.HasIndex("DisciplineId");

                    b.ToTable("Registrations");
                });

            // The key order RegistrationId, ParticipantId matches PK_RegistrationParticipant. Only
            // ParticipantId needs its own index.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    b.HasKey("RegistrationId", "ParticipantId");

                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // Result.Id is not marked as generated because it is taken from the Registration in
            // the one-to-one relationship below.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    b.Property<string>("Record");

                    // ResultType 0 is both the CLR default and the database default, so an insert
                    // with 0 stores 0. A non-zero value such as 2 is written as given.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // The Track entity; its ApplicationSettingsId index mirrors
            // IX_Track_ApplicationSettingsId.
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

            // The Trial entity; its ResultId index mirrors IX_Trial_ResultId.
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

            // The relationship pass starts here; each HasOne call corresponds to one ForeignKey
            // call in Up.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    // HasPrincipalKey makes Club's (Id, Season, Number) the target of this
                    // relationship, and so defines Club's alternate key. The foreign key
                    // properties must be listed in the same order as the principal key.
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    // These four relationships, each with a cascading delete, match the four
                    // cascading foreign keys on Disciplines. Each principal exposes a Disciplines
                    // collection.
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.DisciplineClass", "DisciplineClass")
                        .WithMany("Disciplines")
                        .HasForeignKey("DisciplineClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Without OnDelete this optional self-relationship keeps the no-action foreign
                    // key from Up. A master discipline exposes its dependents as ChildDisciplines.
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
                    // In a one-to-one relationship EF Core cannot infer which side is dependent,
                    // so HasForeignKey names PoleVaultDeclaration as the dependent type and Id as
                    // its foreign key.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    // As with the pole vault declaration, the type named in HasForeignKey makes
                    // RaceSetting the dependent, whose Id holds the Race's key.
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    // This is the one-to-many side that feeds Discipline's Registrations
                    // collection; it matches FK_Registrations_Disciplines_DisciplineId.
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    // Together with the next relationship, this makes RegistrationParticipant the
                    // join entity of a many-to-many link. Both Participant and Registration expose
                    // a RegistrationParticipants collection.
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
                    // Result is the dependent of a one-to-one relationship keyed on its Id, giving
                    // each registration at most one Result.
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    // Track's required, cascading link to ApplicationSettings supplies the Tracks
                    // collection.
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    // Trial is the dependent of a one-to-many relationship on ResultId, giving
                    // each Result a Trials collection that is deleted along with it.
                    b.HasOne("PritaRel.Domain.Entities.User.Result", "Result")
                        .WithMany("Trials")
                        .HasForeignKey("ResultId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
