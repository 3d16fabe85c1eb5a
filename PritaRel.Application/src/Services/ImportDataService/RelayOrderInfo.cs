/*
 * Groups a number, an order value and a relay team label.
 */
namespace PritaRel.Application.Services.ImportDataService
{
    internal class RelayOrderInfo
    {
        public int Number { get; set; }

        public int Order { get; set; }

        public string RelayTeamLabel { get; set; }
    }
}
