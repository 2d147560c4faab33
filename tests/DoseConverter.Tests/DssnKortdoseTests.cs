/*
 * Runs DoseConverter.GetDssnKortdose through its string overload, its list overload and its list
 * overload with the AK flag, on documents built by DosingXml. Each test pairs a dosing with the
 * expected result code and, on success, the exact text produced.
 */
namespace DoseConverter.Tests
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Alvitia.DoseConverter;
    using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;
    using Xunit;
    using static DosingXml;

    public class DssnKortdoseTests
    {
        /// <summary>
        /// xUnit makes a new test class instance for each test, so each test gets its own
        /// converter.
        /// </summary>
        private readonly DoseConverter converter = new DoseConverter();

        /// <summary>
        /// Goes through the string overload, so these cases are parsed and validated before
        /// conversion.
        /// </summary>
        private DssnKortdose Convert(params string[] doserings)
        {
            return this.converter.GetDssnKortdose(Doseringer(doserings));
        }

        [Fact]
        public void StringInputIsParsedValidatedAndConverted()
        {
            // An unclosed tag is not well-formed XML.
            Assert.Equal(DssnKortdoseResult.StringToXmlParsingError, this.converter.GetDssnKortdose("<Doseringer>").DssnKortdoseResult);
            // This dosering is well-formed but has no time points, and it is expected to report
            // the same code as malformed XML.
            Assert.Equal(DssnKortdoseResult.StringToXmlParsingError, Convert(Dosering("2020-01-01", null)).DssnKortdoseResult);

            DssnKortdose result = Convert(MorgenOgKveld);
            Assert.Equal(DssnKortdoseResult.Success, result.DssnKortdoseResult);
            // The two time points are joined by "og", and the one-day interval reads "daglig".
            Assert.Equal("1 tablett morgen og 1 tablett kveld daglig", result.Dssn);
        }

        [Fact]
        public void SemanticRulesRejectInvalidDosing()
        {
            // An empty Doseringer root holds no dosering.
            Assert.Equal(DssnKortdoseResult.InvalidDosering, Convert().DssnKortdoseResult);
            Assert.Equal(DssnKortdoseResult.InvalidDosering, Convert(Dosering(null, null, Dose(Morgen))).DssnKortdoseResult);
            // The period 01-01 to 01-10 overlaps the one starting 01-05; it is given second, so
            // the periods are compared in start order rather than input order.
            Assert.Equal(DssnKortdoseResult.SemanticError, Convert(
                Dosering("2020-01-05", null, Dose(Morgen)),
                Dosering("2020-01-01", "2020-01-10", Dose(Morgen))).DssnKortdoseResult);
            // A time range given exactly is rejected.
            Assert.Equal(DssnKortdoseResult.SemanticError, Convert(
                Dosering("2020-01-01", null, Dose("<Tidsomrade V=\"1\" DN=\"Morgen\"/><GisEksakt>true</GisEksakt>"))).DssnKortdoseResult);
            // The same time point twice in one dosering is rejected.
            Assert.Equal(DssnKortdoseResult.SemanticError, Convert(Dosering("2020-01-01", null, Dose(Morgen), Dose(Morgen))).DssnKortdoseResult);
            // The end carries a time of day where the start is a date only.
            Assert.Equal(DssnKortdoseResult.InvalidDosering, Convert(Dosering("2020-01-01", "2020-01-10T12:00:00", Dose(Morgen))).DssnKortdoseResult);
            // Neither period has a start.
            Assert.Equal(DssnKortdoseResult.InvalidDosering, Convert(
                Dosering(null, "2020-01-05", Dose(Morgen)),
                Dosering(null, null, Dose(Morgen))).DssnKortdoseResult);
            // The end 2020-01-10T00:00:00Z is followed by a start on 2020-01-10.
            Assert.Equal(DssnKortdoseResult.InvalidDosering, Convert(
                Dosering("2020-01-01", "2020-01-10T00:00:00Z", Dose(Morgen)),
                Dosering("2020-01-10", null, Dose(Morgen))).DssnKortdoseResult);
        }

        [Fact]
        public void DssnTextCoversGapsWeekdaysCyclesAndClockTimes()
        {
            // The period 01-01 to 01-10 gives "i 9 dager" (10 - 1), and the next period starts
            // 01-15, leaving "ingen dosering i 5 dager" (15 - 10).
            string gap = Convert(
                Dosering("2020-01-15", null, Dose(Morgen)),
                Dosering("2020-01-01", "2020-01-10", Dose(Morgen))).Dssn;
            Assert.StartsWith("1 tablett morgen i 9 dager, deretter", gap);
            Assert.Contains("ingen dosering i 5 dager, deretter", gap);
            Assert.EndsWith("1 tablett morgen daglig", gap);

            // Both time points share an equal weekday plan, so the days appear once, at the end.
            Assert.Equal("1 tablett morgen og 1 tablett kveld hver mandag og torsdag", Convert(Dosering("2020-01-01", null,
                Dose(Morgen, "", Weekdays("Mandag", "Torsdag")), Dose(Kveld, "", Weekdays("Mandag", "Torsdag")))).Dssn);
            // DagerPa 21 and DagerAv 7 give the on/off cycle text and the repeat sentence.
            Assert.Equal("1 tablett morgen daglig i 21 dager, så 7 dager uten. Gjenta doseringen", Convert(Dosering("2020-01-01", null,
                Dose(Morgen, "", "<FastDose><DagerPa>21</DagerPa><DagerAv>7</DagerAv></FastDose>"))).Dssn);
            // Amount 2 takes the plural "tabletter"; a clock time given exactly adds the closing
            // sentence.
            Assert.Equal("2 tabletter kl. 08:00 daglig. Dosen gis på angitt klokkeslett", Convert(Dosering("2020-01-01", null,
                Dose("<Klokkeslett>08:00:00</Klokkeslett><GisEksakt>true</GisEksakt>", Daily, "", "2"))).Dssn);
        }

        [Fact]
        public void DoseringOfTheNewerVersionIsConverted()
        {
            // Only the namespace contains "2010-04-01", so this moves the dosering to the
            // 2013-10-08 namespace and leaves its dates unchanged.
            string xml = MorgenOgKveld.Replace("2010-04-01", "2013-10-08");
            Dosering dosering = Utils.ConvertDoseringVersion((Alvitia.DoseConverter.DataModel.Forskrivning.V2013_10_08.Dosering)XElement.Parse(xml));

            DssnKortdose result = this.converter.GetDssnKortdose(new List<Dosering> { dosering });
            Assert.Equal(DssnKortdoseResult.Success, result.DssnKortdoseResult);
            Assert.Equal("1 tablett morgen og 1 tablett kveld daglig", result.Dssn);
        }

        [Fact]
        public void AkPrescriptionGetsTheFixedTextWhenEachWeekdayIsUsedOnce()
        {
            // With the AK flag, weekday doses that each use a different weekday get the fixed text
            // and no kortdose.
            DssnKortdose result = this.converter.GetDssnKortdose(List(Dosering("2020-01-01", null,
                Dose(Morgen, "", Weekdays("Mandag")), Dose(Morgen, "", Weekdays("Onsdag")))), true);
            Assert.Equal(DssnKortdoseResult.Success, result.DssnKortdoseResult);
            Assert.Equal("Doseres etter AK journal.", result.Dssn);
            Assert.Null(result.Kortdose);

            // More than one period is rejected for AK.
            Assert.Equal(DssnKortdoseResult.InvalidDosering, this.converter.GetDssnKortdose(List(
                Dosering("2020-01-01", "2020-01-10", Dose(Morgen, "", Weekdays("Mandag"))),
                Dosering("2020-01-10", null, Dose(Morgen, "", Weekdays("Mandag")))), true).DssnKortdoseResult);
            // Mandag is used by two time points.
            Assert.Equal(DssnKortdoseResult.InvalidDosering, this.converter.GetDssnKortdose(List(Dosering("2020-01-01", null,
                Dose(Morgen, "", Weekdays("Mandag")), Dose(Kveld, "", Weekdays("Mandag")))), true).DssnKortdoseResult);
            // Torsdag appears in both weekday plans.
            Assert.Equal(DssnKortdoseResult.InvalidDosering, this.converter.GetDssnKortdose(List(Dosering("2020-01-01", null,
                Dose(Morgen, "", Weekdays("Mandag", "Torsdag")), Dose(Kveld, "", Weekdays("Torsdag")))), true).DssnKortdoseResult);
        }

        [Fact]
        public void DoseresEtterMustBeOneKnownCode()
        {
            // Code 1 is in CodingSystems.DoseresEtter.All.
            Assert.Equal(DssnKortdoseResult.Success, Convert(Dosering("2020-01-01", null, Regel("1"), Dose(Morgen))).DssnKortdoseResult);
            Assert.Equal(DssnKortdoseResult.SemanticError, Convert(Dosering("2020-01-01", null, Regel("99"), Dose(Morgen))).DssnKortdoseResult);
            // Each rule code is known, but the two periods use different ones.
            Assert.Equal(DssnKortdoseResult.SemanticError, Convert(
                Dosering("2020-01-01", "2020-01-10", Regel("1"), Dose(Morgen)),
                Dosering("2020-01-10", null, Regel("2"), Dose(Morgen))).DssnKortdoseResult);
        }
    }
}
