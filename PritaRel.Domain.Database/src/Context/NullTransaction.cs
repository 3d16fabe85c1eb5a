/*
 * Returned for nested BeginTransaction calls, and disposing it leaves the open transaction
 * untouched.
 */
using System;

namespace PritaRel.Domain.Database.Context
{
    internal class NullTransaction : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
