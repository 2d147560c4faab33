// Stand-in for the LinqToXsd runtime (namespace Xml.Schema.Linq); see XTypedElement.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Xml.Schema.Linq {

    public interface IXMetaData {
        Dictionary<XName, Type> LocalElementsDictionary { get; }
        XTypedElement Content { get; }
        XName SchemaName { get; }
        SchemaOrigin TypeOrigin { get; }
        ILinqToXsdTypeManager TypeManager { get; }
        ContentModelEntity GetContentModel();
    }

    /// <summary>
    /// Maps the global elements of a schema to the typed classes that stand for them.
    /// </summary>
    public interface ILinqToXsdTypeManager {
        Dictionary<XName, Type> GlobalElementDictionary { get; }
    }

    public enum SchemaOrigin {
        Element,
        Fragment,
    }

    public class ContentModelEntity {
        public static readonly ContentModelEntity Default = new ContentModelEntity();
    }

    public class LinqToXsdException : Exception {
        public LinqToXsdException(string message) : base(message) {
        }
    }

    public static class XTypedServices {

        /// <summary>
        /// A typed view of class T over the element itself, not a copy; null for a null element.
        /// </summary>
        public static T ToXTypedElement<T>(XElement xe, ILinqToXsdTypeManager typeManager) where T : XTypedElement, new() {
            if (xe == null) {
                return null;
            }
            T typed = new T();
            typed.Untyped = xe;
            return typed;
        }

        public static T ToXTypedElement<T, TContent>(XElement xe, ILinqToXsdTypeManager typeManager) where T : XTypedElement, new() where TContent : XTypedElement {
            return ToXTypedElement<T>(xe, typeManager);
        }

        /// <summary>
        /// The typed class that the type manager gives for the element's name, or null when it has none.
        /// </summary>
        public static XTypedElement ToXTypedElement(XElement xe, ILinqToXsdTypeManager typeManager) {
            Type type;
            if (xe == null || !typeManager.GlobalElementDictionary.TryGetValue(xe.Name, out type)) {
                return null;
            }
            XTypedElement typed = (XTypedElement)Activator.CreateInstance(type);
            typed.Untyped = xe;
            return typed;
        }

        public static T Load<T, TContent>(string xmlFile, ILinqToXsdTypeManager typeManager) where T : XTypedElement, new() where TContent : XTypedElement {
            return ToXTypedElement<T>(XElement.Load(xmlFile), typeManager);
        }

        public static T Load<T, TContent>(TextReader xmlFile, ILinqToXsdTypeManager typeManager) where T : XTypedElement, new() where TContent : XTypedElement {
            return ToXTypedElement<T>(XElement.Load(xmlFile), typeManager);
        }

        public static T Parse<T, TContent>(string xml, ILinqToXsdTypeManager typeManager) where T : XTypedElement, new() where TContent : XTypedElement {
            return ToXTypedElement<T>(XElement.Parse(xml), typeManager);
        }

        public static void Save(string xmlFile, XElement xe) {
            xe.Save(xmlFile);
        }

        public static void Save(TextWriter tw, XElement xe) {
            xe.Save(tw);
        }

        public static void Save(XmlWriter xmlWriter, XElement xe) {
            xe.Save(xmlWriter);
        }

        /// <summary>
        /// A copy of an object whose element already sits in a tree, else the object itself.
        /// </summary>
        public static XTypedElement GetCloneIfRooted(XTypedElement typed) {
            if (typed.Untyped.Parent != null || typed.Untyped.Document != null) {
                return typed.Clone();
            }
            return typed;
        }

        /// <summary>
        /// Gives the content's element the root's schema name and makes it the root's element.
        /// </summary>
        public static void SetName(XTypedElement root, XTypedElement content) {
            content.Untyped.Name = ((IXMetaData)root).SchemaName;
            root.Untyped = content.Untyped;
        }
    }
}
