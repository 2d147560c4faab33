/*
 * Provides helpers for dose XML: parsing date strings, and moving a V2013_10_08 Dosering tree into
 * the namespace of the V2010_04_01 types. That conversion lets the newer format be read through
 * the same classes that DssnTextGenerator uses.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Alvitia.DoseConverter.DataModel.Forskrivning.V2010_04_01;
using Alvitia.DoseConverter.DataModel.Stds;

namespace Alvitia.DoseConverter
{
    public static class Utils
    {
        /// <summary>
        /// The two namespaces that ConvertDoseringVersion moves elements between; Forskrivning24 is
        /// the target that the V2010_04_01 Dosering cast reads.
        /// </summary>
        public static readonly XNamespace NamespaceNameForskrivning24 = XNamespace.Get("http://www.kith.no/xmlstds/eresept/forskrivning/2010-04-01");
        public static readonly XNamespace NamespaceNameForskrivning25 = XNamespace.Get("http://www.kith.no/xmlstds/eresept/forskrivning/2013-10-08");


        /// <summary>
        /// Tries a plain date first, then the sortable "s" pattern that includes the time. Anything
        /// else, including null or empty input, gives null.
        /// </summary>
        public static DateTime? ParseXmlDate(string dateTime)
        {
            DateTime date;
            if (!DateTime.TryParseExact(dateTime, "yyyy-MM-dd", null, DateTimeStyles.None, out date))
            {
                if (!DateTime.TryParseExact(dateTime, "s", null, DateTimeStyles.None, out date))
                {
                    return null;
                }
            }

            return date;
        }

        /// <summary>
        /// A null TS or an empty V gives null without any parsing.
        /// </summary>
        public static DateTime? ToDateTime(this TS dateTime)
        {
            if (dateTime != null && !string.IsNullOrEmpty(dateTime.V))
            {
                return ParseXmlDate(dateTime.V);
            }
            return null;
        }

        /// <summary>
        /// Replace the current namespacename for xelement with new namespacename
        /// </summary>
        /// <param name="xElement">Element to be processed</param>
        /// <param name="oldNamespace">Old namespace</param>
        /// <param name="newNamespace">New namespace</param>
        public static void ReplaceNamespace(this XElement xElement, XNamespace oldNamespace, XNamespace newNamespace)
        {
            // Only elements already in oldNamespace change. An existing xmlns attribute is
            // rewritten to the new namespace so it agrees with the renamed element, and none is
            // added when it is absent.
            if (xElement.Name.NamespaceName == oldNamespace.NamespaceName)
            {
                var xAttr = xElement.Attribute("xmlns");
                if (xAttr != null)
                {
                    xElement.SetAttributeValue("xmlns", newNamespace.NamespaceName);
                }
                xElement.Name = newNamespace + xElement.Name.LocalName;
            }
        }

        /// <summary>
        /// Renames every element of the tree, root included, from the V2013_10_08 namespace to the
        /// V2010_04_01 one. It then converts that same element with the explicit Dosering cast.
        /// </summary>
        public static Dosering ConvertDoseringVersion(Alvitia.DoseConverter.DataModel.Forskrivning.V2013_10_08.Dosering dosering25)
        {
            foreach (var xNode in dosering25.Untyped.DescendantsAndSelf())
            {
                ReplaceNamespace(xNode, NamespaceNameForskrivning25, NamespaceNameForskrivning24);
            }
            return (Dosering)dosering25.Untyped;
        }
    }
}
