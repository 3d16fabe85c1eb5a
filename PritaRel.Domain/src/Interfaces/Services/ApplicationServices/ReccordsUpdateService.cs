namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
}
