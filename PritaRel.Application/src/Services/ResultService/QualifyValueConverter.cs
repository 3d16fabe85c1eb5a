/*
 * Lets AutoMapper turn a plain string member into a QualifyValueObject by passing the string
 * straight to that type's constructor.
 */
using PritaRel.Application.Services.DelegateService.Models;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Values;
using AutoMapper;
using System;

namespace PritaRel.Application.Services.ResultService
{
    public class QualifyValueConverter : IValueConverter<string, QualifyValueObject>
    {
        public QualifyValueObject Convert(string sourceMember, ResolutionContext context)
            => new QualifyValueObject(sourceMember);
    }
}
