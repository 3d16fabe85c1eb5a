/*
 * Empty marker attribute that can be put on classes or methods and carries no data.
 */
using JetBrains.Annotations;
using System;

namespace PritaRel.Backend.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ExcludeActiveRaceConsistencyCheckAttribute : Attribute
    {
    }
}
