/*
 * Holds string keys for translated text, grouped by the import service they label. Each key is its
 * field name in upper snake case, e.g. ImportDataServiceDownloadingData maps to
 * IMPORT_DATA_SERVICE_DOWNLOADING_DATA. A new entry needs a key that matches a row in the
 * translation table.
 */
namespace PritaRel.Application.Localization
{
    using System;

    /// <summary>
    /// Используются чтобы получить тектовое значение по идентификатору.
    /// </summary>
    static class LocalizationStrings
    {
        /// <summary>
        /// Все значения являеются идентификаторами текста из таблицы текстовых строк с переводами.
        /// </summary>
        public static String ImportDataServiceDownloadingData = "IMPORT_DATA_SERVICE_DOWNLOADING_DATA";
        /// <summary>
        /// Progress keys for the data import. They cover athletes, the search index, registrations
        /// with their unregistered, radio cup and school cup variants, and season bests.
        /// </summary>
        public static String ImportDataServiceCreatingAthletes = "IMPORT_DATA_SERVICE_CREATING_ATHLETES";
        public static String ImportDataServiceImportingAthletes = "IMPORT_DATA_SERVICE_IMPORTING_ATHLETES";
        public static String ImportDataServiceUpdatingSearchIndex = "IMPORT_DATA_SERVICE_UPDATING_SEARCH_INDEX";
        public static String ImportDataServiceImportingRegistrations = "IMPORT_DATA_SERVICE_IMPORTING_REGISTRATIONS";
        public static String ImportDataServiceImportingRegistrationsUnregistered = "IMPORT_DATA_SERVICE_IMPORTING_REGISTRATIONS_UNREGISTERED";
        public static String ImportDataServiceImportingRegistrationsRadioCup = "IMPORT_DATA_SERVICE_IMPORTING_REGISTRATIONS_RADIO_CUP";
        public static String ImportDataServiceImportingRegistrationsSchoolCup = "IMPORT_DATA_SERVICE_IMPORTING_REGISTRATIONS_SCHOOL_CUP";
        public static String ImportDataServiceUpdatingSeasonBests = "IMPORT_DATA_SERVICE_UPDATING_SEASON_BESTS";

        /// <summary>
        /// Keys for race import steps. The last two are worded as problems rather than progress
        /// steps: a relay registration in a non-relay discipline, and a registered athlete that
        /// cannot be found.
        /// </summary>
        public static String RaceImportServiceRemovingPreviousRegistrations = "RACE_IMPORT_SERVICE_REMOVING_PREVIOUS_REGISTRATIONS";
        public static String RaceImportServiceCreatingDisciplines = "RACE_IMPORT_SERVICE_CREATING_DISCIPLINES";
        public static String RaceImportServiceCreatingRegistrations = "RACE_IMPORT_SERVICE_CREATING_REGISTRATIONS";
        public static String RaceImportServiceCreatingUnregisteredClubs = "RACE_IMPORT_SERVICE_CREATING_UNREGISTERED_CLUBS";
        public static String RaceImportServiceCreatingRegistrationsUnregistered = "RACE_IMPORT_SERVICE_CREATING_REGISTRATIONS_UNREGISTERED";
        public static String RaceImportServiceRelayRegistrationInNonRelayDiscipline = "RACE_IMPORT_SERVICE_RELAY_REGISTRATION_IN_NON_RELAY_DISCIPLINE";
        public static String RaceImportServiceRegisteredAthleteNotFound = "RACE_IMPORT_SERVICE_REGISTERED_ATHLETE_NOT_FOUND";

        /// <summary>
        /// Import key for statistic results. It sits apart from the other IMPORT_DATA_SERVICE keys
        /// but uses the same prefix.
        /// </summary>
        public static String ImportDataServiceImportingStatisticResults = "IMPORT_DATA_SERVICE_IMPORTING_STATISTIC_RESULTS";

        /// <summary>
        /// Key with no service prefix, for checking athlete data changes since the previous import.
        /// </summary>
        public static String VerifyAthleteDataChangesFromLastImport = "VERIFY_ATHLETE_DATA_CHANGES_FROM_LAST_IMPORT";
    }
}
