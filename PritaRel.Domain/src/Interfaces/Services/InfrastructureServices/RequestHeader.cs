namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    /// <summary>
    /// A header sent with a request.
    /// </summary>
    public class RequestHeader
    {
        public string Name { get; }
        public string Value { get; }

        public RequestHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
