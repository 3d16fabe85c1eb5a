/*
 * The settings fields a client may write. It has no Id; the service maps it onto the single loaded
 * settings entity.
 */
using System;
using PritaRel.Domain.Enums;

namespace PritaRel.Application.Services.ApplicationSettingsService.Models
{
    public class ApplicationSettingsUpdateDto
    {
        public int Season { get; set; }

        public CameraType CameraType { get; set; }

        public bool AllowSortOutOfCompetition { get; set; }

        public bool DisplayResultReactionTime { get; set; }

        public bool EvaluateRecords { get; set; }

        public DateTime? LastAthletesImport { get; set; }
    }
}
