using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Alvitia.DoseConverter
{
    using Alvitia.DoseConverter.KortdoseLookup;

    /// <summary>
    /// Converts structured dosing to short-dose codes and dosing text, and back. Each conversion
    /// first validates against the schema set, then runs the semantic validator, and only then
    /// generates output.
    /// </summary>
    public class DoseConverter : IDoseConverter
    {
        /// <summary>
        /// Lookup of short doses. Please note that this method does not return results
        /// for ak prescriptions.
        /// </summary>
        /// <param name="structuredDose">Structured dosing</param>
        /// <returns>A short prescription</returns>
        public DssnKortdose GetDssnKortdose(DataModel.Doseringer structuredDose)
        {
            // The public overload passes false, so AK prescriptions are never flagged through this
            // entry and always get a kortdose lookup.
            return this.GenerateDssKortdose(structuredDose, false);
        }

        /// <summary>
        /// Lookup of short doses. Respects AK flag, i.e. does not lookup short doses for AK prescriptions
        /// </summary>
        private static DssnKortdoseList GenerateDssKortdoseList(Alvitia.DoseConverter.DataModel.Doseringer structuredDose, bool isAkPrescription)
        {
            // The typed model is serialised and re-parsed so schema validation runs on plain XML
            // rather than the typed wrapper.
            var isValid = DoseConverter.IsValid(System.Xml.Linq.XDocument.Parse(structuredDose.Untyped.ToString()));
            if (!isValid) {
                // Schema failures are reported with the same code as unparsable XML, so callers
                // cannot tell the two apart.
                return new DssnKortdoseList(DssnKortdoseResult.StringToXmlParsingError);
            }

            var result = new DoseringValidator().Validate(structuredDose, isAkPrescription);
            if (result != DssnKortdoseResult.Success)
            {
                return new DssnKortdoseList(result);
            }

            string dssnText = null;
            IList<DataModel.Stds.CV> kortdoser = null;


            // AK prescriptions get the fixed text and a null kortdose list, but still a Success
            // result.
            if (!isAkPrescription)
            {
                dssnText = new DssnTextGenerator().GenerateDssn(structuredDose);
                // Unlike the single-result path, this finder returns every matching kortdose.
                kortdoser = new ExhaustiveKortDosefinder().LookupKortdose(structuredDose);
            }
            else
            {
                dssnText = "Doseres etter AK journal.";
            }

            return new DssnKortdoseList(DssnKortdoseResult.Success, dssnText, kortdoser);
        }

        private DssnKortdose GenerateDssKortdose(Alvitia.DoseConverter.DataModel.Doseringer structuredDose, bool isAkPrescription)
        {
            // Same validation sequence as the list variant; keep the two methods in step when
            // changing either.
            var isValid = DoseConverter.IsValid(System.Xml.Linq.XDocument.Parse(structuredDose.Untyped.ToString()));
            if (!isValid) {
                return new DssnKortdose(DssnKortdoseResult.StringToXmlParsingError);
            }
            
            var result = new DoseringValidator().Validate(structuredDose, isAkPrescription);
            if (result != DssnKortdoseResult.Success)
            {
                return new DssnKortdose(result);
            }

            string dssnText = null;
            DataModel.Stds.CV kortdose = null;
            

            if (!isAkPrescription)
            {
                dssnText = new DssnTextGenerator().GenerateDssn(structuredDose);
                // May yield null when no kortdose matches; the result is still Success with only
                // the text filled.
                kortdose = new KortdoseFinder().LookupKortdose(structuredDose);
            }
            else
            {
                // Fixed text for AK prescriptions; no kortdose lookup is done for them.
                dssnText = "Doseres etter AK journal.";
            }

            return new DssnKortdose(DssnKortdoseResult.Success, dssnText, kortdose);
        }

        /// <summary>
        /// Lookup of short doses. Please note that this method does not lookup short doses for ak
        /// prescriptions.
        /// </summary>
        /// <param name="structuredDose">The given xml structured dose as xml string.</param>
        /// <returns>A short prescription</returns>
        public DssnKortdose GetDssnKortdose(string structuredDose)
        {
            XDocument doc;
            try {
                // Malformed XML is turned into a result code here instead of letting XmlException
                // reach the caller.
                doc= XDocument.Parse(structuredDose);
            }
            catch(XmlException) {
                return new DssnKortdose(DssnKortdoseResult.StringToXmlParsingError);
            }
            
            var isValid = IsValid(doc);
            if (!isValid)
            {
                return new DssnKortdose(DssnKortdoseResult.StringToXmlParsingError);
            }
            // The schema check runs again inside this call, so a valid string is validated twice.
            return this.GetDssnKortdose((DataModel.Doseringer)doc.Root);
        }

        /// <summary>
        /// Lookup of short doses. Please note that this method does not return results
        /// for ak prescriptions.
        /// </summary>
        /// <param name="structuredDose">The structured dose.</param>
        /// <returns>A dsn short dose.</returns>
        public DssnKortdose GetDssnKortdose(IList<Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.Dosering> structuredDose)
        {
            return this.GetDssnKortdose(new DataModel.Doseringer(structuredDose));
        }

        /// <summary>
        /// Gets the DSSn Kortdose.
        /// </summary>
        /// <param name="structuredDose">The structured dose.</param>
        /// <param name="isAkPrescription">if set to <c>true</c> [is ak prescription].</param>
        /// <returns>The DssnKortdose.</returns>
        public DssnKortdose GetDssnKortdose(IList<DataModel.Forskrivning.V2010_04_01.Dosering> structuredDose, bool isAkPrescription)
        {
            return this.GenerateDssKortdose(new DataModel.Doseringer(structuredDose), isAkPrescription);
        }

        /// <summary>
        /// Gets the DSSn KortdoseList.
        /// </summary>
        /// <param name="structuredDose">The structured dose.</param>
        /// <param name="isAkPrescription">if set to <c>true</c> [is ak prescription].</param>
        /// <returns>The DssnKortdoseList.</returns>
        public DssnKortdoseList GetDssnKortdoseList(IList<DataModel.Forskrivning.V2010_04_01.Dosering> structuredDose, bool isAkPrescription)
        {
            return DoseConverter.GenerateDssKortdoseList(new DataModel.Doseringer(structuredDose), isAkPrescription);
        }

        /// <summary>
        /// Converts a kortdose to structured dose.
        /// </summary>
        /// <param name="kortdose">The CV kortdose.</param>
        /// <param name="doseUnit">The CV doseunit.</param>
        /// <returns>Approved structured dosing.</returns>
        public StructuredDose GetStructuredDose(DataModel.Stds.CV kortdose, DataModel.Stds.CV doseUnit)
        {   
            // validate
            if (kortdose == null || String.IsNullOrEmpty(kortdose.V) || doseUnit == null || String.IsNullOrEmpty(doseUnit.V) || String.IsNullOrEmpty(doseUnit.DN)) 
                return new StructuredDose(StructuredDoseResult.InvalidKortdose);

            // find dose by kortdose
            IList<DataModel.Forskrivning.V2010_04_01.Dosering> result = new KortdoseFinder().LookupStructuredDosing(kortdose);

            // Null means the kortdose has no known structured form; other failures were rejected
            // by the input check above.
            if (result == null)
                return new StructuredDose(StructuredDoseResult.UnsupportedKortdose);

            // Each time-bound amount gets the unit's display name (DN), not its code value V; this
            // is why DN is required above.
            foreach(var item in result.SelectMany(dosering => dosering.DoseFastTidspunkt))
                item.Mengde.U = doseUnit.DN;

			return new StructuredDose(StructuredDoseResult.Success, result);
        }

        /// <summary>
        /// Determines whether structured dosing 1 matches structured dosing 2. The order of
        /// the elements in DoseFastTidspunkt is ignored.
        /// </summary>
        /// <param name="doserings1">The doserings1.</param>
        /// <param name="doserings2">The doserings2.</param>
        /// <returns><c>true</c> if both structured dosages matches; otherwise, <c>false</c>.</returns>
        public bool MatchStructuredDosing(IList<DataModel.Forskrivning.V2010_04_01.Dosering> doserings1, IList<DataModel.Forskrivning.V2010_04_01.Dosering> doserings2)
        {
            // Equality rests entirely on the hasher: two dosings match only if their hashes are
            // identical strings, ignoring DoseFastTidspunkt order.
            string hash1 = Alvitia.DoseConverter.KortdoseLookup.StructuredDosingHasher.Hash(doserings1);
            string hash2 = Alvitia.DoseConverter.KortdoseLookup.StructuredDosingHasher.Hash(doserings2);

            return hash1 == hash2;
        }

        /// <summary>
        /// Returns false on the first schema error or warning. The handler only records the
        /// failure, so validation runs to the end without throwing.
        /// </summary>
        private static bool IsValid(XDocument document)
        {
            var valid = true;
            document.Validate(DataModel.Xsd.Utilities.XmlSchemaSetFactory.GetInstance(), (s, e) =>
            {
                valid = false;
                return;
            });
            return valid;
        }
    }
}
