/*
 * Checks TypeConverter's delegate factories and XmlUtilites' builders of empty documents that
 * carry an encoding.
 */
using System;
using System.Xml;
using Utilities;
using Xunit;

namespace Utilities.Tests
{
    public class MiscTests
    {
        [Fact]
        public void DelegateCastsConvertOrGiveNull()
        {
            Converter<string, object> upCast = TypeConverter.UpCast<string, object>();
            Assert.Equal("text", upCast("text"));

            Converter<object, string> downCast = TypeConverter.ArbitraryCast<object, string>();
            Assert.Equal("text", downCast("text"));
            // A value that cannot be cast to the target type gives null rather than an exception;
            // here a string is not a Uri.
            Assert.Null(TypeConverter.ArbitraryCast<object, Uri>()("text"));
        }

        [Fact]
        public void EmptyXmlDocumentsCarryTheirEncoding()
        {
            XmlDocument docUtf8 = XmlUtilites.GenerateEmptyUTF8XmlDocument();
            XmlDocument docUtf16 = XmlUtilites.GenerateEmptyUTF16XmlDocument();

            // The declaration is the first child and names the encoding, and no root element is
            // created.
            Assert.Equal("UTF-8", ((XmlDeclaration)docUtf8.FirstChild).Encoding);
            Assert.Equal("UTF-16", ((XmlDeclaration)docUtf16.FirstChild).Encoding);
            Assert.Null(docUtf8.DocumentElement);
        }
    }
}
