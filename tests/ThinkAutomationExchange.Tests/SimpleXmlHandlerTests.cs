/*
 * Checks that SimpleXmlHandler reads back what it writes: values appended by one handler are taken
 * from its private buffer, loaded into a second handler through the XML property and pulled out by
 * tag name with Extract. The tests cover text encoding, typed values, encrypted and plain
 * passwords, and the ExtractUntil limit.
 */
using System;
using System.Reflection;
using Xunit;

namespace ThinkAutomationExchange.Tests
{
    public class SimpleXmlHandlerTests
    {
        // The handler keeps what it writes in its own buffer.
        static string Written(SimpleXmlHandler handler)
        {
            return typeof(SimpleXmlHandler).GetField("XMLRM", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler).ToString();
        }

        /// <summary>
        /// The type of the value passed in picks how the tag's text is parsed, as 0, false and
        /// DateTime.MinValue show; the test fails if the tag is not found.
        /// </summary>
        static object Read(SimpleXmlHandler reader, object var, string name, bool isPassword = false)
        {
            Assert.True(reader.Extract(ref var, name, false, isPassword));
            return var;
        }

        [Fact]
        public void WrittenValuesReadBackInOrderWithEncodedTextAndPassword()
        {
            string text = "Größe <5> & \"Café\"\r\n\tEnd";
            SimpleXmlHandler writer = new SimpleXmlHandler();
            writer.XMLSectionStart("Settings");
            writer.Append(text, "Name");
            writer.Append(25, "Port");
            writer.Append(true, "Secure");
            writer.Append(new DateTime(2024, 5, 6, 7, 8, 9), "Since");
            writer.AppendPassword("s3cr€t", "Password");
            writer.XMLSectionEnd("Settings");
            string xml = Written(writer);

            // Both the password and non-ASCII text must be encoded on write.
            Assert.DoesNotContain("s3cr", xml);
            Assert.DoesNotContain("ö", xml);
            SimpleXmlHandler reader = new SimpleXmlHandler();
            reader.XML = xml;
            Assert.Equal(text, Read(reader, "", "Name"));
            Assert.Equal(25, Read(reader, 0, "Port"));
            Assert.Equal(true, Read(reader, false, "Secure"));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), Read(reader, DateTime.MinValue, "Since"));
            Assert.Equal("s3cr€t", Read(reader, "", "Password", true));
        }

        [Fact]
        public void TextThatLooksLikeAnEntityReadsBackAsWritten()
        {
            // Writing must escape the ampersands again, otherwise reading would turn &lt; into <;
            // the null start value for Other still yields the string.
            string text = "&lt;b&gt; &amp; &quot;";
            SimpleXmlHandler writer = new SimpleXmlHandler();
            writer.Append(text, "Name");
            writer.Append(text, "Other");
            SimpleXmlHandler reader = new SimpleXmlHandler();
            reader.XML = Written(writer);

            Assert.Equal(text, Read(reader, "", "Name"));
            Assert.Equal(text, Read(reader, null, "Other"));
        }

        [Fact]
        public void ExtractUntilStopsAtTheTagInNewlyLoadedText()
        {
            SimpleXmlHandler reader = new SimpleXmlHandler();
            reader.ExtractUntil = "Rules";
            reader.XML = "<A>1</A><Rules></Rules>";
            Assert.Equal(1, Read(reader, 0, "A"));

            // In the first text <Rules> starts at index 8; here <A> starts at index 15, so a stop
            // position kept from the old text would hide it, while C after Rules must stay
            // unreadable.
            reader.XML = "<B>22222222</B><A>2</A><Rules></Rules><C>3</C>";
            Assert.Equal(2, Read(reader, 0, "A"));
            object var = 0;
            Assert.False(reader.Extract(ref var, "C"));
        }

        [Fact]
        public void APasswordStoredWithoutEncryptionReadsAsPlainText()
        {
            SimpleXmlHandler reader = new SimpleXmlHandler();
            reader.XML = "<Password>plain</Password>";

            Assert.Equal("plain", Read(reader, "", "Password", true));
        }
    }
}
