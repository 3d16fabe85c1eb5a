using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.System
{
    /// <summary>
    /// Registered licence of this installation: the licence as received (base64 of the licence
    /// JSON) and the hardware id it was registered on.
    /// </summary>
    public class ProductRegistration : IEntity
    {
        public int Id { get; set; }
        public string LicenseRaw { get; set; }
        public string RegisteredHardwareId { get; set; }
    }
}
