using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.IO;

namespace Utilities.BRIVOVO
{
    /// <summary>
    /// Class is meant to be used to validate an XML document against our known schemas    
    /// </summary>
    public class SchemaValidator
    {
        /// <summary>
        /// Reset at the start of each ValidateCatalog(XmlDocument) call. The message list is never
        /// cleared, so it builds up across calls.
        /// </summary>
        private Boolean m_bSuccess = true;
        private List<String> m_strLstEventMessages = new List<String>();

        /// <summary>
        /// Accessor for the messages associated with all save validation failures
        /// </summary>
        public List<String> Messages
        {
            get
            {
                // Returns the live list, not a copy. Messages from earlier validations stay in it,
                // and callers can change it.
                return m_strLstEventMessages;
            }            
        }

        /// <summary>
        /// Validates a catalog
        /// </summary>
        /// <param name="strCatalogURI">The file path to the catalog file to validate</param>
        /// <returns>true on sucess (i.e. no validation failures)</returns>
        public Boolean ValidateCatalog(String strCatalogURI)
        {                        
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file refers
            // to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strCatalogURI);

            return ValidateCatalog(xmlDoc);
        }

        /// <summary>
        /// Overload of ValidateCatalog to support manually verifying the catalog outside of the schema's
        /// requirement that the namespace be defined at the document create.  For verifying the catalogs 
        /// from the catalog editor scripts.
        /// </summary>
        /// <param name="doc">The document that you want to have validated.</param>
        /// <returns>Returns false if the document does not match the schemas.</returns>
        public Boolean ValidateCatalog(XmlDocument doc)
        {
            m_bSuccess = true;

            XmlReaderSettings schemaReader = new XmlReaderSettings();
            Assembly assem = Assembly.GetExecutingAssembly();

            String strProp;
            XmlAttribute dmAttr;
            Stream strm;
            XmlReader reader;
            
            strProp = "openmanage/cm/dm";
            // Target namespace
            dmAttr = doc.CreateAttribute("xmlns");
            // This sets a default namespace on the root that matches the schemas' target
            // namespace. It changes the caller's document, not a copy.
            dmAttr.Value = strProp;

            // Add the namespace attribute to the document
            doc.DocumentElement.SetAttributeNode(dmAttr);
            
            strm = assem.GetManifestResourceStream("Utilities.BRIVOVO.schema.Manifest.xsd");
            reader = XmlReader.Create(strm);
            // All five schemas are added to one set under the same target namespace.
            // GetManifestResourceStream returns null for an unknown resource name, and
            // XmlReader.Create then throws.
            schemaReader.Schemas.Add(strProp, reader);
                        
            strm = assem.GetManifestResourceStream("Utilities.BRIVOVO.schema.InventoryComponent.xsd");
            reader = XmlReader.Create(strm);
            schemaReader.Schemas.Add(strProp, reader);

            strm = assem.GetManifestResourceStream("Utilities.BRIVOVO.schema.Bundle.xsd");
            reader = XmlReader.Create(strm);
            schemaReader.Schemas.Add(strProp, reader);

            strm = assem.GetManifestResourceStream("Utilities.BRIVOVO.schema.DataModelCore.xsd");
            reader = XmlReader.Create(strm);
            schemaReader.Schemas.Add(strProp, reader);

            strm = assem.GetManifestResourceStream("Utilities.BRIVOVO.schema.package.xsd");
            reader = XmlReader.Create(strm);
            schemaReader.Schemas.Add(strProp, reader);
                        
            schemaReader.ValidationType = ValidationType.Schema;
            // Without a handler, the first validation error would throw. With it, every error is
            // recorded and reading goes on to the end.
            schemaReader.ValidationEventHandler += new ValidationEventHandler(MyValidationEventHandler);

            // Validation happens only while a reader is read, so the DOM is parsed again from its
            // InnerXml. Reading to the end drives every check.
            XmlReader xValid = XmlReader.Create(new StringReader(doc.InnerXml), schemaReader);

            while (xValid.Read()) ;

            return m_bSuccess;
        }

        /// <summary>
        /// Public so it can be attached as the handler. Each event records its message and marks
        /// the current run as failed.
        /// </summary>
        public void MyValidationEventHandler(object sender, ValidationEventArgs args)
        {
            m_strLstEventMessages.Add(args.Message);
            m_bSuccess = false;
        }
    }
}
