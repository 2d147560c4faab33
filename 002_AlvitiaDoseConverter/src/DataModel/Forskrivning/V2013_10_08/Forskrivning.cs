using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Xml.Schema.Linq;

namespace Alvitia.DoseConverter.DataModel.Forskrivning.V2013_10_08 {

    /// <summary>
    /// Dosering of the 2013-10-08 schema; Utils.ConvertDoseringVersion reads it as a 2010-04-01
    /// Dosering.
    /// </summary>
    public class Dosering : XTypedElement {

        public static explicit operator Dosering(XElement xe) {
            return XTypedServices.ToXTypedElement<Dosering>(xe, LinqToXsdTypeManager.Instance);
        }
    }

    /// <summary>
    /// Maps the global elements of the 2013-10-08 schema to their typed classes.
    /// </summary>
    public class LinqToXsdTypeManager : ILinqToXsdTypeManager {

        private static readonly LinqToXsdTypeManager instance = new LinqToXsdTypeManager();

        private readonly Dictionary<XName, Type> globalElementDictionary = new Dictionary<XName, Type> {
            { Utils.NamespaceNameForskrivning25 + "Dosering", typeof(Dosering) },
        };

        public static LinqToXsdTypeManager Instance {
            get {
                return instance;
            }
        }

        Dictionary<XName, Type> ILinqToXsdTypeManager.GlobalElementDictionary {
            get {
                return this.globalElementDictionary;
            }
        }
    }
}
