namespace PritaRel.Application.Utils
{
    using PritaRel.Domain.Interfaces;

    /// <summary>
    /// Application service validating country codes against the IOC country list.
    /// </summary>
    public interface IIocValidationService : IApplicationService
    {
        /// <summary>
        /// Checks whether the value is a known IOC country code.
        /// </summary>
        bool IsCountryValid(string value);
    }
}
