using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PritaRel.Infrastructure.Database.User.Mssql.Migrations
{
    [DbContext(typeof(MssqlUserDatabaseContext))]
    [Migration("20201014161219_init")]
    public partial class init : Migration
    {
        /// <summary>
        /// Creates the tables of the target model (MssqlUserDatabaseContext.Model.cs), principals
        /// before the tables that point at them, with Club's alternate key and the indexes.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ApplicationSettings has no foreign keys. Track, created later, cascades from it.
            migrationBuilder.CreateTable(
                name: "ApplicationSettings",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    AllowSortOutOfCompetition = table.Column<bool>(nullable: false),
                    CameraType = table.Column<int>(nullable: false),
                    DisplayResultReactionTime = table.Column<bool>(nullable: false),
                    EvaluateRecords = table.Column<bool>(nullable: false),
                    Season = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ApplicationSettings", x => x.Id);
                });

            // Id has no identity annotation, so inserts must supply it. DisciplineClass and
            // PhaseClass follow the same rule. Sex is a byte column.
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

            // Abbreviation and Title are required, up to 6 and 60 characters. Participants copies
            // them with the same limits.
            migrationBuilder.CreateTable(
                name: "Club",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    Abbreviation = table.Column<string>(maxLength: 6, nullable: false),
                    Country = table.Column<string>(maxLength: 3, nullable: true),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    Number = table.Column<int>(nullable: false),
                    Season = table.Column<int>(nullable: false),
                    Title = table.Column<string>(maxLength: 60, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Club", x => x.Id);
                    // Id alone is already unique, so this key rejects no extra rows. A foreign key
                    // must point at a primary or unique key, and this one lets Athlete reference
                    // (Id, Season, Number). Because that link has no update action, Season or
                    // Number cannot change while athletes reference the club.
                    table.UniqueConstraint("AK_Club_Id_Season_Number", x => new { x.Id, x.Season, x.Number });
                });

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

            // CategoryClassId and DisciplineClassId carry no foreign key, so the database does not
            // check them against those tables.
            migrationBuilder.CreateTable(
                name: "Hurdle",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    CategoryClassId = table.Column<int>(nullable: false),
                    DisciplineClassId = table.Column<int>(nullable: false),
                    Height = table.Column<int>(nullable: false),
                    SeasonType = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Hurdle", x => x.Id);
                });

            // FirstName is required up to 30 characters and LastName up to 20. The club fields are
            // copies, not a link to Club.
            migrationBuilder.CreateTable(
                name: "Participants",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    Address = table.Column<string>(maxLength: 30, nullable: true),
                    Bib = table.Column<int>(nullable: false),
                    BirthDate = table.Column<DateTime>(nullable: true),
                    City = table.Column<string>(maxLength: 20, nullable: true),
                    ClubAbbreviation = table.Column<string>(maxLength: 6, nullable: false),
                    ClubCountry = table.Column<string>(maxLength: 3, nullable: true),
                    ClubTitle = table.Column<string>(maxLength: 60, nullable: false),
                    Country = table.Column<string>(maxLength: 3, nullable: true),
                    Ean = table.Column<long>(nullable: false),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    FirstName = table.Column<string>(maxLength: 30, nullable: false),
                    Foreigner = table.Column<bool>(nullable: false),
                    IsHost = table.Column<bool>(nullable: false),
                    LastName = table.Column<string>(maxLength: 20, nullable: false),
                    Sex = table.Column<byte>(nullable: false),
                    ZipCode = table.Column<string>(maxLength: 6, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Participants", x => x.Id);
                });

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

            // IsDeleted and IsStatistic default to false for inserts that omit them. Title (150)
            // and Venue (100) are required.
            migrationBuilder.CreateTable(
                name: "Races",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    CertifiedCamera = table.Column<int>(nullable: true),
                    CertifiedWindspeedJumps = table.Column<int>(nullable: true),
                    CertifiedWindspeedRuns = table.Column<int>(nullable: true),
                    ChiefReferee = table.Column<string>(maxLength: 256, nullable: true),
                    CloseDate = table.Column<DateTime>(nullable: true),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    IsActive = table.Column<bool>(nullable: false),
                    IsDeleted = table.Column<bool>(nullable: false, defaultValue: false),
                    IsStatistic = table.Column<bool>(nullable: false, defaultValue: false),
                    Note = table.Column<string>(maxLength: 1000, nullable: true),
                    OpenDate = table.Column<DateTime>(nullable: false),
                    Organiser = table.Column<string>(maxLength: 150, nullable: true),
                    RaceDirector = table.Column<string>(maxLength: 256, nullable: true),
                    RaceType = table.Column<int>(nullable: true),
                    RaceTypeDescription = table.Column<string>(maxLength: 50, nullable: true),
                    RegistrationCloseDate = table.Column<DateTime>(nullable: true),
                    RegistrationOpenDate = table.Column<DateTime>(nullable: true),
                    ResultsProcessedBy = table.Column<string>(maxLength: 50, nullable: true),
                    ResultsProcessedByPhoneNumber = table.Column<string>(maxLength: 16, nullable: true),
                    Season = table.Column<int>(nullable: false),
                    SeasonType = table.Column<int>(nullable: false),
                    TechnicalDelegate = table.Column<string>(maxLength: 256, nullable: true),
                    Title = table.Column<string>(maxLength: 150, nullable: false),
                    Venue = table.Column<string>(maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Races", x => x.Id);
                });

            // Key is required, up to 16 characters; Value holds up to 2000.
            migrationBuilder.CreateTable(
                name: "Stash",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    Key = table.Column<string>(maxLength: 16, nullable: false),
                    Value = table.Column<string>(maxLength: 2000, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Stash", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Track",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ApplicationSettingsId = table.Column<int>(nullable: false),
                    Order = table.Column<int>(nullable: false),
                    TrackNumber = table.Column<int>(nullable: false),
                    TrackType = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Track", x => x.Id);
                    // Deleting an ApplicationSettings row deletes its tracks.
                    table.ForeignKey(
                        name: "FK_Track_ApplicationSettings_ApplicationSettingsId",
                        column: x => x.ApplicationSettingsId,
                        principalTable: "ApplicationSettings",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Created after Club, because its foreign key points there.
            migrationBuilder.CreateTable(
                name: "Athlete",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ClubId = table.Column<int>(nullable: false),
                    ClubSeason = table.Column<int>(nullable: false),
                    ClubNumber = table.Column<int>(nullable: false),
                    Address = table.Column<string>(maxLength: 30, nullable: true),
                    BirthDate = table.Column<DateTime>(nullable: true),
                    City = table.Column<string>(maxLength: 20, nullable: true),
                    ClubNumberHost = table.Column<int>(nullable: true),
                    Country = table.Column<string>(maxLength: 3, nullable: true),
                    Ean = table.Column<long>(nullable: false),
                    ExternalDatabaseId = table.Column<int>(nullable: true),
                    FirstName = table.Column<string>(maxLength: 30, nullable: false),
                    Foreigner = table.Column<bool>(nullable: false),
                    LastName = table.Column<string>(maxLength: 20, nullable: false),
                    Sex = table.Column<byte>(nullable: false),
                    TransferDeleted = table.Column<bool>(nullable: false),
                    ZipCode = table.Column<string>(maxLength: 6, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Athlete", x => x.Id);
                    // Matches Club's alternate key column for column. Deleting a club deletes its
                    // athletes.
                    table.ForeignKey(
                        name: "FK_Athlete_Club_ClubId_ClubSeason_ClubNumber",
                        columns: x => new { x.ClubId, x.ClubSeason, x.ClubNumber },
                        principalTable: "Club",
                        principalColumns: new[] { "Id", "Season", "Number" },
                        onDelete: ReferentialAction.Cascade);
                });

            // Created after Races and the three class tables, which it references.
            migrationBuilder.CreateTable(
                name: "Disciplines",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    CategoryClassId = table.Column<int>(nullable: false),
                    DisciplineClassId = table.Column<int>(nullable: false),
                    MasterDisciplineId = table.Column<int>(nullable: true),
                    PhaseClassId = table.Column<int>(nullable: false),
                    RaceId = table.Column<int>(nullable: false),
                    CameraId = table.Column<int>(nullable: true),
                    Day = table.Column<int>(nullable: false),
                    Guid = table.Column<Guid>(nullable: false),
                    IsOfficialRegistrations = table.Column<bool>(nullable: false),
                    IsOfficialResults = table.Column<bool>(nullable: false),
                    Note = table.Column<string>(maxLength: 512, nullable: true),
                    NoteResult = table.Column<string>(maxLength: 512, nullable: true),
                    PhaseOrder = table.Column<string>(maxLength: 2, nullable: true),
                    RegistrationsPrintTag = table.Column<bool>(nullable: false),
                    ResultsPrintTag = table.Column<bool>(nullable: false),
                    Start = table.Column<DateTime>(nullable: false),
                    Wind = table.Column<decimal>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Disciplines", x => x.Id);
                    // Deleting a category class deletes every discipline that uses it, and with
                    // them their registrations, results and trials. The same holds for the class
                    // tables below and for Races.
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
                    // With no onDelete, the database takes no action and refuses to delete a
                    // master that children still reference. SQL Server does not accept a cascading
                    // self-referencing key, as it would form a cycle.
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
                    table.ForeignKey(
                        name: "FK_Disciplines_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Only RaceId is a foreign key; the database does not check the class ids.
            migrationBuilder.CreateTable(
                name: "QualificationSettings",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    CategoryClassId = table.Column<int>(nullable: false),
                    DisciplineClassId = table.Column<int>(nullable: false),
                    PhaseClassId = table.Column<int>(nullable: false),
                    RaceId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_QualificationSettings", x => x.Id);
                    table.ForeignKey(
                        name: "FK_QualificationSettings_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Id is not an identity but the race's Id. Each race therefore has at most one
            // settings row, and a row can be inserted only for an existing race.
            migrationBuilder.CreateTable(
                name: "RaceSettings",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    RaceType = table.Column<int>(nullable: false),
                    ScoreResolverType = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RaceSettings", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RaceSettings_Races_Id",
                        column: x => x.Id,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Value holds up to 128 characters.
            migrationBuilder.CreateTable(
                name: "ScoreConfiguration",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    RaceId = table.Column<int>(nullable: false),
                    CategoryClassId = table.Column<int>(nullable: false),
                    Value = table.Column<string>(maxLength: 128, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScoreConfiguration", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ScoreConfiguration_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Id is the discipline's Id. All twenty height columns are non-null, so a declaration
            // must set each one.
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
                    table.PrimaryKey("PK_PoleVaultDeclaration", x => x.Id);
                    table.ForeignKey(
                        name: "FK_PoleVaultDeclaration_Disciplines_Id",
                        column: x => x.Id,
                        principalTable: "Disciplines",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Team and RelayTeamLabel hold one character each.
            migrationBuilder.CreateTable(
                name: "Registrations",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    DisciplineId = table.Column<int>(nullable: false),
                    OutOfCompetition = table.Column<bool>(nullable: false),
                    PersonalBest = table.Column<string>(nullable: true),
                    RelayTeamLabel = table.Column<string>(maxLength: 1, nullable: true),
                    SeasonBest = table.Column<string>(nullable: true),
                    Team = table.Column<string>(maxLength: 1, nullable: true),
                    Track = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Registrations", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Registrations_Disciplines_DisciplineId",
                        column: x => x.DisciplineId,
                        principalTable: "Disciplines",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // AdvanceDisciplineId carries no foreign key; only QualificationSettingsId is checked.
            migrationBuilder.CreateTable(
                name: "QualificationDefinition",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    QualificationSettingsId = table.Column<int>(nullable: false),
                    AdvanceDisciplineId = table.Column<int>(nullable: false),
                    MaximumAthletes = table.Column<int>(nullable: false),
                    Order = table.Column<int>(nullable: true),
                    Performance = table.Column<decimal>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_QualificationDefinition", x => x.Id);
                    table.ForeignKey(
                        name: "FK_QualificationDefinition_QualificationSettings_QualificationSettingsId",
                        column: x => x.QualificationSettingsId,
                        principalTable: "QualificationSettings",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Join table without its own Id. Order is outside the key.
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
                    // A participant can appear in a registration only once. RegistrationId leads
                    // this key, so lookups by registration use it, and only ParticipantId gets a
                    // separate index below.
                    table.PrimaryKey("PK_RegistrationParticipant", x => new { x.RegistrationId, x.ParticipantId });
                    // Deleting a participant removes its links; the registration itself stays.
                    table.ForeignKey(
                        name: "FK_RegistrationParticipant_Participants_ParticipantId",
                        column: x => x.ParticipantId,
                        principalTable: "Participants",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a registration removes its links; the participants stay.
                    table.ForeignKey(
                        name: "FK_RegistrationParticipant_Registrations_RegistrationId",
                        column: x => x.RegistrationId,
                        principalTable: "Registrations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Id is the registration's Id, so there is one result per registration. ReactionTime
            // is decimal(18, 3) to keep thousandths, e.g. 0.143. The other decimal columns take EF
            // Core's SQL Server default of decimal(18, 2), where 0.143 would be stored as 0.14.
            // ResultType defaults to 0 when an insert omits it.
            migrationBuilder.CreateTable(
                name: "Results",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    BestResult = table.Column<decimal>(nullable: true),
                    BestWind = table.Column<decimal>(nullable: true),
                    Order = table.Column<int>(nullable: true),
                    OrderAdvance = table.Column<int>(nullable: true),
                    OrderHelp = table.Column<int>(nullable: true),
                    OrderInternal = table.Column<int>(nullable: true),
                    Qualify = table.Column<string>(maxLength: 3, nullable: true),
                    ReactionTime = table.Column<decimal>(type: "decimal(18, 3)", nullable: true),
                    Record = table.Column<string>(nullable: true),
                    ResultType = table.Column<int>(nullable: false, defaultValue: 0),
                    Score = table.Column<decimal>(nullable: true),
                    WithCamera = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Results", x => x.Id);
                    // The cascade runs from Races to Disciplines, Registrations, Results and
                    // Trial, so deleting a race removes all of these.
                    table.ForeignKey(
                        name: "FK_Results_Registrations_Id",
                        column: x => x.Id,
                        principalTable: "Registrations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Created last, because it points at Results, which points at Registrations.
            migrationBuilder.CreateTable(
                name: "Trial",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ResultId = table.Column<int>(nullable: false),
                    IsCurrent = table.Column<bool>(nullable: false),
                    Number = table.Column<int>(nullable: false),
                    Value = table.Column<string>(maxLength: 256, nullable: true),
                    Wind = table.Column<decimal>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Trial", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Trial_Results_ResultId",
                        column: x => x.ResultId,
                        principalTable: "Results",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQL Server does not index foreign-key columns on its own. These indexes serve joins
            // and the cascade deletes from each principal table.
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

            // Lets a master's child disciplines be found without scanning the table.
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

            migrationBuilder.CreateIndex(
                name: "IX_QualificationDefinition_QualificationSettingsId",
                table: "QualificationDefinition",
                column: "QualificationSettingsId");

            migrationBuilder.CreateIndex(
                name: "IX_QualificationSettings_RaceId",
                table: "QualificationSettings",
                column: "RaceId");

            migrationBuilder.CreateIndex(
                name: "IX_RegistrationParticipant_ParticipantId",
                table: "RegistrationParticipant",
                column: "ParticipantId");

            migrationBuilder.CreateIndex(
                name: "IX_Registrations_DisciplineId",
                table: "Registrations",
                column: "DisciplineId");

            migrationBuilder.CreateIndex(
                name: "IX_ScoreConfiguration_RaceId",
                table: "ScoreConfiguration",
                column: "RaceId");

            migrationBuilder.CreateIndex(
                name: "IX_Track_ApplicationSettingsId",
                table: "Track",
                column: "ApplicationSettingsId");

            migrationBuilder.CreateIndex(
                name: "IX_Trial_ResultId",
                table: "Trial",
                column: "ResultId");
        }
    }
}
