using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xml.Schema.Linq;
using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;

namespace Alvitia.DoseConverter.DataModel {

    /// <summary>
    /// Root element Doseringer, in no namespace: the list of doserings that one conversion takes.
    /// </summary>
    public class Doseringer : XTypedElement, IEnumerable<Dosering> {

        public static explicit operator Doseringer(XElement xe) {
            return XTypedServices.ToXTypedElement<Doseringer>(xe, LinqToXsdTypeManager.Instance);
        }

        public Doseringer() :
                base() {
        }

        /// <summary>
        /// A dosering whose element already sits in another tree is copied in, not moved.
        /// </summary>
        public Doseringer(IList<Dosering> dosering) :
                base() {
            this.Untyped = new XElement("Doseringer", dosering.Select(d => d.Untyped));
        }

        public IList<Dosering> Dosering {
            get {
                return this.GetElements<Dosering>(Utils.NamespaceNameForskrivning24 + "Dosering");
            }
        }

        public IEnumerator<Dosering> GetEnumerator() {
            return this.Dosering.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
