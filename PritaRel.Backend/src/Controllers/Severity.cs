/*
 * Severity levels numbered from 1: Info 1, Warning 2, Error 3.
 */
namespace PritaRel.Backend.Controllers
{
    public enum Severity
    {
        Info = 1, Warning, Error
    }
}
