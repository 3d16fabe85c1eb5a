/*
 * Carries the editable fields of a participant; a null Bib becomes zero when applied, and
 * ClubAbbreviation must be non-null because it is trimmed.
 */
using System;

namespace PritaRel.Application.Services.ParticipantService.Model
{
    public class UpdateParticipantInput
    {
        public int? Bib { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Country { get; set; }
        public string ClubAbbreviation { get; set; }
        public string ClubTitle { get; set; }
    }
}
