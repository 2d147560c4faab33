namespace Alvitia.DoseConverter.KortdoseLookup
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;

    public static class StructuredDosingHasher
    {
        /// <summary>
        /// Equal for two dosings exactly when they match: the doserings in start order, each as its
        /// time points in canonical form, sorted so that their order does not count. The amount's
        /// unit and the dates stay out, since the kortdose table holds neither.
        /// </summary>
        public static string Hash(IList<Dosering> doserings)
        {
            return String.Join("|", doserings
                .OrderBy(d => d.Starttidspunkt)
                .Select(d => String.Join(";", d.DoseFastTidspunkt.Select(Hash).OrderBy(s => s, StringComparer.Ordinal))));
        }

        private static string Hash(DoseFastTidspunkt dose)
        {
            FastDose fastDose = dose.FastDose;
            return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4:HH:mm:ss},{5},{6},{7},{8}",
                dose.Mengde == null ? null : dose.Mengde.V,
                dose.Intervall == null ? null : dose.Intervall.V,
                dose.Intervall == null ? null : dose.Intervall.U,
                dose.Tidsomrade == null ? null : dose.Tidsomrade.V,
                dose.Klokkeslett,
                dose.GisEksakt,
                fastDose == null ? null : String.Join("+", fastDose.FasteUkedager.Select(d => d.V)),
                fastDose == null ? null : fastDose.DagerPa,
                fastDose == null ? null : fastDose.DagerAv);
        }
    }
}
