/*
 * Builds the test inputs by string concatenation, without escaping, so arguments must be plain
 * text. Dosering sets the 2010-04-01 namespace as the default, and the children written inside it
 * inherit it, matching the names that the typed properties look up, while Doseringer stays in no
 * namespace.
 */
namespace DoseConverter.Tests
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Alvitia.DoseConverter.DataModel;
    using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;

    /// <summary>
    /// Builds small dosing documents in the 2010-04-01 format for the tests.
    /// </summary>
    internal static class DosingXml
    {
        /// <summary>
        /// Time range code 1 with GisEksakt false; Kveld below is code 5.
        /// </summary>
        public const string Morgen = "<Tidsomrade V=\"1\" DN=\"Morgen\"/><GisEksakt>false</GisEksakt>";
        public const string Kveld = "<Tidsomrade V=\"5\" DN=\"Kveld\"/><GisEksakt>false</GisEksakt>";
        /// <summary>
        /// One day, in the unit code "d" that CodingSystems.TimeUnit.Day holds.
        /// </summary>
        public const string Daily = "<Intervall V=\"1\" U=\"d\"/>";

        /// <summary>
        /// Children appear in this order: Mengde, Intervall, time, FastDose. Passing "" as
        /// intervall drops it, as the weekday and cycle tests do; Dose(Morgen) gives 1 tablett
        /// morgen daily.
        /// </summary>
        public static string Dose(string when, string intervall = Daily, string fastDose = "", string mengde = "1")
        {
            return "<DoseFastTidspunkt><Mengde V=\"" + mengde + "\" U=\"tablett\"/>" + intervall + when + fastDose + "</DoseFastTidspunkt>";
        }

        /// <summary>
        /// V and DN both get the day name, and days keep the given order, which FastDose.Equals
        /// compares.
        /// </summary>
        public static string Weekdays(params string[] days)
        {
            string fastDose = "<FastDose>";
            foreach (string day in days)
            {
                fastDose += "<FasteUkedager V=\"" + day + "\" DN=\"" + day + "\"/>";
            }
            return fastDose + "</FastDose>";
        }

        public static string Regel(string doseresEtter)
        {
            return "<Doseringsregel><DoseresEtter V=\"" + doseresEtter + "\" DN=\"Regel\"/></Doseringsregel>";
        }

        /// <summary>
        /// A dosering from start to end (either may be null) with the given rule and time points.
        /// </summary>
        public static string Dosering(string start, string end, params string[] content)
        {
            // A null start or end leaves that element out, which the tests use to build periods
            // without a start.
            return "<Dosering xmlns=\"http://www.kith.no/xmlstds/eresept/forskrivning/2010-04-01\">"
                + (start == null ? "" : "<Starttidspunkt V=\"" + start + "\"/>")
                + (end == null ? "" : "<Sluttidspunkt V=\"" + end + "\"/>")
                + string.Concat(content) + "</Dosering>";
        }

        public static string Doseringer(params string[] doserings)
        {
            return "<Doseringer>" + string.Concat(doserings) + "</Doseringer>";
        }

        public static IList<Dosering> List(params string[] doserings)
        {
            // Parses the text and returns typed views whose elements stay children of the parsed
            // Doseringer root.
            return ((Doseringer)XElement.Parse(Doseringer(doserings))).Dosering;
        }

        /// <summary>
        /// The README's example: 1 tablett morgen and 1 tablett kveld, daily from 2020-01-01.
        /// </summary>
        public static readonly string MorgenOgKveld = Dosering("2020-01-01", null, Dose(Morgen), Dose(Kveld));
    }
}
