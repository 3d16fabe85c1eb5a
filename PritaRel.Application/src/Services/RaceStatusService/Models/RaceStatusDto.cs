/*
 * Holds one discipline's status row: its schedule, the send, results and photo-finish state
 * reported remotely, and whether a local photo-finish file exists for its camera.
 */
using System;

namespace PritaRel.Application.Services.RaceStatusService.Models
{
    public class RaceStatusDto
    {
        public int DisciplineId { get; set; }
        public bool IsRun { get; set; }
        public int Day { get; set; }
        public DateTime Start { get; set; }
        public DateTime? LastSendTime { get; set; }
        public bool ResultsReceived { get; set; }
        public bool PhotoFinishReceived { get; set; }
        public string DisciplineDescription { get; set; }
        public int? CameraId { get; set; }
        public bool PhotoFinishExists { get; set; }
        public DateTime? PhotoFinishCreatedTime { get; set; }
    }
}
