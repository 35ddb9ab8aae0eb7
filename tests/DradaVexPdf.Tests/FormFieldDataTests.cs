/*
 * Builds a minimal form from blank objects: a PageXmlLoader over an XmlDocument with its node
 * finder and namespace manager, a PdfPageTree that owns the loader, and a field whose path is
 * "amount". Setting the field's Source to "42" must write that value into the amount element of
 * the document. Ignore only supplies a target for the field's change handler.
 */
using System;
using System.Reflection;
using System.Xml;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>A loaded form field writing its values into the form's XML data, reached through the library's internal classes.</summary>
    public class FormFieldDataTests
    {
        /// <summary>
        /// Its single object parameter and void return let CreateDelegate bind it to
        /// ContentChangedHandler. Binding would throw if the signatures did not match.
        /// </summary>
        static void Ignore(object value)
        {
        }

        [Fact]
        public void ADefaultValueIsWrittenToTheDataNodeNamedByAFieldPathWithoutIndex()
        {
            XmlDocument data = new XmlDocument();
            // The root element starts at 1, so reading 42 afterwards proves the field replaced it.
            data.LoadXml("<amount>1</amount>");
            object loader = Blank("LanriVia.PageXmlLoader");
            Set(loader, "document", data);
            // The "+" in the name is the reflection syntax for a nested type.
            object finder = Blank("LanriVia.PageXmlLoader+XmlNodeFinder");
            Set(finder, "loader", loader);
            Set(finder, "namespaceManager", new XmlNamespaceManager(data.NameTable));
            Set(loader, "nodeFinder", finder);
            object form = Blank("LanriVia.PdfPageTree");
            Set(form, "xmlLoader", loader);

            object field = Blank("LanriVia.RepeatingCanvasRenderer2");
            Type fieldType = field.GetType();
            Set(field, "owner", form);
            Set(field, "isReady", true);
            // The field path is "amount" with no index, which names the root element directly.
            Set(field, "footerBlock", New("LanriVia.PdfString", "amount"));
            Set(field, "secondaryAction", Delegate.CreateDelegate(fieldType.GetNestedType("ContentChangedHandler", Any), typeof(FormFieldDataTests).GetMethod("Ignore", BindingFlags.NonPublic | BindingFlags.Static)));

            // Any lets the lookup find Source even when it is not public.
            fieldType.GetProperty("Source", Any).SetValue(field, "42");

            Assert.Equal("42", data.DocumentElement.InnerText);
        }
    }
}
