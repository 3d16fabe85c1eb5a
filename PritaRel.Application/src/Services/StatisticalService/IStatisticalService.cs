namespace PritaRel.Application.Services.StatisticalService
{
    using PritaRel.Application.Services.StatisticalService.Models;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service for meet statistics.
    /// </summary>
    public interface IStatisticalService : IApplicationService
    {
        /// <summary>
        /// Vrat statistiku poradi oddilu
        /// </summary>
        /// <param name="maxOrder">Maximalne zapocitat vysledky do daneho poradi</param>
        Task<IEnumerable<OrderCountsByClubOutput>> GetOrderCountsByClubAsync(int maxOrder);

        /// <summary>
        /// Vrátí přehlednou statistiku o celém závodě
        /// </summary>
        Task<StatisticalOverviewDto> GetStatisticalOverviewAsync();

        /// <summary>
        /// Vrací přehled o vítězích nejvýznamnějších kategorií.
        /// </summary>
        Task<IEnumerable<DisciplineVinnersDto>> GetWinnersAsync();
    }
}
