namespace PritaRel.Domain.Application
{
    /// <summary>
    /// The person a licence is registered to.
    /// </summary>
    public class LicenseData
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }
}
