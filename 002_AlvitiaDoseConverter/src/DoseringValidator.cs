/*
 * Decides whether a list of Dosering entries passes a chain of structural and semantic checks and
 * reports the outcome as a DssnKortdoseResult. Validate sorts the entries by start time into the
 * structuredDose field, then runs ValidateSequence and ValidateDoseringsregel over that shared
 * list, and finally checks each entry with ValidateDosering, which checks its dates and each of
 * its fixed dose times. The first check that fails decides the result, so an earlier error hides
 * any later ones. The two instance helpers read structuredDose, so they only mean something after
 * Validate has filled it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvitia.DoseConverter.DataModel;
using Alvitia.DoseConverter.DataModel.Stds;
using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;

namespace Alvitia.DoseConverter
{
    public class DoseringValidator
    {
        /// <summary>
        /// Sorted copy of the last list passed to Validate, shared with ValidateSequence and
        /// ValidateDoseringsregel; each Validate call replaces it.
        /// </summary>
        private IList<Dosering> structuredDose;

        public DssnKortdoseResult Validate(Doseringer doseringList)
        {
            if (doseringList == null || !doseringList.Any())
                return DssnKortdoseResult.InvalidDosering;

            // Sorting first lets ValidateSequence compare each entry only with its neighbour
            // instead of every pair.
            structuredDose = doseringList.OrderBy(d => d.Starttidspunkt).ToList();

            DssnKortdoseResult validateSequenceResult = ValidateSequence();
            if (validateSequenceResult != DssnKortdoseResult.Success)
            {
                return validateSequenceResult;
            }

            DssnKortdoseResult validateDoseringsregel = ValidateDoseringsregel();
            if (validateDoseringsregel != DssnKortdoseResult.Success)
            {
                return validateDoseringsregel;
            }

            // Returns the first non-success result. When every entry passes, FirstOrDefault yields
            // the enum's default value.
            return structuredDose.Select(x => ValidateDosering(x, false)).FirstOrDefault(result => result != DssnKortdoseResult.Success);
        }

        /// <summary>
        /// Same chain as the one-argument overload, plus the AK rules: at most one Dosering, and
        /// the per-entry AK weekday checks in ValidateDosering.
        /// </summary>
        public DssnKortdoseResult Validate(Doseringer doseringList, bool isAkPrescription)
        {
            if (doseringList == null || !doseringList.Any())
                return DssnKortdoseResult.InvalidDosering;

            structuredDose = doseringList.OrderBy(d => d.Starttidspunkt).ToList();

            DssnKortdoseResult validateSequenceResult = ValidateSequence();
            if (validateSequenceResult != DssnKortdoseResult.Success)
            {
                return validateSequenceResult;
            }

            DssnKortdoseResult validateDoseringsregel = ValidateDoseringsregel();
            if (validateDoseringsregel != DssnKortdoseResult.Success)
            {
                return validateDoseringsregel;
            }

            // Checked after the sequence and rule checks, so a list of two AK entries that also
            // overlap reports SemanticError, not InvalidDosering.
            if (isAkPrescription && structuredDose.Count > 1)
            {
                return DssnKortdoseResult.InvalidDosering;
            }

            return structuredDose.Select(x => ValidateDosering(x, isAkPrescription)).FirstOrDefault(result => result != DssnKortdoseResult.Success);
        }

        /// <summary>
        /// Checks run in order: dates, as-needed doses, each dose time, then either the AK weekday
        /// rules or the cross-entry consistency rules.
        /// </summary>
        private static DssnKortdoseResult ValidateDosering(Dosering dosering, bool isAkPrescription)
        {
            // Validate header information
            DssnKortdoseResult validateDateResult = ValidateStartAndEndTimes(dosering);
            if (validateDateResult != DssnKortdoseResult.Success)
            {
                return validateDateResult;
            }

            // Any as-needed dose makes the whole entry ComplexDosing, before the dose times are
            // looked at.
            if (dosering.DoseEtterBehov != null && dosering.DoseEtterBehov.Any())
            {
                return DssnKortdoseResult.ComplexDosing;
            }

            // Validate dose times
            foreach (DoseFastTidspunkt doseFastTidspunkt in dosering.DoseFastTidspunkt)
            {
                DssnKortdoseResult validateTidspunktResult = ValidateDoseFastTidspunkt(doseFastTidspunkt);
                if (validateTidspunktResult != DssnKortdoseResult.Success)
                {
                    return validateTidspunktResult;
                }
            }

            if (isAkPrescription)
            {
                // Validate ak-prescription, the scenario where a doctor prescribes several doseFastTidspunkts for one or more
                // weekdays
                if (dosering != null && dosering.DoseFastTidspunkt != null && dosering.DoseFastTidspunkt.Count > 0 &&
                    dosering.DoseFastTidspunkt.Count < 8)
                {
                    // Every entry must carry a FastDose with a weekday list; one entry without one
                    // sends control to the InvalidDosering return below.
                    if (
                        !dosering.DoseFastTidspunkt.Any(
                            x => x.FastDose == null || x.FastDose.FasteUkedager == null))
                    {
                        foreach (var doseFastTidspunkt in dosering.DoseFastTidspunkt)
                        {
                            // Example: entries A with Monday and Wednesday and B with Wednesday
                            // give a count of 2 for Wednesday, so InvalidDosering.
                            foreach (var fasteUkedager in doseFastTidspunkt.FastDose.FasteUkedager)
                            {
                                // Counts the entries that hold this weekday; more than one
                                // means a weekday is used twice.
                                if (dosering.DoseFastTidspunkt.Count(x => x.FastDose.FasteUkedager.Any(y => y.DN == fasteUkedager.DN)) > 1)
                                {
                                    return DssnKortdoseResult.InvalidDosering;
                                }
                            }
                        }
                        // Since we have reached this far, everything is valid and we can return success here since this is a valid AK prescription
                        return DssnKortdoseResult.Success;
                    }
                }
                // Reached when the entry count is outside 1 to 7 or an entry lacks weekdays.
                // Because the AK branch returns here or above, the Tidsomrade, interval and unit
                // checks below never apply to AK prescriptions.
                return DssnKortdoseResult.InvalidDosering;
            }

            // Validate "doseringsdager"            
            List<CS> doseDaysCollection =
                dosering.DoseFastTidspunkt.Where(d => d.Tidsomrade != null).Select(d => d.Tidsomrade).ToList();

            // A time range repeated across dose times, as CS equality decides, is a SemanticError.
            if (doseDaysCollection.Count() != doseDaysCollection.Distinct().Count())
            {
                return DssnKortdoseResult.SemanticError;
            }

            // ValidateDoseFastTidspunkt already forbids both on one dose time; this forbids mixing
            // ranges and clock times across dose times.
            if (dosering.DoseFastTidspunkt.Any(d => d.Tidsomrade != null))
            {
                if (dosering.DoseFastTidspunkt.Any(d => d.Klokkeslett.HasValue))
                {
                    return DssnKortdoseResult.SemanticError;
                }
            }

            // Validate doses
            var intervals = dosering.DoseFastTidspunkt.Where(d => d.Intervall != null).Select(d => d.Intervall).Distinct();
            // All dose times must share one interval, must share one FastDose, and may not mix
            // intervals with fixed doses.
            if (intervals.Count() > 1)
            {
                return DssnKortdoseResult.SemanticError;
            }

            var dosages = dosering.DoseFastTidspunkt.Where(d => d.FastDose != null).Select(d => d.FastDose).Distinct();
            if (dosages.Count() > 1)
            {
                return DssnKortdoseResult.SemanticError;
            }

            if (intervals.Any() && dosages.Any())
            {
                return DssnKortdoseResult.SemanticError;
            }

            // All amounts must use a single unit code; amounts without Mengde are ignored.
            if (dosering.DoseFastTidspunkt.Where(x => x.Mengde != null).Select(x => x.Mengde.U).Distinct().Count() > 1)
            {
                return DssnKortdoseResult.SemanticError;
            }

            return DssnKortdoseResult.Success;
        }

        /// <summary>
        /// Checks one dose time on its own; the cross-entry rules live in ValidateDosering.
        /// </summary>
        private static DssnKortdoseResult ValidateDoseFastTidspunkt(DoseFastTidspunkt doseFastTidspunkt)
        {
            // True when FastDose and Intervall are both missing or both set, so exactly one of
            // them is required.
            if (doseFastTidspunkt == null || ((doseFastTidspunkt.FastDose == null) == (doseFastTidspunkt.Intervall == null)))
            {
                return DssnKortdoseResult.InvalidDosering;
            }

            // After the check above, this only fires for a FastDose that IsEmpty with no
            // Intervall.
            if (doseFastTidspunkt.FastDose == null || doseFastTidspunkt.FastDose.IsEmpty())
            {
                if (doseFastTidspunkt.Intervall == null)
                {
                    return DssnKortdoseResult.InvalidDosering;
                }
            }

            if (doseFastTidspunkt.Infusjonshastighet != null)
            {
                return DssnKortdoseResult.ComplexDosing;
            }

            // Together with the next check, each dose time must have exactly one of Tidsomrade or
            // Klokkeslett.
            if (doseFastTidspunkt.Tidsomrade != null && doseFastTidspunkt.Klokkeslett.HasValue)
            {
                return DssnKortdoseResult.SemanticError;    
            }

            if (doseFastTidspunkt.Tidsomrade == null && !doseFastTidspunkt.Klokkeslett.HasValue)
            {
                return DssnKortdoseResult.SemanticError;
            }

            // A clock time must be exact and a time range must not be, so GisEksakt follows from
            // which of the two is used.
            if (doseFastTidspunkt.GisEksakt && doseFastTidspunkt.Tidsomrade != null)
            {
                return DssnKortdoseResult.SemanticError;
            }

            if (!doseFastTidspunkt.GisEksakt && doseFastTidspunkt.Klokkeslett.HasValue)
            {
                return DssnKortdoseResult.SemanticError;
            }

            // A time range may only be combined with an interval counted in days.
            if (doseFastTidspunkt.Tidsomrade != null && doseFastTidspunkt.Intervall != null && doseFastTidspunkt.Intervall.U != CodingSystems.TimeUnit.Day.V)
            {
                return DssnKortdoseResult.SemanticError;
            }

            if (doseFastTidspunkt.Intervall != null && doseFastTidspunkt.Intervall.V == null)
            {
                return DssnKortdoseResult.SemanticError;
            }

            if (doseFastTidspunkt.Mengde != null)
            {
                if (doseFastTidspunkt.Mengde.V == null)
                {
                    return DssnKortdoseResult.SemanticError;
                }
            }

            if (doseFastTidspunkt.Tidsomrade != null)
            {
                if (String.IsNullOrEmpty(doseFastTidspunkt.Tidsomrade.V) || String.IsNullOrEmpty(doseFastTidspunkt.Tidsomrade.DN))
                {
                    return DssnKortdoseResult.SemanticError;
                }
            }

            // Weekday schedules need on and off periods in whole weeks; a missing value counts as
            // 0 and passes. Example: DagerPa 14 with DagerAv 7 passes, DagerPa 10 fails.
            if (doseFastTidspunkt.FastDose != null && doseFastTidspunkt.FastDose.FasteUkedager.Any())
            {
                int daysOff = doseFastTidspunkt.FastDose.DagerAv ?? 0;
                int daysOn = doseFastTidspunkt.FastDose.DagerPa ?? 0;
                if (daysOff % 7 != 0 || daysOn % 7 != 0)
                {
                    return DssnKortdoseResult.SemanticError;   
                }
            }

            return DssnKortdoseResult.Success;
        }

        /// <summary>
        /// Looks at every entry's rule together: entries without one are skipped, and no rule at
        /// all is Success.
        /// </summary>
        private DssnKortdoseResult ValidateDoseringsregel()
        {
            List<string> allDoseresEtter = structuredDose
                .Where(d => d.Doseringsregel != null && d.Doseringsregel.DoseresEtter != null)
                .Select(d => d.Doseringsregel.DoseresEtter.V)
                .Distinct().ToList();

            // Two entries naming different rules cannot be combined.
            if (allDoseresEtter.Count() > 1)
            {
                return DssnKortdoseResult.SemanticError;    
            }

            // If there is only one "doseres etter"-rule then it has to be a valid one
            if (allDoseresEtter.Any(v => CodingSystems.DoseresEtter.All.All(x => x.V != v)))
            {
                return DssnKortdoseResult.SemanticError;   
            }

            return DssnKortdoseResult.Success;
        }
        
        /// <summary>
        /// Start is required and end optional, but any value present must parse.
        /// </summary>
        private static DssnKortdoseResult ValidateStartAndEndTimes(Dosering dosering)
        {
            DateTime? startTid = (dosering.Starttidspunkt != null ? Utils.ParseXmlDate(dosering.Starttidspunkt.V) : null);
            DateTime? endTid = (dosering.Sluttidspunkt != null ? Utils.ParseXmlDate(dosering.Sluttidspunkt.V) : null);
            if (dosering.Starttidspunkt == null || !startTid.HasValue)
            {
                return DssnKortdoseResult.InvalidDosering;
            }

            if (dosering.Sluttidspunkt != null && !endTid.HasValue)
            {
                return DssnKortdoseResult.InvalidDosering;
            }

            // The end must be strictly after the start, so equal times fail.
            if (endTid.HasValue && startTid.Value >= endTid.Value)
            {
                return DssnKortdoseResult.InvalidDosering;
            }

            // Only midnight ends pass: an end at 12:30 fails, one at 00:00 passes.
            if (endTid.HasValue && endTid.Value.TimeOfDay > new TimeSpan())
            {
                // We can only validate that the end times are at 00:00:00
                // Otherwise, how would we know to pick the earlier sub-doses if the end times
                // are defined down to the minute?
                return DssnKortdoseResult.InvalidDosering;
            }
            return DssnKortdoseResult.Success;
        }

        /// <summary>
        /// Walks neighbouring pairs of the sorted list; with one entry the loop never runs and the
        /// result is Success.
        /// </summary>
        private DssnKortdoseResult ValidateSequence()
        {
            // Every dose but the last must have an end time, and doses must not overlap
            for (var i = 1; i < structuredDose.Count(); i++)
            {
                if (structuredDose[i - 1].Sluttidspunkt == null)
                {
                    return DssnKortdoseResult.SemanticError;
                }

                var sluttidspunkt = Utils.ParseXmlDate(structuredDose[i-1].Sluttidspunkt.V);
                // The start is read with ToDateTime while the end uses Utils.ParseXmlDate.
                var starttidspunkt = structuredDose[i].Starttidspunkt.ToDateTime();
                // A date that is missing or does not parse makes the dosering invalid.
                if (!sluttidspunkt.HasValue || !starttidspunkt.HasValue)
                {
                    return DssnKortdoseResult.InvalidDosering;
                }

                // Equal times pass, so one entry ending at 00:00 may be followed by one starting
                // at 00:00 that day.
                if (sluttidspunkt.Value > starttidspunkt.Value)
                {
                    return DssnKortdoseResult.SemanticError;
                }
            }

            return DssnKortdoseResult.Success;
        }
    }
}
