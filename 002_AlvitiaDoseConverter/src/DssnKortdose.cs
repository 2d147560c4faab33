namespace Alvitia.DoseConverter
{
    using Alvitia.DoseConverter.DataModel.Stds;

    /// <summary>
    /// Result of a structured-to-kortdose conversion; Dssn is null unless DssnKortdoseResult is
    /// Success, and Kortdose is null as well when no kortdose matches.
    /// </summary>
    public class DssnKortdose
    {
        internal DssnKortdose(DssnKortdoseResult result)
        {
            this.DssnKortdoseResult = result;
        }

        internal DssnKortdose(DssnKortdoseResult result, string dssn, CV kortdose)
        {
            this.DssnKortdoseResult = result;
            this.Dssn = dssn;
            this.Kortdose = kortdose;
        }

        public DssnKortdoseResult DssnKortdoseResult { get; private set; }
        public string Dssn { get; private set; }
        public CV Kortdose { get; private set; }
    }
}
