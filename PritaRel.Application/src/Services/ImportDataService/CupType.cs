/*
 * Internal enum that tells the two cup kinds in data import apart.
 */
namespace PritaRel.Application.Services.ImportDataService
{
    internal enum CupType
    {
        RadioCup,
        IntermediateSchoolCup
    }
}
