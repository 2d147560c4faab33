using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using Xml.Schema.Linq;

namespace Alvitia.DoseConverter.DataModel.Stds {
    #region Schema Types

    /// <summary>
    /// Coded value (kith CS): code V and display name DN. Two codes are equal when V and DN are, so
    /// Distinct finds a repeated time range.
    /// </summary>
    public class CS : XTypedElement {

        public string V {
            get {
                return (string)this.Untyped.Attribute("V");
            }
        }

        public string DN {
            get {
                return (string)this.Untyped.Attribute("DN");
            }
        }

        public override bool Equals(object obj) {
            CS other = obj as CS;
            return other != null && this.V == other.V && this.DN == other.DN;
        }

        public override int GetHashCode() {
            return (this.V ?? "").GetHashCode();
        }
    }

    /// <summary>
    /// Coded value from a named code system (kith CV): code V, system S, display name DN and
    /// original text OT.
    /// </summary>
    public class CV : XTypedElement {

        public static explicit operator CV(XElement xe) {
            return XTypedServices.ToXTypedElement<CV>(xe, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
        }

        public string V {
            get {
                return (string)this.Untyped.Attribute("V");
            }
        }

        public string S {
            get {
                return (string)this.Untyped.Attribute("S");
            }
        }

        public string DN {
            get {
                return (string)this.Untyped.Attribute("DN");
            }
        }

        public string OT {
            get {
                return (string)this.Untyped.Attribute("OT");
            }
        }
    }

    /// <summary>
    /// Physical quantity (kith PQ): value V and unit U. Two quantities are equal when V and U are, so
    /// Distinct sees one interval shared by several time points.
    /// </summary>
    public class PQ : XTypedElement {

        public double? V {
            get {
                return (double?)this.Untyped.Attribute("V");
            }
        }

        public string U {
            get {
                return (string)this.Untyped.Attribute("U");
            }
            set {
                this.Untyped.SetAttributeValue("U", value);
            }
        }

        public override bool Equals(object obj) {
            PQ other = obj as PQ;
            return other != null && this.V == other.V && this.U == other.U;
        }

        public override int GetHashCode() {
            return this.V.GetHashCode();
        }
    }

    /// <summary>
    /// Point in time (kith TS): V is a date or a date-time. Ordered by that date, so doserings sort
    /// by their start; a missing or unreadable date comes first.
    /// </summary>
    public class TS : XTypedElement, IComparable<TS> {

        public string V {
            get {
                return (string)this.Untyped.Attribute("V");
            }
        }

        public int CompareTo(TS other) {
            // ToDateTime is an extension that gives null for a null TS.
            return Nullable.Compare(this.ToDateTime(), other.ToDateTime());
        }
    }

    /// <summary>
    /// Web address (kith URL): V is the URI. REF reads its element metadata through IXMetaData.
    /// </summary>
    public class URL : XTypedElement, IXMetaData {

        public Uri V {
            get {
                string v = (string)this.Untyped.Attribute("V");
                return v == null ? null : new Uri(v, UriKind.RelativeOrAbsolute);
            }
            set {
                this.Untyped.SetAttributeValue("V", value == null ? null : value.OriginalString);
            }
        }

        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary {
            get {
                // URL has attributes only.
                return new Dictionary<XName, Type>();
            }
        }

        XTypedElement IXMetaData.Content {
            get {
                return this;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("URL", "http://www.kith.no/xmlstds");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.Fragment;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance;
            }
        }

        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    #endregion
}
