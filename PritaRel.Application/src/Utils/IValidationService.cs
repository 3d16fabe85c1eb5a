/*
 * Contract that checks whether a country value, given as a string, is valid and returns a boolean.
 */
namespace PritaRel.Application.Utils
{
    using PritaRel.Domain.Interfaces;

    public interface IValidationService : IApplicationService
    {
        bool IsCountryValid(string value);
    }
}
