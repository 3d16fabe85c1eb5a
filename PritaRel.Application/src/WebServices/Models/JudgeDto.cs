/*
 * Transfer shape for a judge, holding its numeric id and its name.
 */
namespace PritaRel.Application.WebServices.Models;

public class JudgeDto
{
    public int Id { get; set; }

    public string Name { get; set; }
}
