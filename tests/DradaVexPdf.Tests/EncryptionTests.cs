using System;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace DradaVexPdf.Tests
{
    /// <summary>The standard security handler's file identifier, reached through its internal class.</summary>
    public class EncryptionTests
    {
        static readonly Assembly Library = typeof(PdfDocumentMargins).Assembly;
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static object New(string type, params object[] args)
        {
            return Activator.CreateInstance(Library.GetType(type, true), Any, null, args, null);
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Any).Invoke(target, args);
        }

        [Fact]
        public void EachEncryptedDocumentGetsItsOwnFileIdentifier()
        {
            // A document cannot be set up here, so the handlers belong to a bare one.
            object document = FormatterServices.GetUninitializedObject(Library.GetType("LanriVia.ElementWalker", true));
            object one = New("LanriVia.EncryptionHandler", document);
            object other = New("LanriVia.EncryptionHandler", document);

            Assert.NotEqual((byte[])Call(one, "GetFileId"), (byte[])Call(other, "GetFileId"));
        }
    }
}
