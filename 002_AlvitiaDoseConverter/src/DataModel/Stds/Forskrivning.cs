/*
 * Gives the schema element REF a typed LINQ to XSD wrapper whose value lives in a URL content
 * object, and adds XRootNamespace for loading, parsing and saving whole documents whose root the
 * V2010_04_01 type manager recognises. REF keeps two views of one element, the base untyped
 * XElement and ContentField, and the constructors, SetInnerType and the Untyped setter keep them
 * in step. Load, Parse and the explicit cast all go through XTypedServices with the same type
 * manager instance, so the root element must be one that this manager maps to a typed class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Xml.Schema.Linq;

namespace Alvitia.DoseConverter.DataModel.Stds {
    #region Schema Global Elements
    
    /// <summary>
    /// Element-level wrapper with no schema content of its own: V, the local element table and
    /// cloning are all forwarded to the URL it holds.
    /// </summary>
    public class REF: XTypedElement, IXMetaData {
        
        /// <summary>
        /// Holds the element's value; it is assigned only in SetInnerType and read by Content, V,
        /// Clone and the IXMetaData members.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private URL ContentField;
        
        /// <summary>
        /// Wraps an existing XElement as a REF with URL content, using the same type manager as
        /// Load and Parse.
        /// </summary>
        public static explicit operator REF(XElement xe) {
            return XTypedServices.ToXTypedElement<REF, URL>(xe, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Starts with an empty URL, so Content and V can be used at once without a null check.
        /// </summary>
        public REF() : 
                base() {
            this.SetInnerType(new URL());
        }
        
        /// <summary>
        /// The given URL goes through SetInnerType rather than being stored directly.
        /// </summary>
        public REF(URL content) : 
                base() {
            this.SetInnerType(content);
        }
        
        public override XElement Untyped {
            get {
                return base.Untyped;
            }
            // Both the base wrapper and ContentField must get the new element; if only the base
            // were set, V would read the old element while Untyped returned the new one.
            set {
                base.Untyped = value;
                this.ContentField.Untyped = value;
            }
        }

        public URL Content {
            get {
                return this.ContentField;
            }
        }

        /// <summary>
        /// Reads and writes go straight to ContentField, so a REF and the URL returned by Content
        /// show the same value.
        /// </summary>
        public Uri V {
            get {
                return this.ContentField.V;
            }
            set {
                this.ContentField.V = value;
            }
        }

        /// <summary>
        /// REF declares no child elements itself, so the table comes from the URL content.
        /// </summary>
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary {
            get {
                return (this.Content as IXMetaData).LocalElementsDictionary;
            }
        }
        
        XTypedElement IXMetaData.Content {
            get {
                return this.Content;
            }
        }
        
        /// <summary>
        /// The qualified name under which this element is identified for the type manager and
        /// XTypedServices.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("REF", "http://www.kith.no/xmlstds");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.Element;
            }
        }
        
        /// <summary>
        /// The same singleton instance that Load, Parse and the cast use, so every typed lookup
        /// goes through one mapping.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance;
            }
        }
        
        /// <summary>
        /// Each Save overload writes only this element's Untyped, not a surrounding document.
        /// </summary>
        public void Save(string xmlFile) {
            XTypedServices.Save(xmlFile, this.Untyped);
        }
        
        public void Save(TextWriter tw) {
            XTypedServices.Save(tw, this.Untyped);
        }
        
        public void Save(XmlWriter xmlWriter) {
            XTypedServices.Save(xmlWriter, this.Untyped);
        }
        
        /// <summary>
        /// Load and Parse build a REF whose content type is URL, with the shared type manager doing
        /// the mapping.
        /// </summary>
        public static REF Load(string xmlFile) {
            return XTypedServices.Load<REF, URL>(xmlFile, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
        }
        
        public static REF Load(TextReader xmlFile) {
            return XTypedServices.Load<REF, URL>(xmlFile, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
        }
        
        public static REF Parse(string xml) {
            return XTypedServices.Parse<REF, URL>(xml, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Clones the URL content and passes the copy to the REF(URL) constructor, so it goes
        /// through SetInnerType again.
        /// </summary>
        public override XTypedElement Clone() {
            return new REF((URL)this.Content.Clone());
        }
        
        /// <summary>
        /// The parameter shadows the field, so the assignment needs this. to reach the field.
        /// GetCloneIfRooted is applied before storing, and SetName is then called with this element
        /// and the stored content.
        /// </summary>
        private void SetInnerType(URL ContentField) {
            this.ContentField = ((URL)(XTypedServices.GetCloneIfRooted(ContentField)));
            XTypedServices.SetName(this, this.ContentField);
        }

        /// <summary>
        /// Returns the default model; REF has no content model beyond its URL value.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    #endregion
    #region Root Namespace Classes
    
    /// <summary>
    /// Document-level holder: doc is the parsed XDocument and rootObject is the typed view of its
    /// root. The REF property exposes that view as a REF.
    /// </summary>
    public class XRootNamespace {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XDocument doc;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedElement rootObject;

        /// <summary>
        /// Uses as, so it returns null when the root maps to a typed class other than REF.
        /// </summary>
        public REF REF {
            get {
                return this.rootObject as REF;
            }
        }

        /// <summary>
        /// Called only by the Load and Parse factories, which fill doc and rootObject before
        /// returning.
        /// </summary>
        private XRootNamespace() {
        }
        
        /// <summary>
        /// Builds a new document around root's underlying element and keeps root as the typed root
        /// object.
        /// </summary>
        public XRootNamespace(REF root) {
            this.doc = new XDocument(root.Untyped);
            this.rootObject = root;
        }

        public XDocument XDocument {
            get {
                return this.doc;
            }
        }
        
        /// <summary>
        /// Every Load and Parse overload follows the same steps: read the XDocument, map its root
        /// through the shared type manager, and throw LinqToXsdException when no typed class
        /// matches. A returned object therefore never has a null rootObject.
        /// </summary>
        public static XRootNamespace Load(string xmlFile) {
            XRootNamespace obj = new XRootNamespace();
            obj.doc = XDocument.Load(xmlFile);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(obj.doc.Root, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            obj.rootObject = rootObj;
            return obj;
        }
        
        public static XRootNamespace Load(string xmlFile, LoadOptions options) {
            XRootNamespace obj = new XRootNamespace();
            obj.doc = XDocument.Load(xmlFile, options);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(obj.doc.Root, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            obj.rootObject = rootObj;
            return obj;
        }
        
        public static XRootNamespace Load(TextReader textReader) {
            XRootNamespace obj = new XRootNamespace();
            obj.doc = XDocument.Load(textReader);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(obj.doc.Root, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            obj.rootObject = rootObj;
            return obj;
        }
        
        public static XRootNamespace Load(TextReader textReader, LoadOptions options) {
            XRootNamespace obj = new XRootNamespace();
            obj.doc = XDocument.Load(textReader, options);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(obj.doc.Root, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            obj.rootObject = rootObj;
            return obj;
        }
        
        public static XRootNamespace Load(XmlReader xmlReader) {
            XRootNamespace obj = new XRootNamespace();
            obj.doc = XDocument.Load(xmlReader);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(obj.doc.Root, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            obj.rootObject = rootObj;
            return obj;
        }
        
        /// <summary>
        /// Parse takes the XML text itself, not a path; the overload with options hands LoadOptions
        /// to XDocument.Parse.
        /// </summary>
        public static XRootNamespace Parse(string text) {
            XRootNamespace obj = new XRootNamespace();
            obj.doc = XDocument.Parse(text);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(obj.doc.Root, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            obj.rootObject = rootObj;
            return obj;
        }
        
        public static XRootNamespace Parse(string text, LoadOptions options) {
            XRootNamespace obj = new XRootNamespace();
            obj.doc = XDocument.Parse(text, options);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(obj.doc.Root, Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01.LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            obj.rootObject = rootObj;
            return obj;
        }
        
        /// <summary>
        /// These overloads write the whole doc, unlike REF.Save, which writes only its own element.
        /// </summary>
        public virtual void Save(string fileName) {
            this.doc.Save(fileName);
        }
        
        public virtual void Save(TextWriter textWriter) {
            this.doc.Save(textWriter);
        }
        
        public virtual void Save(XmlWriter writer) {
            this.doc.Save(writer);
        }
        
        public virtual void Save(TextWriter textWriter, SaveOptions options) {
            this.doc.Save(textWriter, options);
        }
        
        public virtual void Save(string fileName, SaveOptions options) {
            this.doc.Save(fileName, options);
        }
    }
    #endregion
}
