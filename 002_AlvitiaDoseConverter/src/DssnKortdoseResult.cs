namespace Alvitia.DoseConverter
{
    /// <summary>
    /// Numeric values are part of the public contract; do not renumber.
    /// </summary>
    public enum DssnKortdoseResult
    {
        Success = 0,
        /// <summary>
        /// This flag is no longer in use. All doses are processed.
        /// </summary>
        ComplexDosing = 1,
        /// <summary>
        /// InvalidDosering and SemanticError come from DoseringValidator; schema problems instead
        /// yield StringToXmlParsingError.
        /// </summary>
        InvalidDosering = 2,
        SemanticError = 3,
        /// <summary>
        /// Returned when parsing a given xml string to a System.Xml.Linq.XDocument object fails.
        /// </summary>
        StringToXmlParsingError = 4   
    }
}
