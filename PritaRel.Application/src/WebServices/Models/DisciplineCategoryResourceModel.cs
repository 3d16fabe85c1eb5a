/*
 * Pairs a discipline class id and a category class id with a collection of long Eans values.
 */
using System.Collections.Generic;

namespace PritaRel.Application.WebServices.Models;

public class DisciplineCategoryResourceModel
{
    public int DisciplineClassId { get; set; }
    
    public int CategoryClassId { get; set; }
    
    public IEnumerable<long> Eans { get; set; }    
}
