namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    /// <summary>
    /// Controls the enable/disable state of results auto-send.
    /// </summary>
    public interface IAutoSendResultsService : ISingletonDependency
    {
        /// <summary>
        /// Enables or disables results auto-send.
        /// </summary>
        /// <param name="enabled">
        /// <see langword="true"/> enables auto-send; <see langword="false"/> disables it.
        /// </param>
        void SetAutoSendResultsEnabled(bool enabled);

        /// <summary>
        /// Gets the current auto-send state.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> when auto-send is enabled; otherwise <see langword="false"/>.
        /// </returns>
        bool GetAutoSendResultsEnabled();
    }
}
