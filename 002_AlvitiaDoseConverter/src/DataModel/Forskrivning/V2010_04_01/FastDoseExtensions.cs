/*
 * Reports a FastDose as empty only when FasteUkedager has no items and both DagerPa and DagerAv
 * are null.
 */
namespace Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01
{
    using System.Linq;

    public static class FastDoseExtensions
    {
        public static bool IsEmpty(this FastDose fastDose)
        {
            return fastDose.FasteUkedager.Any() == false && fastDose.DagerPa == null && fastDose.DagerAv == null;
        }
    }
}
