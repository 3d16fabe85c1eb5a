/*
 * Application settings as they are read, with the record's Id inherited from EntityDto.
 */
using System;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Models;

namespace PritaRel.Application.Services.ApplicationSettingsService.Models
{
    public class ApplicationSettingsDto : EntityDto
    {
        public int Season { get; set; }

        public CameraType CameraType { get; set; }

        public bool AllowSortOutOfCompetition { get; set; }

        public bool DisplayResultReactionTime { get; set; }

        public bool EvaluateRecords { get; set; }

        /// <summary>
        /// Null when no athlete import has been recorded.
        /// </summary>
        public DateTime? LastAthletesImport { get; set; }
    }
}
