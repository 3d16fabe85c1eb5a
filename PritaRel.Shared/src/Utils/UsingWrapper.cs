using System;

namespace PritaRel.Shared.Utils
{
    /// <summary>
    /// Runs the given action when disposed, so a using block can end with it.
    /// </summary>
    public class UsingWrapper : IDisposable
    {
        private readonly Action _onExit;

        public UsingWrapper(Action onExit)
        {
            _onExit = onExit;
        }

        public void Dispose()
        {
            _onExit();
        }
    }
}
