/*
 * Typed views over the 2010-04-01 dosing elements, one class per element, each property reading
 * one child by name in the Forskrivning namespace. Every property wraps the child element itself
 * rather than a copy, so edits through a view change the XML it came from, and a missing child
 * gives null (or a null value). FastDose, like the kith CS and PQ types, overrides equality so
 * that identical plans on different time points compare equal. The type manager at the end maps
 * global element names to these classes for the runtime's untyped conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xml.Schema.Linq;
using Alvitia.DoseConverter.DataModel.Stds;

namespace Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01 {
    #region Schema Global Elements

    /// <summary>
    /// One dosing period: optional start and end, an optional dosing rule, and either fixed time
    /// points or as-needed doses.
    /// </summary>
    public class Dosering : XTypedElement {

        /// <summary>
        /// Wraps the given element without copying it; a null element gives null.
        /// </summary>
        public static explicit operator Dosering(XElement xe) {
            return XTypedServices.ToXTypedElement<Dosering>(xe, LinqToXsdTypeManager.Instance);
        }

        /// <summary>
        /// Null when absent; TS compares by date, which is how StructuredDosingHasher orders
        /// doserings.
        /// </summary>
        public TS Starttidspunkt {
            get {
                return this.GetElement<TS>(Utils.NamespaceNameForskrivning24 + "Starttidspunkt");
            }
        }

        public TS Sluttidspunkt {
            get {
                return this.GetElement<TS>(Utils.NamespaceNameForskrivning24 + "Sluttidspunkt");
            }
        }

        /// <summary>
        /// Null when the dosering has no rule.
        /// </summary>
        public Doseringsregel Doseringsregel {
            get {
                return this.GetElement<Doseringsregel>(Utils.NamespaceNameForskrivning24 + "Doseringsregel");
            }
        }

        /// <summary>
        /// A fresh list on each read, in document order: adding to or removing from it leaves the
        /// XML unchanged, but the views in it are live.
        /// </summary>
        public IList<DoseFastTidspunkt> DoseFastTidspunkt {
            get {
                return this.GetElements<DoseFastTidspunkt>(Utils.NamespaceNameForskrivning24 + "DoseFastTidspunkt");
            }
        }

        public IList<DoseEtterBehov> DoseEtterBehov {
            get {
                return this.GetElements<DoseEtterBehov>(Utils.NamespaceNameForskrivning24 + "DoseEtterBehov");
            }
        }
    }
    #endregion
    #region Local Element Types

    /// <summary>
    /// Only the DoseresEtter code is typed; the tests expect codes outside
    /// CodingSystems.DoseresEtter.All to be rejected.
    /// </summary>
    public class Doseringsregel : XTypedElement {

        public CS DoseresEtter {
            get {
                return this.GetElement<CS>(Utils.NamespaceNameForskrivning24 + "DoseresEtter");
            }
        }
    }

    /// <summary>
    /// A dose at a fixed time point: the typeDose part (Mengde, Intervall, Infusjonshastighet) and
    /// when it is given.
    /// </summary>
    public class DoseFastTidspunkt : XTypedElement {

        /// <summary>
        /// StructuredDosingHasher reads only V from this, never the unit.
        /// </summary>
        public PQ Mengde {
            get {
                return this.GetElement<PQ>(Utils.NamespaceNameForskrivning24 + "Mengde");
            }
        }

        public PQ Intervall {
            get {
                return this.GetElement<PQ>(Utils.NamespaceNameForskrivning24 + "Intervall");
            }
        }

        /// <summary>
        /// Infusjonshastighet has no typed members, so only its presence can be read here.
        /// </summary>
        public Infusjonshastighet Infusjonshastighet {
            get {
                return this.GetElement<Infusjonshastighet>(Utils.NamespaceNameForskrivning24 + "Infusjonshastighet");
            }
        }

        /// <summary>
        /// The xs:time value as a DateTime on today's date.
        /// </summary>
        public DateTime? Klokkeslett {
            // Null when there is no Klokkeslett element.
            get {
                return (DateTime?)this.Untyped.Element(Utils.NamespaceNameForskrivning24 + "Klokkeslett");
            }
        }

        public CS Tidsomrade {
            get {
                return this.GetElement<CS>(Utils.NamespaceNameForskrivning24 + "Tidsomrade");
            }
        }

        /// <summary>
        /// The explicit bool conversion needs the element: XElement's conversion throws when it is
        /// absent, and StructuredDosingHasher reads this for every time point.
        /// </summary>
        public bool GisEksakt {
            get {
                return (bool)this.Untyped.Element(Utils.NamespaceNameForskrivning24 + "GisEksakt");
            }
        }

        public FastDose FastDose {
            get {
                return this.GetElement<FastDose>(Utils.NamespaceNameForskrivning24 + "FastDose");
            }
        }
    }

    /// <summary>
    /// No typed members; only how many of these a dosering has can be read.
    /// </summary>
    public class DoseEtterBehov : XTypedElement {
    }

    public class Infusjonshastighet : XTypedElement {
    }

    /// <summary>
    /// Fixed weekdays and an on/off cycle in days. Two plans are equal when their weekdays and cycle
    /// are, so Distinct sees one plan shared by several time points.
    /// </summary>
    public class FastDose : XTypedElement {

        /// <summary>
        /// Order counts in Equals, so Mandag then Torsdag differs from Torsdag then Mandag.
        /// </summary>
        public IList<CS> FasteUkedager {
            get {
                return this.GetElements<CS>(Utils.NamespaceNameForskrivning24 + "FasteUkedager");
            }
        }

        /// <summary>
        /// Null when absent; the int? conversion throws on text that is not an integer. With
        /// DagerPa 21 and DagerAv 7 the cycle is 21 days on, 7 off.
        /// </summary>
        public int? DagerPa {
            get {
                return (int?)this.Untyped.Element(Utils.NamespaceNameForskrivning24 + "DagerPa");
            }
        }

        public int? DagerAv {
            get {
                return (int?)this.Untyped.Element(Utils.NamespaceNameForskrivning24 + "DagerAv");
            }
        }

        public override bool Equals(object obj) {
            FastDose other = obj as FastDose;
            return other != null && this.FasteUkedager.SequenceEqual(other.FasteUkedager) && this.DagerPa == other.DagerPa && this.DagerAv == other.DagerAv;
        }

        /// <summary>
        /// Consistent with Equals: equal plans have equal weekday sequences and so equal counts,
        /// and plans that only share a count are told apart by Equals.
        /// </summary>
        public override int GetHashCode() {
            return this.FasteUkedager.Count;
        }
    }
    #endregion

    /// <summary>
    /// Maps the global elements of the 2010-04-01 schema set to their typed classes.
    /// </summary>
    public class LinqToXsdTypeManager : ILinqToXsdTypeManager {

        /// <summary>
        /// One shared instance, which the explicit conversions in this namespace and the kith types
        /// CV and URL pass on.
        /// </summary>
        private static readonly LinqToXsdTypeManager instance = new LinqToXsdTypeManager();

        /// <summary>
        /// Two entries; any other name, the Doseringer root included, has no mapping.
        /// </summary>
        private readonly Dictionary<XName, Type> globalElementDictionary = new Dictionary<XName, Type> {
            { XName.Get("REF", "http://www.kith.no/xmlstds"), typeof(REF) },
            { Utils.NamespaceNameForskrivning24 + "Dosering", typeof(Dosering) },
        };

        public static LinqToXsdTypeManager Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// Reachable only through the interface; XTypedServices.ToXTypedElement(XElement, manager)
        /// looks names up here and gives null for an unmapped one.
        /// </summary>
        Dictionary<XName, Type> ILinqToXsdTypeManager.GlobalElementDictionary {
            get {
                return this.globalElementDictionary;
            }
        }
    }
}
