/*
 * Builds empty XmlDocument objects that hold only an XML declaration with version 1.0 and a UTF-8
 * or UTF-16 encoding, and no root element.
 */
using System.Xml;

namespace Utilities
{
    public abstract class XmlUtilites
    {
        public static XmlDocument GenerateEmptyUTF8XmlDocument()
        {
            XmlDocument xmlData = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmlData.CreateXmlDeclaration("1.0", "UTF-8", null);
            // DocumentElement is null here, and InsertBefore with a null reference node appends,
            // so the declaration becomes the document's only child.
            xmlData.InsertBefore(xmldecl, xmlData.DocumentElement);

            return xmlData;
        }

        public static XmlDocument GenerateEmptyUTF16XmlDocument()
        {
            XmlDocument xmlData = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmlData.CreateXmlDeclaration("1.0", "UTF-16", null);
            xmlData.InsertBefore(xmldecl, xmlData.DocumentElement);

            return xmlData;
        }
    }
}
