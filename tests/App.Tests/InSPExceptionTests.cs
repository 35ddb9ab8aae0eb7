/*
 * Checks that InSPException takes Code and Message from a CryptoException but does not keep it as
 * the inner exception, and that a plain message gives Code -1.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using App.Encryption;
using nsoftware.InSP;
using Xunit;

namespace App.Tests
{
    public class InSPExceptionTests
    {
        [Fact]
        public void TakesCodeAndMessageFromTheCryptoException()
        {
            InSPException e = new InSPException(new CryptoException(909, "Task id must be specified."));
            Assert.Equal(909, e.Code);
            Assert.Equal("Task id must be specified.", e.Message);
            Assert.Null(e.InnerException);
            Assert.Equal(-1, new InSPException("plain").Code);
        }

        [Fact]
        public void CodeSurvivesSerialization()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, new InSPException(new CryptoException(912, "The index is out of range.")));
            stream.Position = 0;
            // BinaryFormatter goes through the exception's serialization data, so Code survives
            // the round trip only if the exception writes it there and reads it back.
            Assert.Equal(912, ((InSPException)formatter.Deserialize(stream)).Code);
        }
    }
}
