/*
 * Describes one scheduled start for a discipline and category class, with an optional phase class,
 * the phase order as text and a pole vault declaration import.
 */
using System;
using PritaRel.Domain.Models;

namespace PritaRel.Application.WebServices.Models
{
    internal class TimeScheduleOutput
    {
        public int DisciplineClassId { get; set; }

        public int CategoryClassId { get; set; }

        public int? PhaseClassId { get; set; }
        
        public string PhaseOrder { get; set; }
        
        public DateTime Start { get; set; }
        
        public PoleVaultDeclarationImport PoleVaultDeclaration { get; set; }
    }
}
