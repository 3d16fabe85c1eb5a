using System;
using PritaRel.Infrastructure.Database.User.Mssql;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace PritaRel.Infrastructure.Database.User.Mssql.Migrations
{
    [DbContext(typeof(MssqlUserDatabaseContext))]
    [Migration("20231122212520_ScoreConfigurationValueLength")]
    partial class ScoreConfigurationValueLength
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.1-servicing-10028")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            modelBuilder.Entity("PritaRel.Domain.Entities.User.ApplicationSettings", b =>
                {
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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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
                        .HasMaxLength(90);

                    b.Property<bool>("Foreigner");

                    b.Property<string>("LastName")
                        .IsRequired()
                        .HasMaxLength(60);

                    b.Property<byte>("Sex");

                    b.Property<bool>("TransferDeleted");

                    b.Property<string>("ZipCode")
                        .HasMaxLength(6);

                    b.HasKey("Id");

                    b.HasIndex("ClubId", "ClubSeason", "ClubNumber");

                    b.ToTable("Athlete");
                });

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Club", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Discipline", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int?>("CameraId");

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("Day");

                    b.Property<int>("DisciplineClassId");

                    b.Property<Guid>("Guid");

                    b.Property<bool>("IsOfficialRegistrations");

                    b.Property<bool>("IsOfficialResults");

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
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Address")
                        .HasMaxLength(30);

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
                        .HasMaxLength(90);

                    b.Property<bool>("Foreigner");

                    b.Property<bool>("IsHost");

                    b.Property<string>("LastName")
                        .IsRequired()
                        .HasMaxLength(60);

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("AdvanceDisciplineId");

                    b.Property<int>("MaximumAthletes");

                    b.Property<int?>("Order");

                    b.Property<decimal?>("Performance");

                    b.Property<int>("QualificationSettingsId");

                    b.HasKey("Id");

                    b.HasIndex("QualificationSettingsId");

                    b.ToTable("QualificationDefinition");
                });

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Race", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int?>("CertifiedCamera");

                    b.Property<int?>("CertifiedWindspeedJumps");

                    b.Property<int?>("CertifiedWindspeedRuns");

                    b.Property<string>("ChiefReferee")
                        .HasMaxLength(256);

                    b.Property<int?>("ChiefRefereeId");

                    b.Property<DateTime?>("CloseDate");

                    b.Property<int?>("ExternalDatabaseId");

                    b.Property<bool>("IsActive");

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
                    b.Property<int>("Id");

                    b.Property<int>("RaceType");

                    b.Property<int>("ScoreResolverType");

                    b.HasKey("Id");

                    b.ToTable("RaceSettings");
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("DisciplineId");

                    b.Property<bool>("OutOfCompetition");

                    b.Property<string>("PersonalBest");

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RegistrationParticipant", b =>
                {
                    b.Property<int>("RegistrationId");

                    b.Property<int>("ParticipantId");

                    b.Property<int>("Order");

                    b.HasKey("RegistrationId", "ParticipantId");

                    b.HasIndex("ParticipantId");

                    b.ToTable("RegistrationParticipant");
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.Property<int>("Id");

                    b.Property<decimal?>("BestResult");

                    b.Property<decimal?>("BestWind");

                    b.Property<DateTime?>("Date");

                    b.Property<int?>("Order");

                    b.Property<int?>("OrderAdvance");

                    b.Property<int?>("OrderHelp");

                    b.Property<int?>("OrderInternal");

                    b.Property<string>("Qualify")
                        .HasMaxLength(3);

                    b.Property<decimal?>("ReactionTime")
                        .HasColumnType("decimal(18, 3)");

                    b.Property<string>("Record");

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
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("CategoryClassId");

                    b.Property<int>("RaceId");

                    b.Property<string>("Value")
                        .HasMaxLength(2024);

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

                    b.Property<string>("Key")
                        .IsRequired()
                        .HasMaxLength(16);

                    b.Property<string>("Value")
                        .HasMaxLength(2000);

                    b.HasKey("Id");

                    b.ToTable("Stash");
                });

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroupCategoryClass", b =>
                {
                    b.Property<int>("TotalScoreCategoryGroupId");

                    b.Property<int>("CategoryClassId");

                    b.HasKey("TotalScoreCategoryGroupId", "CategoryClassId");

                    b.HasIndex("CategoryClassId");

                    b.ToTable("TotalScoreCategoryGroupCategoryClass");
                });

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Athlete", b =>
                {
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
                    b.HasOne("PritaRel.Domain.Entities.User.Discipline", "Discipline")
                        .WithOne("PoleVaultDeclaration")
                        .HasForeignKey("PritaRel.Domain.Entities.User.PoleVaultDeclaration", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationDefinition", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.QualificationSettings", "QualificationSettings")
                        .WithMany("QualificationDefinitions")
                        .HasForeignKey("QualificationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.QualificationSettings", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race")
                        .WithMany("QualificationSettings")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.RaceSetting", b =>
                {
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

                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithMany("RegistrationParticipants")
                        .HasForeignKey("RegistrationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Result", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Registration", "Registration")
                        .WithOne("Result")
                        .HasForeignKey("PritaRel.Domain.Entities.User.Result", "Id")
                        .OnDelete(DeleteBehavior.Cascade);
                });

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.TotalScoreCategoryGroup", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.Race", "Race")
                        .WithMany("TotalScoreCategoryGroups")
                        .HasForeignKey("RaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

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

            modelBuilder.Entity("PritaRel.Domain.Entities.User.Track", b =>
                {
                    b.HasOne("PritaRel.Domain.Entities.User.ApplicationSettings", "ApplicationSettings")
                        .WithMany("Tracks")
                        .HasForeignKey("ApplicationSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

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
