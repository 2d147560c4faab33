namespace Alvitia.DoseConverter
{
    using System;
    using System.Collections.Generic;

    using Alvitia.DoseConverter.DataModel;
    using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;
    using Alvitia.DoseConverter.DataModel.Stds;

	/// <summary>
	/// Exposes methods for converting structured dose to dsn kortdose.
	/// </summary>
    public interface IDoseConverter
    {
        /// <summary>
        /// Gets a dssn kortdose for the given dosering.
        /// </summary>
        /// <returns>A dssn kortdose</returns>
        DssnKortdose GetDssnKortdose(DataModel.Doseringer structuredDose);
        
        /// <summary>
        /// Gets a dssn kortdose for the given xml string.
        /// </summary>
        /// <param name="structuredDose">The given xml structured dose as xml string.</param>
        /// <returns>A dssn kortdose for the given xml string.</returns>
        DssnKortdose GetDssnKortdose(String structuredDose);

        /// <summary>
        /// Gets a dssn kortdose for the given collection of doserings.
        /// </summary>
        /// <param name="structuredDose">A collection of dosering to be processed.</param>
        /// <returns>A dssn kortdose for the given dosering collection.</returns>
        DssnKortdose GetDssnKortdose(IList<Dosering> structuredDose);

        /// <summary>
        /// Gets a dssn kortdose for the given collection of doserings.
        /// </summary>
        /// <param name="structuredDose">A collection of dosering to be processed.</param>
        /// <param name="isAkPrescription">Flags an ak prescription. If an ak prescription is marked no lookup
        /// will be processed as ak prescriptions shall not be converted to short dose.</param>
        /// <returns>A dssn kortdose for the given dosering collection.</returns>
        DssnKortdose GetDssnKortdose(IList<Dosering> structuredDose, bool isAkPrescription);

		/// <summary>
		/// Returns all matching kortdoser instead of one. For ak prescriptions it gives only the
		/// fixed text and no kortdoser, with a Success result. Like the other conversions, it first
		/// checks the input against the schema and then validates it semantically. Invalid input
		/// gives a non-Success result and no text.
		/// </summary>
		DssnKortdoseList GetDssnKortdoseList(IList<Dosering> structuredDose, bool isAkPrescription);
		
		/// <summary>
        /// Converts a kortdose to structured dose.
        /// </summary>
        /// <param name="kortdose">The CV kortdose.</param>
        /// <param name="doseUnit">The CV doseunit.</param>
        /// <returns>Approved structured dosing.</returns>
        StructuredDose GetStructuredDose(CV kortdose, CV doseUnit);

        /// <summary>
        /// Determines whether structured dosing 1 matches structured dosing 2. The order of
        /// the elements in DoseFastTidspunkt is ignored.
        /// </summary>
        /// <param name="doserings1">The doserings1.</param>
        /// <param name="doserings2">The doserings2.</param>
        /// <returns><c>true</c> if both structured dosages matches; otherwise, <c>false</c>.</returns>
        bool MatchStructuredDosing(IList<Dosering> doserings1, IList<Dosering> doserings2);
    }
}
