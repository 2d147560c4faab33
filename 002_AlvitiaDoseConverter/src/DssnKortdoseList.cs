namespace Alvitia.DoseConverter
{
    using System.Collections.Generic;
    using Alvitia.DoseConverter.DataModel.Stds;

    /// <summary>
    /// Like DssnKortdose, but with every matching kortdose; Kortdoser is null for AK prescriptions
    /// and unless DssnKortdoseResult is Success.
    /// </summary>
    public class DssnKortdoseList
    {
        internal DssnKortdoseList(DssnKortdoseResult result)
        {
            this.DssnKortdoseResult = result;
        }

        internal DssnKortdoseList(DssnKortdoseResult result, string dssn, IList<CV> kortdoser)
        {
            this.DssnKortdoseResult = result;
            this.Dssn = dssn;
            this.Kortdoser = kortdoser;
        }

        public DssnKortdoseResult DssnKortdoseResult { get; private set; }
        public string Dssn { get; private set; }
        public IList<CV> Kortdoser { get; private set; }
    }
}
