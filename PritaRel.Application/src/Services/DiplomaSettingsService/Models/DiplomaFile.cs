/*
 * Describes one diploma HTML file: its name, its location and whether it is active.
 */
using System;

namespace PritaRel.Application.Services.DiplomaSettingsService.Models
{
    public class DiplomaFile
    {
        public string Name { get; set; }
        public Uri Path { get; set; }
        public bool IsActive { get; set; }
    }
}
