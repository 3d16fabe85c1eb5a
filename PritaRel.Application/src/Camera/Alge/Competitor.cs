/*
 * One competitor row in the camera XML. It is shared by heats, reaction-time lists and heat
 * results. Every field, including times, ranks and lane, is kept as a raw attribute string, and
 * nothing here parses or validates it.
 */
using System;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    [Serializable]
    public class Competitor
    {
        [XmlAttribute] public string Bib { get; set; }
        [XmlAttribute] public string Rank { get; set; }
        [XmlAttribute] public string Runtime { get; set; }
        [XmlAttribute] public string RuntimeFullPrecision { get; set; }
        [XmlAttribute] public string Reactiontime { get; set; }
        [XmlAttribute] public string Lane { get; set; }
        [XmlAttribute] public string Starttime { get; set; }
        [XmlAttribute] public string Lastname { get; set; }
        [XmlAttribute] public string Firstname { get; set; }
        [XmlAttribute] public string Nation { get; set; }
        [XmlAttribute] public string Club { get; set; }
        [XmlAttribute] public string Code { get; set; }
        [XmlAttribute] public string Gender { get; set; }
        [XmlAttribute] public string City { get; set; }
        [XmlAttribute] public string Team { get; set; }
        [XmlAttribute] public string Class { get; set; }
        /// <summary>
        /// State and Disqualification start as empty strings rather than null. XmlSerializer writes
        /// them as empty attributes instead of omitting them, and they stay empty when the
        /// attribute is missing on read.
        /// </summary>
        [XmlAttribute] public string State { get; set; } = string.Empty;
        [XmlAttribute] public string Disqualification { get; set; } = string.Empty;
    }
}
