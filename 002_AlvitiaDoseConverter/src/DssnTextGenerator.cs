/*
 * Turns a structured Doseringer set into Norwegian free text, with one phrase per Dosering in
 * start order. GenerateDssn sorts the periods and has GenerateDssnForDosering describe each one.
 * It joins them with ", deretter" and adds a gap line when one period ends some days before the
 * next begins. GenerateDssnForDosering lists each fixed time point's amount and time, then adds
 * the interval, duration, weekday or on/off text after the last one. The helpers turn day counts
 * into day or week phrases and pick a singular or plural unit word.
 */
using System;
using System.Linq;
using System.Text;
using Alvitia.DoseConverter.DataModel;
using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;
using Alvitia.DoseConverter.DataModel.Stds;

namespace Alvitia.DoseConverter
{
    public class DssnTextGenerator
    {
        public string GenerateDssn(Doseringer structuredDose)
        {
            var sb = new StringBuilder();

            // Sorting by Starttidspunkt makes the text read in time order. The ds.Count > 1 flag
            // lets a single-period text get ". Gjenta doseringen" instead of the multi-period
            // prefix.
            var ds = structuredDose.Dosering.OrderBy(x => x.Starttidspunkt).ToList();

            for (var index = 0; index < ds.Count; index++)
            {
                var dosering = ds[index];

                sb.Append(GenerateDssnForDosering(dosering, ds.Count > 1));
                bool isLast = index == ds.Count - 1;
                if (!isLast)
                {
                    sb.AppendLine(", deretter");
                    // The gap runs from this period's Sluttidspunkt to the next period's
                    // Starttidspunkt. For example, an end on day 5 and a start on day 8 give 3,
                    // which adds "ingen dosering i 3 dager, deretter". A gap of 0 or less adds
                    // nothing further.
                    var numberOfDaysBetween = NumberOfDaysBetweenDosering(dosering, ds[index + 1]);
                    if (numberOfDaysBetween > 0)
                    {
                        sb.AppendFormat("ingen dosering i {0}, deretter",
                                        GetNumberOfDaysText(numberOfDaysBetween));
                        sb.AppendLine();
                    }
                }

            }

            return sb.ToString();
        }

        /// <summary>
        /// Counts whole days from the first period's end to the second's start; the int cast
        /// truncates, so 36 hours counts as 1.
        /// </summary>
        private static int NumberOfDaysBetweenDosering(Dosering dosering1, Dosering dosering2)
        {
            var date1 = Utils.ParseXmlDate(dosering1.Sluttidspunkt.V).Value;
            var date2 = Utils.ParseXmlDate(dosering2.Starttidspunkt.V).Value;

            return (int)(date2 - date1).TotalDays;
        }

        /// <summary>
        /// Builds the text for one period. Only the last DoseFastTidspunkt entry adds interval,
        /// duration, weekday and repeat text, so those phrases come from that entry even when
        /// earlier entries differ.
        /// </summary>
        private string GenerateDssnForDosering(Dosering dosering, bool isMultiDosering)
        {


            StringBuilder sb = new StringBuilder();

            var startDate = Utils.ParseXmlDate(dosering.Starttidspunkt.V).Value;
            DateTime? stopDate = dosering.Sluttidspunkt != null ? Utils.ParseXmlDate(dosering.Sluttidspunkt.V) : null;

            // Period length in days, 0 when there is no Sluttidspunkt. A value of 0 also selects
            // the open-ended wording below, either " daglig" or the repeat text.
            int numberOfTreatmentDays = stopDate.HasValue ? (int)(stopDate.Value - startDate).TotalDays : 0;

            for (var index = 0; index < dosering.DoseFastTidspunkt.Count; index++)
            {
                var doseTimepoint = dosering.DoseFastTidspunkt[index];

                //Fixed withdrawal
                var daysOff = doseTimepoint.FastDose != null && doseTimepoint.FastDose.DagerAv != null ? doseTimepoint.FastDose.DagerAv.Value : 0;
                //Fixed on 
                var dagerPa = doseTimepoint.FastDose != null && doseTimepoint.FastDose.DagerPa != null ? doseTimepoint.FastDose.DagerPa.Value : 0;

                // Separators give no prefix for the first point, " og " before the last and ", "
                // otherwise; three points read "A, B og C".
                bool isFirst = index == 0;
                bool isLast = index == dosering.DoseFastTidspunkt.Count - 1;

                var intervall = doseTimepoint.Intervall;

                if (!isFirst)
                {
                    sb.Append(isLast ? " og " : ", ");
                }

                // GetUnit pluralises only "tablett"; other units are written as given.
                var singleUnit = GetUnit(doseTimepoint.Mengde);


                sb.AppendFormat("{0} {1}", doseTimepoint.Mengde.V, singleUnit);

                // Exact doses print Klokkeslett as HH:mm; other doses use the lower-cased DN of
                // Tidsomrade. The field for the chosen branch must therefore be present.
                if (doseTimepoint.GisEksakt)
                {
                    sb.AppendFormat(" kl. {0}", doseTimepoint.Klokkeslett.Value.ToString("HH:mm"));
                }
                else
                {
                    sb.AppendFormat(" {0}", doseTimepoint.Tidsomrade.DN.ToLower());
                }

                if (isLast)
                {
                    // The interval text follows the last amount and time and comes before any
                    // duration text.
                    sb.AppendFormat(GenerateTextForInterval(intervall));
                }


                // With a known length and no FastDose, the length is given in days; for example,
                // 10 gives " i 10 dager".
                if (numberOfTreatmentDays > 0 && doseTimepoint.FastDose == null)
                {
                    //Gjenta dosering i X dager

                    if (isLast)
                    {
                        sb.AppendFormat(" i {0}", GetNumberOfDaysText(numberOfTreatmentDays));
                    }
                }
                if (isLast)
                {


                    if (numberOfTreatmentDays == 0 && doseTimepoint.FastDose == null )
                    {
                        // A missing interval, or one of exactly 1 day, counts as daily; any other
                        // interval was already written by GenerateTextForInterval.
                        if ((intervall == null || (intervall.V == 1 && intervall.U == CodingSystems.TimeUnit.Day.V)))
                        {
                            sb.AppendFormat(" daglig");
                        }
                    }



                    // A missing FastDose, DagerAv or DagerPa counts as 0, and the on/off wording
                    // needs both values above 0. With weekdays the counts are written as weeks, so
                    // DagerPa 21 and DagerAv 7 give " i 3 uker, deretter 1 uke uten". Without
                    // weekdays they are written as days.
                    if (doseTimepoint.FastDose != null)
                    {
                        var antUkedager = doseTimepoint.FastDose.FasteUkedager.Count;

                        if (antUkedager > 0)
                        {
                            sb.AppendFormat(" hver ");

                            // Weekday names are joined like the time points, "A, B og C", each
                            // lower-cased.
                            for (int i = 0; i < antUkedager; i++)
                            {
                                var uke = doseTimepoint.FastDose.FasteUkedager[i];
                                var start = i == 0 ? "" : (i == antUkedager - 1 ? " og " : ", ");
                                sb.AppendFormat("{0}{1}", start, uke.DN.ToLower());
                            }
                            if (daysOff > 0 && dagerPa > 0)
                            {
                                sb.AppendFormat(" i {0}, deretter {1} uten",
                                    GetNumberOfWeeksText(dagerPa),
                                    GetNumberOfWeeksText(daysOff));
                            }
                        }
                        else if (daysOff > 0 && dagerPa > 0)
                        {
                            sb.AppendFormat(" daglig i {0}, så {1} uten",
                                    GetNumberOfDaysText(dagerPa),
                                    GetNumberOfDaysText(daysOff));
                        }
                        // A length of 7 days or more is written as whole weeks plus any remaining
                        // days, so 10 gives " i 1 uke og 3 dager"; lengths from 1 to 6 are written
                        // as days only.
                        if (numberOfTreatmentDays >= 7)
                        {
                            sb.AppendFormat(" i {0}", GetNumberOfWeeksText(numberOfTreatmentDays));

                            if (numberOfTreatmentDays % 7 > 0)
                            {
                                var remainingdays = numberOfTreatmentDays % 7;

                                sb.AppendFormat(" og {0}", GetNumberOfDaysText(remainingdays));
                            }

                        }

                        if (numberOfTreatmentDays > 0 && numberOfTreatmentDays < 7)
                        {
                            sb.AppendFormat(" i {0}", GetNumberOfDaysText(numberOfTreatmentDays));
                        }
                    }

                    if (doseTimepoint.GisEksakt)
                    {
                        sb.AppendFormat(". Dosen gis på angitt klokkeslett");
                    }

                    // The repeat wording applies only to on/off cycles with no end date. A single
                    // period gets ". Gjenta doseringen" appended. In a multi-period text the
                    // prefix is inserted at the start of this period's text instead, before its
                    // first amount.
                    if ((daysOff + dagerPa) > 0)
                    {
                        if (numberOfTreatmentDays == 0 && !isMultiDosering)
                        {
                            sb.Append(". Gjenta doseringen");
                        }

                        if (numberOfTreatmentDays == 0)
                        {
                            if (isMultiDosering)
                            {
                                sb.Insert(0, "gjenta dosering med\r\n");
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null gives an empty string, 1 gives "1 dag", and any other number gives "N dager",
        /// including 0.
        /// </summary>
        private static string GetNumberOfDaysText(int? days)
        {
            if (days == null) return "";
            return string.Format("{0} {1}", days.Value, (days.Value == 1 ? "dag" : "dager"));
        }

        /// <summary>
        /// Integer division drops leftover days, so 10 gives "1 uke"; the duration branch adds the
        /// remainder itself. Null gives an empty string.
        /// </summary>
        private static string GetNumberOfWeeksText(int? days)
        {
            var numberOfWeeks = "";
            if (days.HasValue)
            {
                var weeks = days.Value / 7;
                numberOfWeeks = string.Format("{0} {1}", weeks, (weeks == 1 ? "uke" : "uker"));
            }

            return numberOfWeeks;
        }

        /// <summary>
        /// An interval of 1 in a unit other than day gives " hver" plus the unit. A value above 1
        /// gives " hver N." plus the unit, so 2 days gives " hver 2. dag". Exactly 1 day, values of
        /// 1 or less, and null give nothing, which leaves the daily wording to the caller.
        /// </summary>
        private static string GenerateTextForInterval(PQ intervall)
        {
            if (intervall == null)
            {
                return "";
            }

            if (intervall.V == 1 && intervall.U != CodingSystems.TimeUnit.Day.V)
            {
                return string.Format(" hver {0}", GetTimeUnit(intervall));
            }
            if (intervall.V > 1)
            {
                return string.Format(" hver {0}. {1}", intervall.V, GetTimeUnit(intervall));
            }
            return "";
        }


        /// <summary>
        /// The day code maps to "dag"; any other unit code is used as is, lower-cased.
        /// </summary>
        private static string GetTimeUnit(PQ intervall)
        {
            if (intervall.U == CodingSystems.TimeUnit.Day.V)
                return "dag";

            return intervall.U.ToLower();
        }

        /// <summary>
        /// The plural is used only when V is above 1 and the unit is "tablett": 2 gives
        /// "tabletter", while 0.5 keeps "tablett".
        /// </summary>
        private static string GetUnit(PQ mengde)
        {
            if (!(mengde.V > 1))
            {
                return mengde.U;
            }
            if (mengde.U == "tablett")
            {
                return "tabletter";
            }

            return mengde.U;
        }
    }
}
