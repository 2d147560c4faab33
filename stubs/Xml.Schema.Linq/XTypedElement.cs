// Stand-in for the LinqToXsd runtime (namespace Xml.Schema.Linq), which no package source here
// serves. Written from the calls that this repository's generated and typed data classes make: a
// typed object is a live view over its XElement, so what is set through it shows in the XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Xml.Schema.Linq {

    /// <summary>
    /// Base of every typed class: holds the element that the typed members read and write.
    /// </summary>
    public class XTypedElement {

        private XElement untyped;

        /// <summary>
        /// Starts with an empty element named by the schema name where the class gives one, else by
        /// the class name.
        /// </summary>
        public XTypedElement() {
            this.untyped = new XElement(this is IXMetaData ? ((IXMetaData)this).SchemaName : this.GetType().Name);
        }

        public virtual XElement Untyped {
            get {
                return this.untyped;
            }
            set {
                this.untyped = value;
            }
        }

        /// <summary>
        /// A typed object of the same class over a deep copy of the element.
        /// </summary>
        public virtual XTypedElement Clone() {
            XTypedElement clone = (XTypedElement)Activator.CreateInstance(this.GetType());
            clone.Untyped = new XElement(this.Untyped);
            return clone;
        }

        public override string ToString() {
            return this.Untyped.ToString();
        }

        /// <summary>
        /// The first child element of that name as a typed view, or null when there is none.
        /// </summary>
        protected T GetElement<T>(XName name) where T : XTypedElement, new() {
            return XTypedServices.ToXTypedElement<T>(this.Untyped.Element(name), null);
        }

        /// <summary>
        /// Every child element of that name as a typed view, in document order.
        /// </summary>
        protected IList<T> GetElements<T>(XName name) where T : XTypedElement, new() {
            return this.Untyped.Elements(name).Select(xe => XTypedServices.ToXTypedElement<T>(xe, null)).ToList();
        }
    }
}
