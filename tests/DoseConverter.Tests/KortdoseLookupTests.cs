/*
 * Tests the dose converter's kortdose lookup, kortdose list lookup, structured-dose building and
 * dosing matching. Input dosings come from helpers imported statically from DosingXml. Each test
 * calls one converter method and checks the result code, the dssn text and any returned codes.
 */
namespace DoseConverter.Tests
{
    using System.Linq;
    using System.Xml.Linq;
    using Alvitia.DoseConverter;
    using Alvitia.DoseConverter.DataModel.Stds;
    using Xunit;
    using static DosingXml;

    public class KortdoseLookupTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so no converter state carries from one
        /// fact to the next.
        /// </summary>
        private readonly DoseConverter converter = new DoseConverter();

        /// <summary>
        /// Wraps the given attribute text in an empty element in the kith xmlstds namespace, parses
        /// it and casts the XElement, so Cv("V=\"2\"") gives an element whose V is 2.
        /// </summary>
        private static CV Cv(string attributes)
        {
            return (CV)XElement.Parse("<CV xmlns=\"http://www.kith.no/xmlstds\" " + attributes + "/>");
        }

        [Fact]
        public void KortdoseIsFoundOnlyForATableDosing()
        {
            DssnKortdose found = this.converter.GetDssnKortdose(Doseringer(MorgenOgKveld));
            Assert.Equal("2", found.Kortdose.V);

            // A single daily morning dose of 3 still succeeds and yields dssn text, but no
            // kortdose code comes back for it.
            DssnKortdose notFound = this.converter.GetDssnKortdose(Doseringer(Dosering("2020-01-01", null, Dose(Morgen, Daily, "", "3"))));
            Assert.Equal(DssnKortdoseResult.Success, notFound.DssnKortdoseResult);
            Assert.Equal("3 tabletter morgen daglig", notFound.Dssn);
            Assert.Null(notFound.Kortdose);
        }

        [Fact]
        public void KortdoseListHoldsEveryMatch()
        {
            DssnKortdoseList list = this.converter.GetDssnKortdoseList(List(MorgenOgKveld), false);
            // Every matching code is returned, in this order: 2, then 3.
            Assert.Equal(new[] { "2", "3" }, list.Kortdoser.Select(k => k.V));
            Assert.Equal("1 tablett morgen og 1 tablett kveld daglig", list.Dssn);

            // With the second argument true, a weekday-based dosing gives the fixed AK journal
            // text and no code list.
            DssnKortdoseList ak = this.converter.GetDssnKortdoseList(List(Dosering("2020-01-01", null, Dose(Morgen, "", Weekdays("Mandag")))), true);
            Assert.Equal("Doseres etter AK journal.", ak.Dssn);
            Assert.Null(ak.Kortdoser);

            // A dosering with neither date fails validation, and then no dssn text is produced.
            DssnKortdoseList invalid = this.converter.GetDssnKortdoseList(List(Dosering(null, null, Dose(Morgen))), false);
            Assert.Equal(DssnKortdoseResult.InvalidDosering, invalid.DssnKortdoseResult);
            Assert.Null(invalid.Dssn);
        }

        [Fact]
        public void StructuredDoseCarriesTheDoseUnit()
        {
            StructuredDose dose = this.converter.GetStructuredDose(Cv("V=\"2\""), Cv("V=\"TAB\" DN=\"tablett\""));
            StructuredDose other = this.converter.GetStructuredDose(Cv("V=\"2\""), Cv("V=\"KAP\" DN=\"kapsel\""));
            Assert.Equal(StructuredDoseResult.Success, dose.Result);
            // Splitting on the unit attribute and subtracting one counts how often it occurs, so
            // the built XML must carry U="tablett" exactly twice.
            Assert.Equal(2, dose.DoseringXml.Split("U=\"tablett\"").Length - 1);
            Assert.DoesNotContain("kapsel", dose.DoseringXml);
            Assert.Contains("U=\"kapsel\"", other.DoseringXml);

            // Code 99 is well formed but has no mapping; a missing V on the first argument or a
            // missing DN on the unit gives InvalidKortdose instead.
            Assert.Equal(StructuredDoseResult.UnsupportedKortdose, this.converter.GetStructuredDose(Cv("V=\"99\""), Cv("V=\"TAB\" DN=\"tablett\"")).Result);
            Assert.Equal(StructuredDoseResult.InvalidKortdose, this.converter.GetStructuredDose(Cv("DN=\"x\""), Cv("V=\"TAB\" DN=\"tablett\"")).Result);
            Assert.Equal(StructuredDoseResult.InvalidKortdose, this.converter.GetStructuredDose(Cv("V=\"2\""), Cv("V=\"TAB\"")).Result);
        }

        [Fact]
        public void MatchIgnoresTimePointOrderButNotAmounts()
        {
            // Listing the evening dose before the morning dose still counts as a match.
            Assert.True(this.converter.MatchStructuredDosing(List(MorgenOgKveld),
                List(Dosering("2021-06-01", null, Dose(Kveld), Dose(Morgen)))));
            // Raising the morning amount to 2 breaks the match.
            Assert.False(this.converter.MatchStructuredDosing(List(MorgenOgKveld),
                List(Dosering("2020-01-01", null, Dose(Morgen, Daily, "", "2"), Dose(Kveld)))));
        }
    }
}
