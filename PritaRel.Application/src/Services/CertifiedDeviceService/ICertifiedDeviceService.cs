namespace PritaRel.Application.Services.CertifiedDeviceService
{
    using PritaRel.Domain.Interfaces;
    using PritaRel.Domain.Models;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service listing certified devices, split into devices usable as a timing camera
    /// and as a wind gauge.
    /// </summary>
    public interface ICertifiedDeviceService : IApplicationService
    {
        /// <summary>
        /// Vrati seznam certifikovanych zarizeni, které je možné použít jako fotocelulu
        /// </summary>
        Task<IEnumerable<CertifiedDevice>> GetCameraCertifiedDevicesAsync();

        /// <summary>
        /// Vrati seznam certifikovanych zarizeni, které je možné použít jako anemometr
        /// </summary>
        Task<IEnumerable<CertifiedDevice>> GetWindspeedCertifiedDevicesAsync();
    }
}
