namespace PritaRel.Domain.Values
{
    /// <summary>
    /// Qualification mark of a result, stored as text of at most three characters: "Q" for a
    /// qualifier by place in the heat or by the performance, "q" for a qualifier by the overall
    /// order, optionally followed by the letter of the phase it belongs to ("QA", "qB"). A tied
    /// group that passes the maximum is marked with a trailing "*" ("q*", "qA*").
    /// </summary>
    public class QualifyValueObject
    {
        private const string TieMark = "*";

        private readonly string _value;

        public QualifyValueObject(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Copies the mark and sets whether it belongs to a tied group past the maximum.
        /// </summary>
        public QualifyValueObject(QualifyValueObject qualify, bool isTie)
        {
            var value = qualify?.GetValue() ?? string.Empty;

            if (value.EndsWith(TieMark))
            {
                value = value.Substring(0, value.Length - TieMark.Length);
            }

            _value = isTie ? value + TieMark : value;
        }

        /// <summary>
        /// Phase letter of the mark ("A" for "QA" or "qA*"), null when the mark has none.
        /// </summary>
        public string Phase
        {
            get
            {
                var value = (_value ?? string.Empty).Replace(TieMark, string.Empty);
                return value.Length > 1 ? value.Substring(1) : null;
            }
        }

        public string GetValue()
        {
            return _value;
        }

        public static bool IsNullOrEmpty(QualifyValueObject qualify)
        {
            return qualify == null || string.IsNullOrEmpty(qualify.GetValue());
        }

        public override bool Equals(object obj)
        {
            return obj is QualifyValueObject other && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value?.GetHashCode() ?? 0;
        }
    }
}
