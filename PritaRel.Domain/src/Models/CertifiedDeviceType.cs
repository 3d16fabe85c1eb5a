/*
 * Lists certified device kinds, with explicit values starting at 1.
 */
namespace PritaRel.Domain.Models
{
    public enum CertifiedDeviceType
    {
        Camera = 1,
        Windspeed = 2
    }
}
