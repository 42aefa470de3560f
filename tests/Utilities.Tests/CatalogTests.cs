/*
 * Checks SchemaValidator.ValidateCatalog on small manifests, given both as a file path and as a
 * loaded XmlDocument. Known elements must pass, with or without the default namespace, and leave
 * Messages empty. An unknown element, or text inside Package, must fail and leave a message naming
 * the problem.
 */
using System;
using System.IO;
using System.Xml;
using Utilities.BRIVOVO;
using Xunit;

namespace Utilities.Tests
{
    public class CatalogTests : TempFolderTest
    {
        /// <summary>
        /// Bundle appears twice, once with a name and once without, so the passing case has
        /// repeated entries and a missing attribute.
        /// </summary>
        private const string Catalog =
            "<Manifest xmlns=\"openmanage/cm/dm\"><Bundle name=\"b\" /><InventoryComponent />" +
            "<Package path=\"p.exe\" /><Bundle /></Manifest>";

        [Fact]
        public void ValidateCatalogAcceptsEachEntryAndRejectsWhatTheSchemasDont()
        {
            string strFile = Path.Combine(m_strDir, "catalog.xml");
            File.WriteAllText(strFile, Catalog);
            SchemaValidator validator = new SchemaValidator();
            Assert.True(validator.ValidateCatalog(strFile));
            Assert.Empty(validator.Messages);

            XmlDocument docWithoutNamespace = new XmlDocument();
            // Stripping the xmlns attribute by string replacement leaves every element in no
            // namespace, which must also pass.
            docWithoutNamespace.LoadXml(Catalog.Replace(" xmlns=\"openmanage/cm/dm\"", ""));
            Assert.True(new SchemaValidator().ValidateCatalog(docWithoutNamespace));

            // Each failing case gets a new validator, so its Messages hold only that document's
            // errors.
            SchemaValidator unknownValidator = new SchemaValidator();
            XmlDocument docUnknown = new XmlDocument();
            docUnknown.LoadXml("<Manifest><Bundle /><Unknown /></Manifest>");
            Assert.False(unknownValidator.ValidateCatalog(docUnknown));
            Assert.Contains(unknownValidator.Messages, m => m.Contains("Unknown"));

            SchemaValidator textValidator = new SchemaValidator();
            XmlDocument docText = new XmlDocument();
            docText.LoadXml("<Manifest><Package>text</Package></Manifest>");
            Assert.False(textValidator.ValidateCatalog(docText));
            Assert.Contains(textValidator.Messages, m => m.Contains("cannot contain text"));
        }
    }
}
