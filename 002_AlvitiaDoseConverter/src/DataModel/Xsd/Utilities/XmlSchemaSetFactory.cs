using System;
using System.Xml.Schema;

namespace Alvitia.DoseConverter.DataModel.Xsd.Utilities {

    /// <summary>
    /// The compiled schema set that input is validated against: the kith types, the 2010-04-01
    /// dosing elements and the Doseringer root, read once from the library's embedded schemas.
    /// </summary>
    public static class XmlSchemaSetFactory {

        private static readonly Lazy<XmlSchemaSet> instance = new Lazy<XmlSchemaSet>(Create);

        public static XmlSchemaSet GetInstance() {
            return instance.Value;
        }

        private static XmlSchemaSet Create() {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            foreach (string name in new[] { "kith.xsd", "Forskrivning-2010-04-01.xsd", "Doseringer.xsd" }) {
                using (var stream = typeof(XmlSchemaSetFactory).Assembly.GetManifestResourceStream(name)) {
                    schemaSet.Add(XmlSchema.Read(stream, null));
                }
            }
            schemaSet.Compile();
            return schemaSet;
        }
    }
}
