/*
 * Pairs a discipline's title with its sequence of ResultDto entries, returned as one block of
 * statistical output.
 */
using PritaRel.Application.Services.ResultService.Models;
using AutoMapper;
using System.Collections.Generic;
using PritaRel.Domain.Entities.User;
using System.Linq.Expressions;

namespace PritaRel.Application.Services.StatisticalService.Models
{
    public class DisciplineVinnersDto
    {
        public string DisciplineTitle { get; set; }

        public IEnumerable<ResultDto> Results { get; set; }
    }
}
