/*
 * Pairs a typed value with its display text, the form used for report parameter choices.
 */
namespace PritaRel.Infrastructure.Reporting.Designer
{
    public class ReportParameterValue<T>
    {
        public ReportParameterValue(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public string Text { get; set; }

        public T Value { get; set; }
    }
}
