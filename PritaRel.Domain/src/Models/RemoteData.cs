using System;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Models
{
    /// <summary>
    /// A race of the season as the federation database lists it; Id is the federation's race id.
    /// </summary>
    public class RemoteRace
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Venue { get; set; }
        public string Organiser { get; set; }
        public DateTime OpenDate { get; set; }
        public DateTime? CloseDate { get; set; }
        public DateTime? RegistrationOpenDate { get; set; }
        public DateTime? RegistrationCloseDate { get; set; }
        public int Season { get; set; }
        public SeasonType SeasonType { get; set; }
        public int? RaceType { get; set; }
        public string RaceTypeDescription { get; set; }
        public string Note { get; set; }
        public string RaceDirector { get; set; }
        public string ChiefReferee { get; set; }
        public int? ChiefRefereeId { get; set; }
        public string TechnicalDelegate { get; set; }
        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// The hurdle height of a discipline class in a category class for a season type.
    /// </summary>
    public class RemoteHurdle
    {
        public int CategoryClassId { get; set; }
        public int DisciplineClassId { get; set; }
        public int Height { get; set; }
        public SeasonType SeasonType { get; set; }
    }

    /// <summary>
    /// A club of the season in the federation database; Id is the federation's club id and the
    /// season comes as text.
    /// </summary>
    public class RemoteClub
    {
        public int Id { get; set; }
        public string Season { get; set; }
        public int ClubNumber { get; set; }
        public string Abbreviation { get; set; }
        public string Title { get; set; }
        public string Country { get; set; }
    }

    /// <summary>
    /// An athlete of the federation database. Id is the federation's athlete id, Sex is "M" or
    /// "F", and the club is given by its number and season (as text).
    /// </summary>
    public class RemoteAthlete
    {
        public int Id { get; set; }
        public long Ean { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Sex { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public bool Foreigner { get; set; }
        public int ClubNumber { get; set; }
        public string ClubSeason { get; set; }
        /// <summary>
        /// Number of the club that hosts the athlete, if any.
        /// </summary>
        public int? ClubNumberHost { get; set; }
        public bool TransferDeleted { get; set; }
    }

    /// <summary>
    /// A registration of an athlete of the federation database to a race. Bib comes as text, and
    /// RelayOrder ("relay number/running order", e.g. "1/2") is set for relay members.
    /// </summary>
    public class RemoteRegistration
    {
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int AthleteId { get; set; }
        public int ClubId { get; set; }
        public string Bib { get; set; }
        public bool IsGuest { get; set; }
        public string SeasonBest { get; set; }
        public string PersonalBest { get; set; }
        public string Team { get; set; }
        public bool OutOfCompetition { get; set; }
        public string RelayOrder { get; set; }
    }

    /// <summary>
    /// A registration of a person who is not in the federation database (cup entries): the person
    /// is given by name, birth date and club title.
    /// </summary>
    public class RemoteUnlistedRegistration
    {
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int? Bib { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Country { get; set; }
        public string Club { get; set; }
        public string SeasonBest { get; set; }
        public string Team { get; set; }
        public bool OutOfCompetition { get; set; }
        public string RelayOrder { get; set; }
    }

    /// <summary>
    /// Answer to whether the federation's athletes changed since a given time.
    /// </summary>
    public class AthletesChangesCheckResult
    {
        public bool Changed { get; set; }
    }

    /// <summary>
    /// A timing camera or wind gauge certified by the federation; Id is what a race stores.
    /// </summary>
    public class CertifiedDevice
    {
        public int Id { get; set; }
        public CertifiedDeviceType DeviceType { get; set; }
        public string Owner { get; set; }
        public DateTime ValidTo { get; set; }
    }
}
