/*
 * Plain data shapes for camera export and import. An export holds a discipline with pairs of
 * registration and participant. An import holds a discipline id, an optional wind and one row per
 * competitor with place, track, bib, an optional time and a result type.
 */
using System;
using System.Collections.Generic;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Interfaces
{
    internal class CameraRegistrationParticipantPair
    {
        public Registration Registration { get; set; }
        public Participant Participant { get; set; }
    }
    internal class CameraDisciplineExport
    {
        public Discipline Discipline { get; set; }
        public IEnumerable<CameraRegistrationParticipantPair> Registrations { get; set; }
    }

    public class CameraResultImport
    {
        public int Place { get; set; }
        public int Track { get; set; }
        public int Bib { get; set; }
        public TimeSpan? BestResult { get; set; }
        public ResultType ResultType { get; set; }
    }

    /// <summary>
    /// Internal, like both export types, so only this assembly can build or read it; only
    /// CameraResultImport is public.
    /// </summary>
    internal class CameraDisciplineImport
    {
        public int DisciplineId { get; set; }
        public decimal? Wind { get; set; }
        public IEnumerable<CameraResultImport> CameraImportData { get; set; }
    }
}
