namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    /// <summary>
    /// A parameter sent in the query string of a request.
    /// </summary>
    public class RequestParameter
    {
        public string Name { get; }
        public object Value { get; }

        public RequestParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
