namespace Alvitia.DoseConverter.KortdoseLookup
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Alvitia.DoseConverter.DataModel;
    using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;
    using Alvitia.DoseConverter.DataModel.Stds;

    public class KortdoseFinder
    {
        /// <summary>
        /// The rows of the embedded kortdose table: a Kortdose element with code V and name DN, and
        /// its structured dosing as Dosering elements without dates and without a unit on Mengde.
        /// </summary>
        internal static readonly IList<XElement> Kortdoser = XElement
            .Load(typeof(KortdoseFinder).Assembly.GetManifestResourceStream("Kortdoser.xml"))
            .Elements("Kortdose").ToList();

        /// <summary>
        /// The first kortdose whose structured dosing matches, or null.
        /// </summary>
        public CV LookupKortdose(Doseringer structuredDose)
        {
            return new ExhaustiveKortDosefinder().LookupKortdose(structuredDose).FirstOrDefault();
        }

        /// <summary>
        /// A new copy of the structured dosing of the kortdose with that code, or null for an
        /// unknown code.
        /// </summary>
        public IList<Dosering> LookupStructuredDosing(CV kortdose)
        {
            XElement row = Kortdoser.FirstOrDefault(k => (string)k.Attribute("V") == kortdose.V);
            if (row == null)
            {
                return null;
            }

            return StructuredDosing(row).Select(d => (Dosering)new XElement(d.Untyped)).ToList();
        }

        internal static IList<Dosering> StructuredDosing(XElement row)
        {
            return row.Elements(Utils.NamespaceNameForskrivning24 + "Dosering").Select(d => (Dosering)d).ToList();
        }
    }
}
