/*
 * Declares one synchronous call that returns a hardware identifier as a string.
 */
namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface IHardwareIdProvider
    {
        string GetHardwareId();
    }
}
