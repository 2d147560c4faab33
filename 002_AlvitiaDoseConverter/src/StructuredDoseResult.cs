namespace Alvitia.DoseConverter
{
	/// <summary>
	/// Describes the outcome of a converting a kortdose into a structured dose.
	/// </summary>
    public enum StructuredDoseResult
    {
        /// <summary>
        /// The given kortdose could be processed and has been succesfully converted into a structured dose.
        /// </summary>
        Success = 0,
        
        /// <summary>
        /// The given kortdose was invalid and could not be processed.
        /// </summary>
        InvalidKortdose = 1,

        /// <summary>
        /// The given kortdose was from an unsupported source and/or could from some other reason not be converted
        /// into a structured dose.
        /// </summary>
        UnsupportedKortdose = 2
    }
}
