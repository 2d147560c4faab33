/*
 * Carries the outcome of a kortdose-to-structured-dose conversion: a result code and, when given,
 * the Dosering list; internal constructors keep creation inside the assembly.
 */
namespace Alvitia.DoseConverter
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;

	public class StructuredDose
	{
		internal StructuredDose(StructuredDoseResult result)
		{
			this.Result = result;
			this.Dosering = null;
		}

		internal StructuredDose(StructuredDoseResult result, IList<Dosering> dosering)
		{
			this.Result = result;
			this.Dosering = dosering;
		}

        public StructuredDoseResult Result { get; private set; }
        public IList<Dosering> Dosering { get; private set; }

        /// <summary>
        /// Joins each Dosering's ToString with newlines; null without a list, empty for an empty
        /// one.
        /// </summary>
        public string DoseringXml
        {
            get
            {
                if (this.Dosering != null)
                    return String.Join("\n", this.Dosering.Select(x => x.ToString()).ToArray());

                return null;
            }
        }
    }
}
