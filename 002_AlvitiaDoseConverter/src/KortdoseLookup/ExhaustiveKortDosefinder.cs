/*
 * Lists every row of the embedded kortdose table whose structured dosing hashes to the same string
 * as the input.
 */
namespace Alvitia.DoseConverter.KortdoseLookup
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Alvitia.DoseConverter.DataModel;
    using Alvitia.DoseConverter.DataModel.Stds;

    public class ExhaustiveKortDosefinder
    {
        /// <summary>
        /// Every kortdose in the table whose structured dosing matches, in table order.
        /// </summary>
        public IList<CV> LookupKortdose(Doseringer structuredDose)
        {
            // The input is hashed once, but every row is hashed again on each call.
            string hash = StructuredDosingHasher.Hash(structuredDose.Dosering);
            // Each match becomes a new Kortdose element carrying only the row's V and DN; with no
            // match the list is empty.
            return KortdoseFinder.Kortdoser
                .Where(row => StructuredDosingHasher.Hash(KortdoseFinder.StructuredDosing(row)) == hash)
                .Select(row => (CV)new XElement(XName.Get("Kortdose", "http://www.kith.no/xmlstds"), row.Attribute("V"), row.Attribute("DN")))
                .ToList();
        }
    }
}
