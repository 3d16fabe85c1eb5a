namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Participant of a registration. Order is 0 for a single entry and the leg (1, 2, ...) in a
    /// relay.
    /// </summary>
    public class RegistrationParticipant
    {
        public int RegistrationId { get; set; }
        public Registration Registration { get; set; }
        public int ParticipantId { get; set; }
        public Participant Participant { get; set; }
        public int Order { get; set; }
    }
}
