/*
 * Declares a lookup of one named property of a named WMI class, returned as a string.
 */
namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface IComputerManagementProperties
    {
        string GetProperty(string wmiClass, string wmiPropertyName);
    }
}
