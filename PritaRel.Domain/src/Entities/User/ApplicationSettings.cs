/*
 * Application-wide settings stored as an entity: the season, the tracks, camera type, display and
 * evaluation flags, and the time athletes were last imported.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Database;
using System;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    public class ApplicationSettings : IEntity
    {
        public int Id { get; set; }
        public ICollection<Track> Tracks { get; set; }
        public int Season { get; set; }

        public CameraType CameraType { get; set; }
        public bool AllowSortOutOfCompetition { get; set; }
        public bool DisplayResultReactionTime { get; set; }
        public bool EvaluateRecords { get; set; }
        /// <summary>
        /// Nullable, so a missing import time can be stored.
        /// </summary>
        public DateTime? LastAthletesImport { get; set; }
    }
}
