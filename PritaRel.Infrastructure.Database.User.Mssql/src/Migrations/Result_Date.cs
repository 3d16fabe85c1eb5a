/*
 * Moves the user database schema forward one step and back again, and records the entity model
 * that the schema matches afterwards. Up adds three nullable columns to existing tables. It
 * creates a race-owned group table and a join table that links those groups to category classes,
 * then adds an index and a foreign key from ScoreConfiguration to CategoryClass. Down undoes the
 * same changes in reverse dependency order, so no table is dropped while another table still
 * references it. BuildTargetModel does not touch the database: it describes the entities, keys,
 * indexes and relationships as they stand after Up, and Entity Framework compares that description
 * with the next model change to work out the following migration.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace PritaRel.Infrastructure.Database.User.Mssql.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to MssqlUserDatabaseContext, so it is only
    /// applied to that context's database. The Migration attribute's id places it among that
    /// context's migrations, which are applied in ascending id order.
    /// </summary>
    [DbContext(typeof(MssqlUserDatabaseContext))]
    [Migration("20210612182924_Result_Date")]
    public class Result_Date : Migration
    {
        /// <summary>
        /// All three new columns are nullable, so SQL Server can add them to tables that already
        /// hold rows without needing a default value. Existing Results, Races and
        /// ApplicationSettings rows read NULL in these columns until code writes them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Matches the nullable Date property on Result in the target model below. Results that
            // already exist carry no date.
            migrationBuilder.AddColumn<DateTime>(
                name: "Date",
                table: "Results",
                nullable: true);

            // Added as a plain nullable int. No foreign key or index is created for it here, and
            // the target model gives it no relationship, so the database does not check its value
            // against any table. The ChiefReferee text column on Races stays alongside it.
            migrationBuilder.AddColumn<int>(
                name: "ChiefRefereeId",
                table: "Races",
                nullable: true);

            // The target model below has this column; existing settings get NULL (no import yet).
            migrationBuilder.AddColumn<DateTime>(
                name: "LastAthletesImport",
                table: "ApplicationSettings",
                nullable: true);

            // This table must exist before the join table below, because the join table's foreign
            // key points at it. Id is an identity column, so SQL Server assigns it on insert and
            // callers must not supply it.
            migrationBuilder.CreateTable(
                name: "TotalScoreCategoryGroup",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    RaceId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // Single-column key on the identity Id. Several groups may share one RaceId.
                    table.PrimaryKey("PK_TotalScoreCategoryGroup", x => x.Id);
                    // Cascade from Races: deleting a race deletes its groups, and the join table's
                    // own cascade then removes those groups' category-class links.
                    table.ForeignKey(
                        name: "FK_TotalScoreCategoryGroup_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row pairs one group with one category class. The table has no surrogate key and
            // no other columns.
            migrationBuilder.CreateTable(
                name: "TotalScoreCategoryGroupCategoryClass",
                columns: table => new
                {
                    TotalScoreCategoryGroupId = table.Column<int>(nullable: false),
                    CategoryClassId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets a category class appear in a given group only once,
                    // so inserting the same pair twice fails with a key violation. The key leads
                    // with TotalScoreCategoryGroupId, so its index already serves lookups by
                    // group; that is why only CategoryClassId gets a separate index below.
                    table.PrimaryKey("PK_TotalScoreCategoryGroupCategoryClass", x => new { x.TotalScoreCategoryGroupId, x.CategoryClassId });
                    // Deleting a CategoryClass removes its links to groups but leaves the groups
                    // themselves in place.
                    table.ForeignKey(
                        name: "FK_TotalScoreCategoryGroupCategoryClass_CategoryClass_CategoryClassId",
                        column: x => x.CategoryClassId,
                        principalTable: "CategoryClass",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a group removes its links, while the linked CategoryClass rows
                    // stay.
                    table.ForeignKey(
                        name: "FK_TotalScoreCategoryGroupCategoryClass_TotalScoreCategoryGroup_TotalScoreCategoryGroupId",
                        column: x => x.TotalScoreCategoryGroupId,
                        principalTable: "TotalScoreCategoryGroup",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes an existing column of an existing table. It is created before the foreign
            // key that uses the same column, so lookups of score configurations by category class
            // can seek instead of scanning.
            migrationBuilder.CreateIndex(
                name: "IX_ScoreConfiguration_CategoryClassId",
                table: "ScoreConfiguration",
                column: "CategoryClassId");

            // Supports finding a race's groups and the cascade from Races, which must locate the
            // group rows of a deleted race.
            migrationBuilder.CreateIndex(
                name: "IX_TotalScoreCategoryGroup_RaceId",
                table: "TotalScoreCategoryGroup",
                column: "RaceId");

            // Covers the second key column of the join table, which the composite primary key's
            // index cannot seek on by itself.
            migrationBuilder.CreateIndex(
                name: "IX_TotalScoreCategoryGroupCategoryClass_CategoryClassId",
                table: "TotalScoreCategoryGroupCategoryClass",
                column: "CategoryClassId");

            // Added last, after the index. SQL Server checks existing rows when a constraint is
            // added this way, so Up fails if any ScoreConfiguration row already holds a
            // CategoryClassId with no matching CategoryClass.Id.
            migrationBuilder.AddForeignKey(
                name: "FK_ScoreConfiguration_CategoryClass_CategoryClassId",
                table: "ScoreConfiguration",
                column: "CategoryClassId",
                principalTable: "CategoryClass",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Reverses Up step by step. Dropping the three columns discards whatever they hold, so
        /// result dates, chief referee ids and import times are lost, and running Up again brings
        /// the columns back filled with NULL.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint on the existing table is removed first, which reverses the last step
            // of Up.
            migrationBuilder.DropForeignKey(
                name: "FK_ScoreConfiguration_CategoryClass_CategoryClassId",
                table: "ScoreConfiguration");

            // The join table goes before TotalScoreCategoryGroup because its foreign key
            // references that table; dropping the parent first would fail. Dropping a table also
            // removes its keys, constraints and indexes, so the new tables need no separate
            // DropForeignKey or DropIndex calls.
            migrationBuilder.DropTable(
                name: "TotalScoreCategoryGroupCategoryClass");

            // No other table references this one once the join table is gone, and dropping it also
            // removes its foreign key to Races.
            migrationBuilder.DropTable(
                name: "TotalScoreCategoryGroup");

            // The foreign key that used this index is already gone at this point. The
            // ScoreConfiguration table and its other columns stay.
            migrationBuilder.DropIndex(
                name: "IX_ScoreConfiguration_CategoryClassId",
                table: "ScoreConfiguration");

            // Drops the column and every result date stored in it.
            migrationBuilder.DropColumn(
                name: "Date",
                table: "Results");

            // No constraint or index was built on this column, so it can be dropped directly.
            migrationBuilder.DropColumn(
                name: "ChiefRefereeId",
                table: "Races");

            // Removes the import time from every settings row.
            migrationBuilder.DropColumn(
                name: "LastAthletesImport",
                table: "ApplicationSettings");
        }

        /// <summary>
        /// Describes the full model after Up: every entity listed here, its columns, keys, indexes
        /// and relationships. Entity Framework reads this description instead of the live database
        /// when it diffs the model for a later migration, so it has to stay in step with what Up
        /// produces.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength 128 is SQL Server's limit on identifier names, so names derived
            // from the model are kept within it. The model-wide IdentityColumn strategy makes
            // every integer key marked ValueGeneratedOnAdd an IDENTITY column.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.1-servicing-10028")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // A single settings entity. Its LastAthletesImport property is the nullable column
            // that Up adds, and Track rows hang off it through ApplicationSettingsId.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
                    // Identity key generated by SQL Server on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<bool>("AllowSortOutOfCompetition");

                    b.Property<int>("CameraType");

                    b.Property<bool>("DisplayResultReactionTime");

                    b.Property<bool>("EvaluateRecords");

                    b.Property<DateTime?>("LastAthletesImport");

                    b.Property<int>("Season");

                    b.HasKey("Id");

                    b.ToTable("ApplicationSettings");
                });

            // Athlete belongs to a club through three columns at once rather than a single club
            // id; see the relationship near the end of this method.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // String lengths become nvarchar(n) limits in the database, so a longer value
                    // is rejected on save.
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

                    // Stored as a 64-bit integer, so leading zeros in the value are not kept.
                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    // FirstName and LastName are required, so the columns are NOT NULL; the other
                    // text columns allow NULL.
                    b.Property<string>("FirstName")
                        .IsRequired()
                        .HasMaxLength(30);

                    b.Property<bool>("Foreigner");

                    b.Property<string>("LastName")
                        .IsRequired()
                        .HasMaxLength(20);

                    b.Property<byte>("Sex");

                    b.Property<bool>("TransferDeleted");

                    b.Property<string>("ZipCode")
                        .HasMaxLength(6);

                    b.HasKey("Id");

                    // Composite index in the same column order as the three-column foreign key to
                    // Club, so the relationship can be checked and followed with one seek.
                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

            // The Id has no ValueGeneratedOnAdd, so the database does not generate it and every
            // insert must supply it. Disciplines, score configurations and the group join table
            // refer to these ids.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.CategoryClass", b =>
                {
                    // Key values are assigned by the application, not by SQL Server.
                    b.Property<int>("Id");

                    // The text columns have no length limit here, so they map to nvarchar(max) on
                    // SQL Server.
                    b.Property<string>("Description");

                    b.Property<string>("DescriptionEn");

                    b.Property<byte>("Sex");

                    b.Property<string>("ShortDescription");

                    b.Property<string>("ShortDescriptionEn");

                    b.HasKey("Id");

                    b.ToTable("CategoryClass");
                });

            // Id, Season and Number together form the principal key that Athlete's foreign key
            // targets, so that three-column combination must be unique.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Club", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Abbreviation and Title are required and use the same lengths, 6 and 60, as
                    // the copies of them held on Participant.
                    b.Property<string>("Abbreviation")
                        .IsRequired()
                        .HasMaxLength(6);

                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<int>("Number");

                    b.Property<int>("Season");

                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(60);

                    b.HasKey("Id");

                    b.ToTable("Club");
                });

            // Each Discipline belongs to one race, one category class, one discipline class and
            // one phase class, and may point to a master discipline of the same type.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Plain nullable int with no relationship in this model, so the database does
                    // not check it.
                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    // Non-nullable, with no index or uniqueness rule in this model.
                    b.Property<Guid>("Guid");

                    b.Property<bool>("IsOfficialRegistrations");

                    b.Property<bool>("IsOfficialResults");

                    // Nullable self-reference: null marks a discipline that has no master.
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

                    b.Property<bool>("RegistrationsPrintTag");

                    b.Property<bool>("ResultsPrintTag");

                    b.Property<DateTime>("Start");

                    // No column type is given, so the provider's default decimal mapping applies,
                    // unlike ReactionTime on Result.
                    b.Property<decimal?>("Wind");

                    b.HasKey("Id");

                    // One index per foreign key column, so each parent's disciplines can be found
                    // and cascaded to without a table scan.
                    b.HasIndex("CategoryClassId");

                    b.HasIndex("DisciplineClassId");

                    b.HasIndex("MasterDisciplineId");

                    b.HasIndex("PhaseClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("Disciplines");
                });

            // Another lookup table whose Id is assigned by the application, as with CategoryClass.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.DisciplineClass", b =>
                {
                    b.Property<int>("Id");

                    b.Property<string>("Description");

                    b.Property<string>("DescriptionEn");

                    b.Property<byte>("DisciplineType");

                    // LapsCount and TrackLength are optional and may be null.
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

            // No relationship is configured for Hurdle, so CategoryClassId and DisciplineClassId
            // are plain integers that the database does not check against their tables.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Hurdle", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("DisciplineClassId");

                    b.Property<int>("Height");

                    b.Property<int>("SeasonType");

                    b.HasKey("Id");

                    b.ToTable("Hurdle");
                });

            // Participant holds its own copies of the club abbreviation, title and country, with
            // the same length limits as Club, and has no foreign key to Club or Athlete. A later
            // change to a club row therefore does not reach existing participants.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Participant", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Address")
                        .HasMaxLength(30);

                    // Non-nullable, with no index or uniqueness rule in this model.
                    b.Property<int>("Bib");

                    b.Property<DateTime?>("BirthDate");

                    b.Property<string>("City")
                        .HasMaxLength(20);

                    b.Property<string>("ClubAbbreviation")
                        .IsRequired()
                        .HasMaxLength(6);

                    b.Property<string>("ClubCountry")
                        .HasMaxLength(3);

                    b.Property<string>("ClubTitle")
                        .IsRequired()
                        .HasMaxLength(60);

                    b.Property<string>("Country")
                        .HasMaxLength(3);

                    b.Property<long>("Ean");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<string>("FirstName")
                        .IsRequired()
                        .HasMaxLength(30);

                    b.Property<bool>("Foreigner");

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

            // Ids for PhaseClass are supplied by the application, not by SQL Server.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PhaseClass", b =>
                {
                    b.Property<int>("Id");

                    b.Property<string>("Description");

                    b.Property<string>("DescriptionEn");

                    // The Qualify and QualifyFrom texts come in paired English variants and have
                    // no length limit.
                    b.Property<string>("Qualify");

                    b.Property<string>("QualifyEn");

                    b.Property<string>("QualifyFrom");

                    b.Property<string>("QualifyFromEn");

                    b.HasKey("Id");

                    b.ToTable("PhaseClass");
                });

            // The Id is both the key and the foreign key to Discipline, through the one-to-one
            // relationship configured below. A declaration row therefore carries the same Id as
            // its discipline, and a discipline can have at most one declaration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.Property<int>("Id");

                    // Twenty non-nullable decimal heights. They are listed in text order, so
                    // Height10 follows Height1; that order has no effect on what each column
                    // holds.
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

            // AdvanceDisciplineId is a plain int with no relationship in this model. Only
            // QualificationSettingsId is tied to another table.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("AdvanceDisciplineId");

                    b.Property<int>("MaximumAthletes");

                    // Order and Performance are nullable, so a definition may set either one, both
                    // or neither.
                    b.Property<int?>("Order");

                    b.Property<decimal?>("Performance");

                    b.Property<int>("QualificationSettingsId");

                    b.HasKey("Id");

                    b.HasIndex("QualificationSettingsId");

                    b.ToTable("QualificationDefinition");
                });

            // Of the four ids, only RaceId is tied to a table. CategoryClassId, DisciplineClassId
            // and PhaseClassId are plain integers the database does not check.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("DisciplineClassId");

                    b.Property<int>("PhaseClassId");

                    b.Property<int>("RaceId");

                    b.HasKey("Id");

                    b.HasIndex("RaceId");

                    b.ToTable("QualificationSettings");
                });

            // Race is the root that disciplines, qualification settings, score configurations,
            // total score groups and its single RaceSetting hang from.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int?>("CertifiedCamera");

                    b.Property<int?>("CertifiedWindspeedJumps");

                    b.Property<int?>("CertifiedWindspeedRuns");

                    // The referee is held both as free text here and as the nullable
                    // ChiefRefereeId that Up adds.
                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<int?>("ChiefRefereeId");

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

                    // The database holds the default of false. Entity Framework leaves the column
                    // out of an INSERT when the value is the type default, so the database default
                    // fills it. In either case a new race starts as not deleted and not a
                    // statistic.
                    b.Property<bool>("IsDeleted")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    b.Property<bool>("IsStatistic")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    b.Property<string>("Note")
                        .HasMaxLength(1000);

                    // OpenDate is required while CloseDate and both registration dates may be
                    // null.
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

                    // Title and Venue are the only required text columns of Race.
                    b.Property<string>("Title")
                        .IsRequired()
                        .HasMaxLength(150);

                    b.Property<string>("Venue")
                        .IsRequired()
                        .HasMaxLength(100);

                    b.HasKey("Id");

                    b.ToTable("Races");
                });

            // The Id is shared with Race through the one-to-one relationship below. It is neither
            // generated nor independent, so a setting row carries its race's Id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.Property<int>("ScoreResolverType");

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            // Each registration belongs to one discipline and may have at most one Result, which
            // shares its Id.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

                    // PersonalBest and SeasonBest have no length limit and map to nvarchar(max).
                    b.Property<string>("PersonalBest");

                    // RelayTeamLabel and Team hold at most one character each.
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

            // Links registrations to participants, with an Order value kept for each link.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    // The composite key lets a participant appear on a given registration only
                    // once. Its leading RegistrationId column serves lookups by registration,
                    // which is why only ParticipantId gets its own index below.
                    b.HasKey("RegistrationId", "ParticipantId");

                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            // The Id is the owning Registration's Id, through the one-to-one relationship below,
            // so it is not generated here.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    // The nullable Date column that Up adds.
                    b.Property<DateTime?>("Date");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderAdvance");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    b.Property<string>("Qualify")
                        .HasMaxLength(3);

                    // Explicit type decimal(18, 3) keeps three decimal places, so a value such as
                    // 0.145 is stored as written. It leaves up to fifteen digits before the
                    // decimal point.
                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");

                    b.Property<string>("Record");

                    // The database default is 0, so a row inserted without an explicit ResultType,
                    // or with the int default 0, reads 0.
                    b.Property<int>("ResultType")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(0);

                    b.Property<decimal?>("Score");

                    b.Property<bool>("WithCamera");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // Both foreign key columns are indexed. The CategoryClassId index and its relationship
            // are the ones that Up creates on the existing table.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("RaceId");

                    b.Property<string>("Value")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.HasIndex("CategoryClassId");

                    b.HasIndex("RaceId");

                    b.ToTable("ScoreConfiguration");
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Stash", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Key is required and limited to 16 characters. No unique index is defined, so
                    // the database does not stop two rows from sharing a key.
                    b.Property<string>("Key")
                        .IsRequired()
                        .HasMaxLength(16);

                    b.Property<string>("Value")
                        .HasMaxLength(2000);

                    b.HasKey("Id");

                    b.ToTable("Stash");
                });

            // Matches the table that Up creates: an identity key and an indexed RaceId.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroup", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("RaceId");

                    b.HasKey("Id");

                    b.HasIndex("RaceId");

                    b.ToTable("TotalScoreCategoryGroup");
                });

            // Matches the join table from Up: composite key, with a separate index on the second
            // column.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroupCategoryClass", b =>
                {
                    b.Property<int>("TotalScoreCategoryGroupId");

                    b.Property<int>("CategoryClassId");

                    b.HasKey("TotalScoreCategoryGroupId", "CategoryClassId");

                    b.HasIndex("CategoryClassId");

                    b.ToTable("TotalScoreCategoryGroupCategoryClass");
                });

            // Each Track row belongs to one ApplicationSettings row, and its ApplicationSettingsId
            // is indexed for that link.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("ApplicationSettingsId");

                    b.Property<int>("Order");

                    b.Property<int>("TrackNumber");

                    b.Property<int>("TrackType");

                    b.HasKey("Id");

                    b.HasIndex("ApplicationSettingsId");

                    b.ToTable("Track");
                });

            // Many trials can point at one result through the indexed ResultId.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Trial", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

            // This second set of Entity calls adds relationships to entity types already declared
            // above, and Entity Framework merges them into the same types. Athlete's three foreign
            // key columns match Club's Id, Season and Number in order. For example, a club row
            // with Id 5, Season 3 and Number 12 owns athletes whose ClubId, ClubSeason and
            // ClubNumber are 5, 3 and 12, and deleting that club deletes them.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Club", "Club")
                        .WithMany("Athletes")
                        .HasForeignKey("ClubId", "ClubSeason", "ClubNumber")
                        .HasPrincipalKey("Id", "Season", "Number")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a race, category class, discipline class or phase class cascades to the
            // disciplines that reference it.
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

                    // No delete behaviour is given, so Entity Framework's default for an optional
                    // relationship applies and the database does not cascade along this link.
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

            // One-to-one on the shared Id: deleting a discipline deletes its declaration.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.PoleVaultDeclaration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting qualification settings deletes their definitions.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.QualificationSettings", "QualificationSettings")
                        .WithMany("QualificationDefinitions")
                        .HasForeignKey("QualificationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // No navigation name is given on this side, so QualificationSettings has no Race
            // property in the model, while Race keeps a QualificationSettings collection.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationSettings", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race")
                        .WithMany("QualificationSettings")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // RaceSetting's key doubles as its foreign key, so a race has at most one setting row,
            // and that row is removed with the race.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithOne("RaceSetting")
                        .HasForeignKey("PritaRel.Domain.Entities.User.RaceSetting", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a discipline deletes its registrations.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithMany("Registrations")
                        .HasForeignKey("DisciplineId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Removing either a participant or a registration removes their link rows. The other
            // side of each link stays.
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

            // One-to-one on the shared Id: a result exists only with its registration and is
            // deleted along with it.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both relationships cascade, so a score configuration goes away when either its
            // category class or its race is deleted.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.ScoreConfiguration", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("ScoreConfigurations")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("ScoreConfigurations")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Matches the foreign key that Up creates, including the cascade from Races.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroup", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("TotalScoreCategoryGroups")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both sides of the join table cascade, as in Up.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroupCategoryClass", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.CategoryClass", "CategoryClass")
                        .WithMany("TotalScoreCategoryGroups")
                        .HasForeignKey("CategoryClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PritaRel.Domain.Entities.User.TotalScoreCategoryGroup", "TotalScoreCategoryGroup")
                        .WithMany("CategoryClasses")
                        .HasForeignKey("TotalScoreCategoryGroupId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting an ApplicationSettings row deletes its tracks.
            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Closes the cascade chain from a race: deleting a race removes its disciplines, their
            // registrations, each registration's result with the same Id, and that result's
            // trials. The registrations' participant links go too, while the Participant rows
            // remain.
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
