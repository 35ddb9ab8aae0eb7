/*
 * Moves device values between in-memory objects and XML files kept inside Open Packaging
 * Conventions (zip) packages, with every member static except one private helper class. Byte
 * arrays are read from disk, single XML parts are read from or written into a package, and the XML
 * is checked against schemas held in strings. The XML is then turned into objects, or objects into
 * XML, through XmlSerializer, whose event handlers here throw on anything the target type does not
 * know. Value conversion runs both ways: a CoDIAValue is written into its own XML and re-read into
 * schema classes of the Crossplatform_DEHSchema_V1 or DEH_WriteList namespaces, and the reverse
 * overloads rebuild that XML so the value types can deserialize it. Most methods report failure
 * through an out FileError that starts as "no error" and is replaced only on failure; others let
 * exceptions reach the caller or return null.
 */
using CoDIA.Extension.DataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Extension.Frameworks.EDDDataObjects.ProtocolSpecific;
using CoDIA.Extension.Interfaces.Frameworks.DataObjects.Framework;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Services.Application.DataAccess;
using DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1;
using DataAccessService = CoDIA.Services.Application.DataAccess.DataAccessService;
using EH.DeviceModel.DataAccess.Data.FileStructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using CoDIA.BasicDataTypes;

namespace BribeVik
{
   /// <summary>
   /// Provides functions, which are necessary to save and load the content of an
   /// IDeviceRoot. This mostly belongs to problems addressed to serialization or
   /// persistency concerns.
   /// </summary>
   public class Infrastructure
   {
      /// <summary>
      /// Context name passed to DbC.Require and DbC.Fail in GetFilter.
      /// </summary>
      private const string _logger = "BribeVik.Infrastructure";
      ///<summary>
      ///Reads all bytes from the given file path.
      ///</summary>
      public static byte[] ReadBytes(string file, out FileError error)
      {
         // Stays null on any failure, so callers can test the result as well as the error.
         byte[] data = null;
         // The error starts as "no error" and only the catch below replaces it.
         error = EH.DeviceModel.DataAccess.Data.FileStructure.FileError.CreateNoError();

         // Any exception from the steps below, such as a missing file, a denied access or a bad
         // path, ends in the catch.
         try
         {
            // get number of bytes and initialize data
            FileInfo info = new FileInfo(file);
            // The buffer is sized from the file length before the file is opened; for a missing
            // file, reading Length already throws and lands in the catch.
            data = new byte[info.Length];

            // open file
            using (FileStream reader = File.OpenRead(file))
            {
               // read all data
               reader.Read(data, 0, data.Length);

               // close file 
               reader.Close();
            }
         }
         catch (Exception e)
         {
            // The original exception is kept inside the FileError, so PrintException can show its
            // chain.
            error = new FileError(FileError.Error.ErrorWhileOpeningOrReading, e);
            // A partly filled buffer is dropped, so a non-null result always comes with a no-error
            // FileError.
            data = null;
         }
         // Either the file's bytes with no error, or null with ErrorWhileOpeningOrReading.
         return data;
      }

      /// <summary>
      /// Get file data from package.
      /// </summary>
      /// <param name="filename">Path of the file inside the package.</param>
      /// <param name="data">Package data.</param>
      /// <param name="error">Information about error while reading data from package.</param>
      /// <returns>Returns the file inside the package on success or null otherwise.</returns>
      public static string GetXMLFileFromPackage(string filename, byte[] data, out FileError error)
      {
         // Stays null when the package or the part cannot be read.
         string result = null;
         error = EH.DeviceModel.DataAccess.Data.FileStructure.FileError.CreateNoError();

         // The stream is created outside the try, so a null data array throws
         // ArgumentNullException to the caller instead of setting error.
         using (MemoryStream ms = new MemoryStream(data))
         {
            // Invalid package bytes, a malformed part URI and a missing part all end in the catch
            // below.
            try
            {
               // Parses the bytes as an existing package held entirely in memory.
               using (Package package = Package.Open(ms))
               {
                  // The filename is taken as a relative part URI inside the package; a part that
                  // does not exist makes GetPart throw.
                  PackagePart part = package.GetPart(new Uri(filename, UriKind.Relative));
                  // The part stream yields the part's uncompressed content.
                  using (Stream stream = part.GetStream())
                  {
                     // Text is decoded as UTF-8; a byte order mark at the start is still detected
                     // and skipped by StreamReader.
                     using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                     {
                        result = reader.ReadToEnd();
                     }
                  }
               }
            }
            catch (Exception e)
            {
               // Every failure, whatever its cause, is reported with the CreateInstanceException
               // code; result stays null.
               error = new FileError(FileError.Error.CreateInstanceException, e);
            }
         }
         // The whole part as one string, or null with the error set.
         return result;
      }


      /// <summary>
      /// Get all URI from a package.
      /// </summary>
      /// <param name="data">Package data.</param>
      /// <returns>Returns a list with all URIs from the package. On any error or an empty
      ///  package null is returned.</returns>
      public static string[] GetAllURIFromPackage(byte[] data)
      {
         // Stays null unless the package opens and its parts can be listed.
         string[] result = null;

         // As in GetXMLFileFromPackage, a null data array throws here, outside the try.
         using (MemoryStream ms = new MemoryStream(data))
         {
            // Every exception is swallowed by the empty catch, so null carries no reason.
            try
            {
               // Opens the in-memory bytes as an existing package.
               using (Package package = Package.Open(ms))
               {
                  // The collection lists content parts only, not package relationships.
                  PackagePartCollection parts = package.GetParts();
                  // Collects names in the order the package enumerates its parts.
                  List<String> urilist = new List<string>();
                  foreach (PackagePart p in parts)
                  {
                     // OriginalString keeps the part URI text as the package stores it, for
                     // example a name beginning with "/".
                     urilist.Add(p.Uri.OriginalString);
                  }

                  // A package that opens but holds no parts yields an empty array here, not null.
                  result = urilist.ToArray();
               }
            }
            catch
            {
            }
         }
         // Null means the bytes could not be opened as a package or the parts could not be listed.
         return result;
      }

      /// <summary>
      /// Adds an xml file to a package. If package is null a new package will be created.
      /// </summary>
      /// <param name="currentPackage">Package data that shall be updated.</param>
      /// <param name="filename">Name of the file inside the package (including path).</param>
      /// <param name="filecontent">New file content.</param>
      /// <returns>Returns new package data on success and null on error.</returns>
      public static byte[] AddXMLFileToPackage(byte[] currentPackage, string filename, string filecontent)
      {
         // Filled only after the package has been closed, see below.
         byte[] data = null;

         // An expandable stream, so the package can grow when a part is added or replaced.
         using (MemoryStream ms = new MemoryStream())
         {
            // With no existing package, a fresh one is created in the empty stream.
            FileMode mode = FileMode.CreateNew;
            // Existing bytes are copied into the expandable stream, because a MemoryStream built
            // over the array itself could not grow.
            if (currentPackage != null)
            {
               // Copies the old package bytes into the stream.
               ms.Write(currentPackage, 0, currentPackage.Length);
               // Rewinds, because Package.Open reads the zip structure from the stream's current
               // position.
               ms.Position = 0;
               // Open, since the stream now holds an existing package.
               mode = FileMode.Open;
            }

            // Read-write access is needed to delete and create parts; no try block here, so
            // failures reach the caller as exceptions.
            using (Package package = Package.Open(ms, mode, FileAccess.ReadWrite))
            {
               // The filename must form a valid relative part URI, otherwise the URI or package
               // calls below throw.
               Uri uri = new Uri(filename, UriKind.Relative);
               // CreatePart throws for a part that already exists, so an existing part of the same
               // name is deleted first, which makes the call a replace.
               if (package.PartExists(uri))
                  package.DeletePart(uri);

               // Stored with content type text/xml and normal compression.
               PackagePart new_part = package.CreatePart(uri, "text/xml", CompressionOption.Normal);
               // The part stream is closed before the package, so its bytes are in place when the
               // package is written out.
               using (Stream stream = new_part.GetStream())
               {
                  // Encoding.UTF8.GetBytes writes no byte order mark; a null filecontent throws
                  // here.
                  byte[] xml_binary = Encoding.UTF8.GetBytes(filecontent);
                  using (MemoryStream buffer = new MemoryStream(xml_binary))
                  {
                     // Copies the whole encoded text into the part.
                     buffer.WriteTo(stream);
                  }
               }
            }
            // Taken only after the package is disposed, because disposal writes the zip data into
            // ms; ToArray also works on a closed MemoryStream.
            data = ms.ToArray();
         }
         // The complete new package bytes, holding the old parts plus the added or replaced one.
         return data;
      }

      /// <summary>
      /// Reads the schema from a given resource name.
      /// </summary>
      public static string GetSchema(string resourceName)
      {
         // Filled from the embedded resource text.
         string result = null;

         // Only resources embedded in the assembly that contains this class are searched.
         Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
         // The full manifest name is required; for an unknown name GetManifestResourceStream
         // returns null and the StreamReader constructor then throws ArgumentNullException.
         using (Stream fs = a.GetManifestResourceStream(resourceName))
         {
            using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
            {
               // The whole schema text, decoded as UTF-8.
               result = sr.ReadToEnd();
            }
         }


         // No null return: a missing resource ends in an exception instead.
         return result;
      }

      /// <summary>
      /// Validates the given xml document against the given schema.
      /// </summary>
      /// <param name="xml">Xml document that should be validated.</param>
      /// <param name="schema">Schema that is needed for validation. Since xml document can be based on different schemas the schema document is given in an array.</param>
      /// <param name="error">Information about an error during validation.</param>
      /// <remarks>Events like unsupported elements an so on are reported directly by the serializer. validation only validates the whole xml-document again the schema.</remarks>
      public static void Validate(string xml, string[] schema, out FileError error)
      {
         // Starts as "no error"; each later stage runs only while this still holds, so the first
         // failure decides the reported code.
         error = EH.DeviceModel.DataAccess.Data.FileStructure.FileError.CreateNoError();

         // A null document sets ValidationCheckFailed and skips both stages below; the schema
         // array is not looked at.
         if (xml == null)
            error = new FileError(FileError.Error.ValidationCheckFailed, new Exception("Xml document is NULL"));

         // build VB object
         XmlReaderSettings validating_reader = new XmlReaderSettings();
         // Each document read with these settings is validated against the schemas in the
         // settings' schema set.
         validating_reader.ValidationType = ValidationType.Schema;

         // Schemas inlined in the document and schemaLocation hints are also followed.
         validating_reader.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
         // Schema locations named in the document are loaded as well.
         validating_reader.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
         // Warnings reach the handler too; since ValidationCallBack throws on warnings, an element
         // with no matching schema fails validation too.
         validating_reader.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

         // define event handler for validation
         validating_reader.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

         // Schema loading runs only while no error is set.
         if (error.NoError())
         {
            //Load schema from string into schema list of  a XMLReader object
            try
            {
               // A null schema array throws NullReferenceException here and is reported as
               // LoadSchemaFailed; several schemas allow documents that span more than one
               // namespace.
               foreach (string sch in schema)
               {
                  // Each schema string is re-encoded as UTF-8 so XmlSchema.Read can parse it from
                  // a stream.
                  byte[] binsch = Encoding.UTF8.GetBytes(sch);
                  // One short-lived stream per schema.
                  using (MemoryStream strm = new MemoryStream(binsch))
                  {
                     // Syntax errors in a schema reach ValidationCallBack, which throws, so a
                     // faulty schema ends loading at once.
                     XmlSchema xsd = XmlSchema.Read(strm, new ValidationEventHandler(ValidationCallBack));
                     // Adding to the settings' schema set makes the schema part of the validation
                     // below; an exception here is reported as LoadSchemaFailed too.
                     validating_reader.Schemas.Add(xsd);
                  }
               }
            }
            catch (Exception e)
            {
               // Any failure while loading or adding a schema sets LoadSchemaFailed and skips
               // validation.
               error = new FileError(FileError.Error.LoadSchemaFailed, e);
            }
         }

         // Validation runs only when the document is non-null and all schemas loaded.
         if (error.NoError())
         {
            // validate xml
            byte[] bin = Encoding.UTF8.GetBytes(xml);
            // The document is validated from its UTF-8 bytes through the settings built above.
            using (MemoryStream validate_stream = new MemoryStream(bin))
            {
               // Malformed XML throws XmlException and schema violations throw from
               // ValidationCallBack; both end in the catch below.
               try
               {
                  // Reading the whole document drives validation, because the validating reader
                  // checks each node as it is read.
                  XmlReader r = XmlReader.Create(validate_stream, validating_reader);
                  // The empty loop body is intended: only the reading is needed, not the content.
                  while (r.Read())
                     ;
               }
               catch (Exception e)
               {
                  // The first violation or parse error is kept as ValidationCheckFailed; later
                  // problems are not collected.
                  error = new FileError(FileError.Error.ValidationCheckFailed, e);
               }
            }
         }
         // Detaches the handler from the local settings object before it goes out of scope.
         validating_reader.ValidationEventHandler -= new ValidationEventHandler(ValidationCallBack);
      }

      /// <summary>
      /// Thrown when a validation occurs
      /// </summary>
      private static void ValidationCallBack(object sender, ValidationEventArgs args)
      {
         // Every event becomes an exception, so validation stops at the first warning or error and
         // the message reaches the caller through Validate's catch blocks.
         if (args.Severity == XmlSeverityType.Warning)
            throw new Exception("Matching schema not found.  No validation occurred." + args.Message);
         else
            throw new Exception("Validation error: " + args.Message);
      }

      /// <summary>
      /// Serializes the given object 
      /// </summary>
      /// <param name="data">Data that shall be serialized.</param>
      /// <param name="type">Type of the data to be serialized.</param>
      /// <returns>Returns a string that presents the XML document.</returns>
      /// <remarks>WARNING: It is not allowed to define complex type (like KFloat32) to define an element ot type ComplextType
      /// Be carefull while mapping types to elements</remarks>

      public static string Serialize(Object data, Type type, out FileError error)
      {
         // Never changed afterwards: serializer exceptions are not caught and reach the caller
         // instead of being put into error.
         error = EH.DeviceModel.DataAccess.Data.FileStructure.FileError.CreateNoError();


         // Set from the stream after serialization.
         string result;
         // Receives the serialized bytes; it is rewound and read back below.
         MemoryStream strm = new MemoryStream();
         // The serializer is built for the given type, which must be XmlSerializer-compatible, or
         // the constructor throws.
         XmlSerializer serializer = new XmlSerializer(type);
         // The same strict handlers as in Deserialize; XmlSerializer raises these events while
         // reading XML.
         serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
         serializer.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);
         serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
         serializer.UnreferencedObject += new UnreferencedObjectEventHandler(serializer_UnreferencedObject);

         // Writes the XML document for data into the stream.
         serializer.Serialize(strm, data);

         // The handlers are removed right after the call; an exception during Serialize leaves
         // them attached to this local serializer only.
         serializer.UnknownAttribute -= new XmlAttributeEventHandler(serializer_UnknownAttribute);
         serializer.UnknownElement -= new XmlElementEventHandler(serializer_UnknownElement);
         serializer.UnknownNode -= new XmlNodeEventHandler(serializer_UnknownNode);
         serializer.UnreferencedObject -= new UnreferencedObjectEventHandler(serializer_UnreferencedObject);

         // Rewinds, otherwise the reader would start at the end and return an empty string.
         strm.Position = 0;
         // Decodes the bytes as UTF-8; disposing the reader also closes strm.
         using (StreamReader sr = new StreamReader(strm, Encoding.UTF8))
         {
            result = sr.ReadToEnd();
         }
         // strm is already closed by the reader's disposal; a second Close on a MemoryStream has
         // no effect.
         strm.Close();
         // The full XML text produced by XmlSerializer.
         return result;
      }

      /// <summary>
      /// Deserializes an object graph from a given XML dociment.
      /// </summary>
      /// <param name="xml">Object graph serialized in XML.</param>
      /// <param name="type">Type of the object that shall be deserialized.</param>
      /// <returns>object graph.</returns>
      public static object Deserialize(string xml, Type type, out FileError error)
      {
         // Stays null when deserialization fails.
         object data = null;
         // Replaced only when deserialization throws.
         error = EH.DeviceModel.DataAccess.Data.FileStructure.FileError.CreateNoError();

         // A null xml string throws ArgumentNullException here, before the try, and reaches the
         // caller.
         byte[] bin = Encoding.UTF8.GetBytes(xml);
         // Closed in the finally block.
         MemoryStream strm = new MemoryStream(bin);

         // Built for the expected root type; input that does not match it fails below.
         XmlSerializer serializer = new XmlSerializer(type);
         // With these handlers, any attribute, element or node the type does not know, and any
         // unreferenced object, throws, so input must match the type exactly.
         serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
         serializer.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);
         serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
         serializer.UnreferencedObject += new UnreferencedObjectEventHandler(serializer_UnreferencedObject);

         // Holds the failure until the handlers are detached and the stream is closed.
         Exception e = null;
         // Handler exceptions and parse errors all come out of Deserialize; XmlSerializer wraps
         // them in an InvalidOperationException whose inner exception holds the cause, which
         // PrintException can unwind.
         try
         {
            // Returns the object graph built from the XML.
            data = serializer.Deserialize(strm);
         }
         catch (Exception exp)
         {
            // Kept and reported after cleanup, so the finally block always runs first.
            e = exp;
         }
         finally
         {
            // Detaches the handlers whether or not deserialization succeeded.
            serializer.UnknownAttribute -= new XmlAttributeEventHandler(serializer_UnknownAttribute);
            serializer.UnknownElement -= new XmlElementEventHandler(serializer_UnknownElement);
            serializer.UnknownNode -= new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnreferencedObject -= new UnreferencedObjectEventHandler(serializer_UnreferencedObject);
            // The stream is closed on both paths.
            strm.Close();
         }

         // Any deserialization failure is reported with the ValidationCheckFailed code.
         if (e != null)
            error = new FileError(FileError.Error.ValidationCheckFailed, e);

         // The object graph, or null with the error set.
         return data;
      }

      //Throws an exception in case unknown attribut was found. Only works with strict serialization.
      static void serializer_UnknownAttribute(Object sender, XmlAttributeEventArgs e)
      {
         // Reports the attribute with its line and position in the input; throwing from the
         // handler makes Deserialize fail.
         throw new Exception(String.Format("Unknown Attribute {0} in line {1} position {2}", e.Attr, e.LineNumber, e.LinePosition));
      }

      //Throws an exception in case unknown element was found. Only works with strict serialization.
      static void serializer_UnknownElement(Object sender, XmlElementEventArgs e)
      {
         // Same pattern for elements, naming the element and its position.
         throw new Exception(String.Format("Unknown Element {0} in line {1} position {2}", e.Element, e.LineNumber, e.LinePosition));
      }

      //Throws an exception in case unknown node was found. Only works with strict serialization.
      static void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
      {
         // Same pattern for other node kinds, using the node's text in the message.
         throw new Exception(String.Format("Unknown Node {0} in line {1} position {2}", e.Text, e.LineNumber, e.LinePosition));
      }

      //Throws an exception in case an unreferenced object was found. Only works with strict desrialization.
      static void serializer_UnreferencedObject(object sender, UnreferencedObjectEventArgs e)
      {
         // Reports the object and its id; the message carries no line or position.
         throw new Exception(String.Format("Unreferenced Object {0} with id {1}", e.UnreferencedObject, e.UnreferencedId));
      }

      ///<summary>
      ///Prints the whole inner exception property to string.
      ///</summary>
      public static string PrintException(Exception exception)
      {
         // Collects one segment per exception in the chain.
         StringBuilder sb = new StringBuilder();
         // Walks from the outer exception through each InnerException until none is left.
         while (exception != null)
         {
            // Appends the full type name, followed by the message.
            sb.Append(exception.GetType());
            sb.Append(": ");
            sb.Append(exception.Message);
            // The "because of" separator goes only between segments, so the text never ends with
            // one.
            if (exception.InnerException != null)
               sb.Append("\nbecause of ");
            // Moves to the cause; for an outer exception with one inner exception the result is
            // two segments joined by "\nbecause of ".
            exception = exception.InnerException;
         }

         // An empty string when the argument is null.
         return sb.ToString();
      }

      ///<summary>
      /// Return the correct persistency Type for the given CoDIAValue.
      ///</summary>
      ///<param name="type">The data access type of the value</param>
      ///<returns>The proper Type that fits the value</returns>
      public static DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType GetValueType_xDEH(eValueType type)
      {
         // Starts at the byte-array choice, which is also what is returned if one of the DbC.Fail
         // branches returns instead of throwing.
         DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_ByteArrayValue;

         // Maps each persistable value type to the choice element that tells the serializer how
         // VariableType.Item is written.
         switch (type)
         {
            // Blob is stored as a byte-array value.
            case eValueType.Blob: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_ByteArrayValue; break;
            case eValueType.Date: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_Date; break;
            case eValueType.DateTime: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_DateTime; break;
            case eValueType.Double: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_F64; break;
            case eValueType.Duration: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_Duration; break;
            case eValueType.Float: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_F32; break;
            case eValueType.Int16: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S16; break;
            case eValueType.Int32: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S32; break;
            case eValueType.Int64: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S64; break;
            case eValueType.Int8: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S8; break;
            // Image, Menu, Method and NoValue have no persisted form; they go to DbC.Fail, as does
            // any value not listed.
            case eValueType.Image: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Image cannot be converted to value in QUANETIA file"); break;
            case eValueType.IP4: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_IP4; break;
            // KFloat32 and KFloat64 have their own choices, matching the base64 encoding built in
            // GetPersistency(CoDIAValue).
            case eValueType.KFloat32: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_KF32; break;
            case eValueType.KFloat64: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_KF64; break;
            case eValueType.Menu: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Menu cannot be converted to value in QUANETIA file"); break;
            case eValueType.Method: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Method cannot be converted to value in QUANETIA file"); break;
            case eValueType.NoValue: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "NoValue cannot be converted to value in QUANETIA file"); break;
            case eValueType.String: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_String; break;
            case eValueType.Time: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_Time; break;
            case eValueType.TimeValue: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_TimeValue; break;
            case eValueType.UInt16: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U16; break;
            case eValueType.UInt32: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U32; break;
            case eValueType.UInt64: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U64; break;
            case eValueType.UInt8: result = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U8; break;
            // Covers enum values added later without a case here.
            default: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Unknown value type: " + type); break;
         }

         // The choice element name for the value type.
         return result;
      }

      /// <summary>
      /// Maps the given value type to the corresponding value type of the write list.
      /// </summary>
      /// <param name="type">eValueType that shall be mappe</param>
      /// <returns>The corresponding value type</returns>
      public static DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType GetValueType_WriteList(eValueType type)
      {
         // Same mapping as GetValueType_xDEH, but into the WriteList enum. The two mappings
         // must be changed together.
         DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_ByteArrayValue;

         // Same cases, same failures and same byte-array default as GetValueType_xDEH.
         switch (type)
         {
            case eValueType.Blob: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_ByteArrayValue; break;
            case eValueType.Date: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_Date; break;
            case eValueType.DateTime: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_DateTime; break;
            case eValueType.Double: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_F64; break;
            case eValueType.Duration: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_Duration; break;
            case eValueType.Float: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_F32; break;
            case eValueType.Int16: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S16; break;
            case eValueType.Int32: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S32; break;
            case eValueType.Int64: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S64; break;
            case eValueType.Int8: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S8; break;
            // The four non-persistable types fail here as in GetValueType_xDEH.
            case eValueType.Image: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Image cannot be converted to value in QUANETIA file"); break;
            case eValueType.IP4: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_IP4; break;
            case eValueType.KFloat32: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_KF32; break;
            case eValueType.KFloat64: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_KF64; break;
            case eValueType.Menu: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Menu cannot be converted to value in QUANETIA file"); break;
            case eValueType.Method: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Method cannot be converted to value in QUANETIA file"); break;
            case eValueType.NoValue: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "NoValue cannot be converted to value in QUANETIA file"); break;
            case eValueType.String: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_String; break;
            case eValueType.Time: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_Time; break;
            case eValueType.TimeValue: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_TimeValue; break;
            case eValueType.UInt16: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U16; break;
            case eValueType.UInt32: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U32; break;
            case eValueType.UInt64: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U64; break;
            case eValueType.UInt8: result = DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U8; break;
            // Any value type without a case fails.
            default: DbC.Fail("BribeVik.infrastructure.GetxQUANETIAValueType", "Unknown value type: " + type); break;
         }

         // The WriteList choice element name.
         return result;
      }

      /// <summary>
      /// Returns the object representing the needed view in XML persistency for the give data.
      /// </summary>
      /// <param name="data">New value for the parameter</param>
      /// <returns>An object that can be serialized with XmlSerializer</returns>
      /// <remarks>This method is only a restriction. If the persistency should be changed some
      /// thing has to be done here with the given data!</remarks>
      public static DEHFile.xDEH.Schemas.DEH_WriteList.ParameterType GetPersistency (DataAccessService.WriteRequestData data, int order)
      {
         // One parameter entry of the write list.
         DEHFile.xDEH.Schemas.DEH_WriteList.ParameterType result = new DEHFile.xDEH.Schemas.DEH_WriteList.ParameterType();
         // The parameter's name is the text form of its data object reference.
         result.Name = data.DataObjectReference.ToString();
         // The order is stored as decimal text, so 3 becomes "3".
         result.Order = order.ToString();
         // ItemElementName and Item come from the same value, so the choice element always names
         // the shape that Item holds.
         result.ItemElementName = GetValueType_WriteList(ValueHelper.GetValueType(data.Value));
         // Item is either a string or one of the WriteList date and time classes, depending on the
         // value type.
         result.Item = GetPersistency_WriteList(data.Value);
         return result;
      }

      /// <summary>
      /// Returns the object representing the needed view in XML persistency for the give value.
      /// </summary>
      /// <param name="value">New value for the parameter</param>
      /// <returns>An object that can be copied in order of persistency info. Type is depending on the type of the value</returns>
      /// <remarks>This method is only a restriction. If the persistency should be changed some
      /// thing has to be done here with the given value!  </remarks>
      private static object GetPersistency_WriteList(CoDIAValue value)
      {
         // The general conversion returns a string or a date or time object of the unqualified
         // schema classes; the branches below copy the latter into the same-named classes of the
         // WriteList namespace.
         object result = GetPersistency(value);
         // Strings, which hold numbers, text, base64 and similar forms, pass through unchanged;
         // the empty statement is intended.
         if (result is string)
            ;

         else if (result is EDDDateAndTimeType)
         {
            // All nine date-and-time fields are copied as they are.
            EDDDateAndTimeType		original = result as EDDDateAndTimeType;
            // The WriteList class that replaces the object.
            DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateAndTimeType	found = new DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateAndTimeType();
            found.BaseYear = original.BaseYear;
            found.DayOfMonth = original.DayOfMonth;
            found.DayOfWeek = original.DayOfWeek;
            found.Hour = original.Hour;
            found.Milliseconds = original.Milliseconds;
            found.Minutes = original.Minutes;
            found.Month = original.Month;
            found.Summertime = original.Summertime;
            found.Year = original.Year;

            result = found;
         }

         else if (result is EDDDateType)
         {
            // Date values keep day, month and year.
            EDDDateType		original = result as EDDDateType;
            DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateType	found = new DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateType();
            found.Day = original.Day;
            found.Month = original.Month;
            found.Year = original.Year;
            result = found;
         }
         else if (result is TimeValueType)
         {
            // Time values keep base date and time value.
            TimeValueType		original = result as TimeValueType;
            DEHFile.xDEH.Schemas.DEH_WriteList.TimeValueType	found = new DEHFile.xDEH.Schemas.DEH_WriteList.TimeValueType();
            found.BaseDate = original.BaseDate;
            found.TimeValue = original.TimeValue;
            result = found;
         }
         else if (result is EDDTimeType)
         {
            // HideDateSpecified is copied too, so the serializer writes HideDate only when it was
            // set.
            EDDTimeType		original = result as EDDTimeType;
            DEHFile.xDEH.Schemas.DEH_WriteList.EDDTimeType	found = new DEHFile.xDEH.Schemas.DEH_WriteList.EDDTimeType();
            found.HideDate = original.HideDate;
            found.HideDateSpecified = original.HideDateSpecified;
            found.Value = original.Value;
            result = found;
         }
         else
            DbC.Fail("BribeVik.Infrastructure.GetPersistency_WriteList", "There is no persistency defined for this type: " + value);

         // A null from GetPersistency matches none of the branches and so also reaches the
         // DbC.Fail above.
         return result;
      }

      /// <summary>
      /// Returns the object representing the needed view in XML persistency for the give value.
      /// </summary>
      /// <param name="value">New value for the parameter</param>
      /// <returns>An object that can be serialized with XmlSerializer. Type is depending on the type of the value</returns>
      /// <remarks>This method is only a restriction. If the persistency should be changed some
      /// thing has to be done here with the given value!  </remarks>
      public static object GetPersistency(CoDIAValue value)
      {
         // Stays null for types that only reach DbC.Fail.
         object result = null;

         // The value must implement IPersistenceSerializer, because its own XML output is what is
         // converted below.
         IPersistenceSerializer ips = value as IPersistenceSerializer;
         if (ips == null)
            DbC.Fail("BribeVik.Infrastructure.GetPersistency", "The value has not the interface IPersistenceSerializer: " + value);

         // A scratch document gives an element for the value to write itself into; the element's
         // name does not matter.
         XmlDocument doc = new XmlDocument();
         XmlElement dummy = doc.CreateElement("dummy");
         // The value writes its persisted form as text, child elements or attributes of this
         // element.
         ips.Serialize(dummy);
         // The value type decides how the written XML is read back.
         eValueType type = ValueHelper.GetValueType(value);

         switch (type)
         {
            // For these types the element's entire text is the persisted form and is returned as a
            // string.
            case eValueType.Blob:
            case eValueType.UInt8:
            case eValueType.UInt16:
            case eValueType.UInt32:
            case eValueType.UInt64:
            case eValueType.Int8:
            case eValueType.Int16:
            case eValueType.Int32:
            case eValueType.Int64:
            case eValueType.Float:
            case eValueType.Double:
            case eValueType.String:
            case eValueType.IP4:
            case eValueType.Duration:
               result = dummy.InnerText;
               break;

            // The KFloat types ignore the XML and build their own bytes: the number's raw bytes
            // followed by one byte of decimal places.
            case eValueType.KFloat32:
               KFloat32Value kf32 = value as KFloat32Value;
               // BitConverter gives the 4 bytes of the float in the machine's byte order.
               byte[] data32 = BitConverter.GetBytes(kf32.Value.Value);
               // One extra byte for the decimal places, so 5 bytes in all.
               byte[] base32 = new byte[data32.Length + 1];
               data32.CopyTo(base32, 0);
               // The last byte holds DecimalPlaces; for example 2 decimal places puts 2 at index
               // 4.
               base32[base32.Length - 1] = kf32.Value.DecimalPlaces;
               // Five bytes encode to 8 base64 characters; GetPersistency(VariableType) reads them
               // back in this layout.
               result = Convert.ToBase64String(base32);
               break;

            // Same layout for doubles: 8 value bytes plus 1 decimal-places byte, 9 bytes that
            // encode to 12 base64 characters.
            case eValueType.KFloat64:
               KFloat64Value kf64 = value as KFloat64Value;
               byte[] data64 = BitConverter.GetBytes(kf64.Value.Value);
               byte[] base64 = new byte[data64.Length + 1];
               data64.CopyTo(base64, 0);
               // The decimal places go to index 8, where the reading side looks for them.
               base64[base64.Length - 1] = kf64.Value.DecimalPlaces;
               result = Convert.ToBase64String(base64);
               break;

            // Date fields are read from child elements by tag name; the first match is used, and a
            // missing element makes [0] return null and throws on InnerText.
            case eValueType.Date:
               EDDDateType edd = new EDDDateType();
               edd.Year = dummy.GetElementsByTagName("Year")[0].InnerText;
               edd.Month = dummy.GetElementsByTagName("Month")[0].InnerText;
               edd.Day = dummy.GetElementsByTagName("Day")[0].InnerText;
               result = edd;
               break;

            // Time keeps the element text and a HideDate attribute.
            case eValueType.Time:
               EDDTimeType tt = new EDDTimeType();
               tt.Value = dummy.InnerText;
               // The attribute must hold a Boolean text such as "True"; a missing attribute yields
               // an empty string, which Boolean.Parse rejects with a FormatException.
               tt.HideDate = Boolean.Parse(dummy.GetAttribute("HideDate")); 
               // Marks HideDate as set, so the serializer writes it.
               tt.HideDateSpecified = true;
               result = tt;
               break;

            // All nine date-and-time fields are read by tag name and are required.
            case eValueType.DateTime:
               EDDDateAndTimeType edat = new EDDDateAndTimeType();
               edat.Year = dummy.GetElementsByTagName("Year")[0].InnerText;
               edat.BaseYear = dummy.GetElementsByTagName("BaseYear")[0].InnerText;
               edat.Month = dummy.GetElementsByTagName("Month")[0].InnerText;
               edat.DayOfMonth = dummy.GetElementsByTagName("DayOfMonth")[0].InnerText;
               edat.DayOfWeek = dummy.GetElementsByTagName("DayOfWeek")[0].InnerText;
               edat.Summertime = dummy.GetElementsByTagName("Summertime")[0].InnerText;
               edat.Hour = dummy.GetElementsByTagName("Hour")[0].InnerText;
               edat.Minutes = dummy.GetElementsByTagName("Minutes")[0].InnerText;
               edat.Milliseconds = dummy.GetElementsByTagName("Milliseconds")[0].InnerText;
               result = edat;
               break;

            // TimeValue needs both BaseDate and TimeValue children.
            case eValueType.TimeValue:
               TimeValueType tvt = new TimeValueType();
               tvt.BaseDate = dummy.GetElementsByTagName("BaseDate")[0].InnerText;
               tvt.TimeValue = dummy.GetElementsByTagName("TimeValue")[0].InnerText;
               result = tvt;
               break;

            // These types have no persisted form.
            case eValueType.NoValue:
            case eValueType.Menu:
            case eValueType.Method:
               DbC.Fail("BribeVik.Infrastructure.GetPersistency", "There is no persistency defined for this type: " + type);
               break;

            default:
               DbC.Fail("BribeVik.Infrastructure.GetPersistency", "Unknown type: " + type);
               break;
         }

         // A string, a schema object, or null after a failure.
         return result;
      }

      /// <summary>
      /// Converts a VariableType into a CoDIAValue.
      /// </summary>
      ///<param name="value">VariableType to convert</param>
      /// <returns>The corresponding CoDIAValue</returns>
      public static CoDIAValue GetPersistency(DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.VariableType value)
      {
         // Stays null when the choice element is unknown.
         CoDIAValue result = null;

         // The reverse direction: rebuilds the XML shape that GetPersistency(CoDIAValue) read, so
         // each value type can deserialize itself from it.
         XmlDocument doc = new XmlDocument();
         XmlElement dummy = doc.CreateElement("dummy");

         // The choice element decides how Item is interpreted: as a string for simple types, or as
         // an object for dates and times.
         switch (value.ItemElementName)
         {
            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_ByteArrayValue:
               // For string choices Item is placed as the element text; an Item that is not a
               // string turns into null here.
               dummy.InnerText = value.Item as string;
               ByteArrayValue byval = new ByteArrayValue();
               // A fresh instance parses the element and returns the resulting value.
               result = byval.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_Date:
               // Rebuilds the Year, Month and Day children under the tag names that
               // GetPersistency(CoDIAValue) reads.
               EDDDateType datase = value.Item as EDDDateType; ;
               XmlElement item;

               item = dummy.OwnerDocument.CreateElement("Year");
               // Appending before setting the text gives the same result as the order used for the
               // later children.
               dummy.AppendChild(item);
               item.InnerText = datase.Year;
               item = dummy.OwnerDocument.CreateElement("Month");
               item.InnerText =datase.Month;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Day");
               item.InnerText = datase.Day;
               dummy.AppendChild(item);

               EDDDate dat = new EDDDate();
               result = dat.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_DateTime:
               // All nine date-and-time fields become child elements with their schema names.
               EDDDateAndTimeType datatse = value.Item as EDDDateAndTimeType;
               item = dummy.OwnerDocument.CreateElement("BaseYear");
               item.InnerText = datatse.BaseYear;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("DayOfMonth");
               item.InnerText = datatse.DayOfMonth;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("DayOfWeek");
               item.InnerText = datatse.DayOfWeek;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Hour");
               item.InnerText = datatse.Hour;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Milliseconds");
               item.InnerText = datatse.Milliseconds;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Minutes");
               item.InnerText = datatse.Minutes;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Month");
               item.InnerText = datatse.Month;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Summertime");
               item.InnerText = datatse.Summertime;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Year");
               item.InnerText = datatse.Year;
               dummy.AppendChild(item);

               // Parses the rebuilt children into a date-and-time value.
               EDDDateAndTime datat = new EDDDateAndTime();
               result = datat.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_Duration:
               // The duration text goes in unchanged.
               dummy.InnerText = value.Item as string;
               EDDDuration durt = new EDDDuration();
               result = durt.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_F32:
               dummy.InnerText = value.Item as string;
               FloatValue fla = new FloatValue();
               // The cast picks the Deserialize that NumericType declares; the same pattern serves
               // each integer and float type.
               result = ((NumericType)fla).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_F64:
               dummy.InnerText = value.Item as string;
               DoubleValue dblv = new DoubleValue();
               result= ((NumericType)dblv).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_IP4:
               dummy.InnerText = value.Item as string;
               IP4Value ip = new IP4Value();
               result = ip.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_KF32:
               {
                  // Reverses the KFloat32 encoding: base64 text to 5 bytes, the float from bytes 0
                  // to 3, the decimal places from byte 4.
                  string val32 = value.Item as string;
                  // Text that is not valid base64 throws FormatException here, and fewer than 5
                  // decoded bytes throw in the next lines.
                  byte[] data32 = Convert.FromBase64String(val32);
                  float res32 = BitConverter.ToSingle(data32, 0);
                  // For example the 5 bytes of 0.0f followed by 2 give a KFloat32 of 0 with 2
                  // decimal places.
                  result = new KFloat32Value(new KFloat32(res32, data32[4]));
                  break;
               }

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_KF64:
               {
                  string val64 = value.Item as string;
                  // Reverses the KFloat64 encoding: 9 bytes, the double from bytes 0 to 7, the
                  // decimal places from byte 8.
                  byte[] data64 = Convert.FromBase64String(val64);
                  double res64 = BitConverter.ToDouble(data64, 0);
                  // The byte order must match the machine that wrote the value, since BitConverter
                  // uses the local order both ways.
                  result = new KFloat64Value(new KFloat64(res64, data64[8]));
                  break;
               }

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S16:
               dummy.InnerText = value.Item as string;
               I16Value i16 = new I16Value();
               result = ((NumericType)i16).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S32:
               dummy.InnerText = value.Item as string;
               I32Value i32 = new I32Value();
               result = ((NumericType)i32).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S64:
               dummy.InnerText = value.Item as string;
               I64Value i64 = new I64Value();
               result = ((NumericType)i64).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_S8:
               dummy.InnerText = value.Item as string;
               I8Value i8 = new I8Value();
               result = ((NumericType)i8).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_String:
               dummy.InnerText = value.Item as string;
               StringValue str = new StringValue();
               result = str.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_Time:
               // Time is rebuilt as its own element, which is itself passed to Deserialize instead
               // of the scratch element.
               EDDTimeType timet = value.Item as EDDTimeType;
               XmlElement time = dummy.OwnerDocument.CreateElement("Time");
               time.InnerText =timet.Value;
               // HideDate is written only when it was marked as set, so an unset flag leaves no
               // attribute.
               if(timet.HideDateSpecified)
               {
                  XmlAttribute at = dummy.OwnerDocument.CreateAttribute("HideDate");
                  // bool.ToString gives "True" or "False", the form Boolean.Parse accepts on the
                  // writing side.
                  at.InnerText = timet.HideDate.ToString();
                  time.Attributes.Append(at);

               }
               EDDTime rt = new EDDTime();
               result=rt.Deserialize(time);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_TimeValue:
               // BaseDate and TimeValue become child elements of the scratch element.
               TimeValueType timev = value.Item as TimeValueType;
               XmlElement dummy2;

               dummy2 = dummy.OwnerDocument.CreateElement("BaseDate");
               dummy2.InnerText = timev.BaseDate;
               dummy.AppendChild(dummy2);
               dummy2 = dummy.OwnerDocument.CreateElement("TimeValue");
               dummy2.InnerText = timev.TimeValue;
               dummy.AppendChild(dummy2);
               // Parses both children into a time value.
               EDDTimeValue rtv = new EDDTimeValue();
               result = rtv.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U16:
               dummy.InnerText = value.Item as string;
               U16Value u16 = new U16Value();
               result = ((NumericType)u16).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U32:
               dummy.InnerText = value.Item as string;
               U32Value u32 = new U32Value();
               result = ((NumericType)u32).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U64:
               dummy.InnerText = value.Item as string;
               U64Value u64 = new U64Value();
               result = ((NumericType)u64).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.ItemChoiceType.val_U8:
               dummy.InnerText = value.Item as string;
               U8Value u8 = new U8Value();
               result = ((NumericType)u8).Deserialize(dummy);
               break;

            // Any choice without a case ends here.
            default:
               DbC.Fail("BribeVik.Infrastructure.GetPersistency", "Unknown VariableType: " + value.ItemElementName);
               break;
         }

         return result;
      }

      /// <summary>
      /// Converts a WriteList-parameter into a CoDIAValue.
      /// </summary>
      /// <param name="value">VariableType to convert</param>
      /// <returns>The corresponding CoDIAValue</returns>
      public static CoDIAValue GetPersistency(DEHFile.xDEH.Schemas.DEH_WriteList.ParameterType value)
      {
         // Same conversion as the VariableType overload, but Item holds the WriteList classes, so
         // every cast below names those classes.
         CoDIAValue result = null;

         // A new scratch document for each call.
         XmlDocument doc = new XmlDocument();
         XmlElement dummy = doc.CreateElement("dummy");

         // Cases match the VariableType overload one by one.
         switch (value.ItemElementName)
         {
            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_ByteArrayValue:
               dummy.InnerText = value.Item as string;
               ByteArrayValue byval = new ByteArrayValue();
               result = byval.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_Date:
               // A date Item of a different class turns into null through the cast, and reading
               // its fields then throws.
               DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateType datase = value.Item as DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateType; ;
               XmlElement item;

               item = dummy.OwnerDocument.CreateElement("Year");
               dummy.AppendChild(item);
               item.InnerText = datase.Year;
               item = dummy.OwnerDocument.CreateElement("Month");
               item.InnerText = datase.Month;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Day");
               item.InnerText = datase.Day;
               dummy.AppendChild(item);

               EDDDate dat = new EDDDate();
               result = dat.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_DateTime:
               // The nine fields are rebuilt under the same tag names as in the other overload.
               DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateAndTimeType datatse = value.Item as DEHFile.xDEH.Schemas.DEH_WriteList.EDDDateAndTimeType;
               item = dummy.OwnerDocument.CreateElement("BaseYear");
               item.InnerText = datatse.BaseYear;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("DayOfMonth");
               item.InnerText = datatse.DayOfMonth;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("DayOfWeek");
               item.InnerText = datatse.DayOfWeek;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Hour");
               item.InnerText = datatse.Hour;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Milliseconds");
               item.InnerText = datatse.Milliseconds;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Minutes");
               item.InnerText = datatse.Minutes;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Month");
               item.InnerText = datatse.Month;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Summertime");
               item.InnerText = datatse.Summertime;
               dummy.AppendChild(item);
               item = dummy.OwnerDocument.CreateElement("Year");
               item.InnerText = datatse.Year;
               dummy.AppendChild(item);

               EDDDateAndTime datat = new EDDDateAndTime();
               result = datat.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_Duration:
               dummy.InnerText = value.Item as string;
               EDDDuration durt = new EDDDuration();
               result = durt.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_F32:
               dummy.InnerText = value.Item as string;
               FloatValue fla = new FloatValue();
               result = ((NumericType)fla).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_F64:
               dummy.InnerText = value.Item as string;
               DoubleValue dblv = new DoubleValue();
               result = ((NumericType)dblv).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_IP4:
               dummy.InnerText = value.Item as string;
               IP4Value ip = new IP4Value();
               result = ip.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_KF32:
               {
                  // Same 5-byte layout as in the other overload.
                  string val32 = value.Item as string;
                  byte[] data32 = Convert.FromBase64String(val32);
                  float res32 = BitConverter.ToSingle(data32, 0);
                  // Byte 4 gives the decimal places.
                  result = new KFloat32Value(new KFloat32(res32, data32[4]));
                  break;
               }

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_KF64:
               {
                  string val64 = value.Item as string;
                  // Same 9-byte layout; byte 8 gives the decimal places.
                  byte[] data64 = Convert.FromBase64String(val64);
                  double res64 = BitConverter.ToDouble(data64, 0);
                  result = new KFloat64Value(new KFloat64(res64, data64[8]));
                  break;
               }

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S16:
               dummy.InnerText = value.Item as string;
               I16Value i16 = new I16Value();
               result = ((NumericType)i16).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S32:
               dummy.InnerText = value.Item as string;
               I32Value i32 = new I32Value();
               result = ((NumericType)i32).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S64:
               dummy.InnerText = value.Item as string;
               I64Value i64 = new I64Value();
               result = ((NumericType)i64).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_S8:
               dummy.InnerText = value.Item as string;
               I8Value i8 = new I8Value();
               result = ((NumericType)i8).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_String:
               dummy.InnerText = value.Item as string;
               StringValue str = new StringValue();
               result = str.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_Time:
               // Only a HideDate marked as set is passed on as an attribute.
               DEHFile.xDEH.Schemas.DEH_WriteList.EDDTimeType timet = value.Item as DEHFile.xDEH.Schemas.DEH_WriteList.EDDTimeType;
               XmlElement time = dummy.OwnerDocument.CreateElement("Time");
               time.InnerText = timet.Value;
               if (timet.HideDateSpecified)
               {
                  XmlAttribute at = dummy.OwnerDocument.CreateAttribute("HideDate");
                  at.InnerText = timet.HideDate.ToString();
                  time.Attributes.Append(at);

               }
               EDDTime rt = new EDDTime();
               result = rt.Deserialize(time);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_TimeValue:
               // The WriteList TimeValue class, rebuilt into two child elements.
               DEHFile.xDEH.Schemas.DEH_WriteList.TimeValueType timev = value.Item as DEHFile.xDEH.Schemas.DEH_WriteList.TimeValueType;
               XmlElement dummy2;

               dummy2 = dummy.OwnerDocument.CreateElement("BaseDate");
               dummy2.InnerText = timev.BaseDate;
               dummy.AppendChild(dummy2);
               dummy2 = dummy.OwnerDocument.CreateElement("TimeValue");
               dummy2.InnerText = timev.TimeValue;
               dummy.AppendChild(dummy2);
               EDDTimeValue rtv = new EDDTimeValue();
               result = rtv.Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U16:
               dummy.InnerText = value.Item as string;
               U16Value u16 = new U16Value();
               result = ((NumericType)u16).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U32:
               dummy.InnerText = value.Item as string;
               U32Value u32 = new U32Value();
               result = ((NumericType)u32).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U64:
               dummy.InnerText = value.Item as string;
               U64Value u64 = new U64Value();
               result = ((NumericType)u64).Deserialize(dummy);
               break;

            case DEHFile.xDEH.Schemas.DEH_WriteList.ItemChoiceType.val_U8:
               dummy.InnerText = value.Item as string;
               U8Value u8 = new U8Value();
               result = ((NumericType)u8).Deserialize(dummy);
               break;

            // Any choice without a case ends here.
            default:
               DbC.Fail("BribeVik.Infrastructure.GetPersistency", "Unknown VariableType: " + value.ItemElementName);
               break;
         }

         return result;
      }
      #region implementing IDataObjectParent

      /// <summary>
      /// Minimal parent for the temporary data objects built in GetFilter; it answers only
      /// CommunicationType and throws NotImplementedException for every other member.
      /// </summary>
      private class CommunicationParent
         : IDataObjectParent,
            IDataObjectName,
            IDataObjectContext
      {
         #region Constructor
         /// <summary>
         /// The communication type is fixed at construction and never changes.
         /// </summary>
         public CommunicationParent( CommunicationType communicationType)
         {
            // The one value this parent provides.
            _CommunicationType = communicationType;
         }
         #endregion

         #region IDataObjectParent Members

         /// <summary>
         /// A data object that sends change notifications to this parent would throw here.
         /// </summary>
         public void ChangeNotification(IAttribute dataObject, IPublishingReasons reason, object argument)
         {
            throw new NotImplementedException(); 
         }

         /// <summary>
         /// Like the members below, it throws when read, so a filter lookup that reads any of them
         /// fails.
         /// </summary>
         public bool Decorating
         {
            get { throw new NotImplementedException(); }
         }

         public uint GlobalInstanceCount
         {
            get { throw new NotImplementedException(); }
         }

         public uint GlobalInstanceNumber
         {
            get { throw new NotImplementedException(); }
         }

         public void InitializeInstanceInformation(uint instanceNumber, uint totalNumberOfInstances)
         {
            throw new NotImplementedException(); 
         }

         public uint[] InstanceCount
         {
            get { throw new NotImplementedException(); }
         }

         public uint[] InstanceNumber
         {
            get { throw new NotImplementedException(); }
         }

         public bool IsOnlineDataset
         {
            get { throw new NotImplementedException(); }
         }

         public bool IsTemplate
         {
            get { throw new NotImplementedException(); }
         }

         public uint LocalInstanceCount
         {
            get { throw new NotImplementedException(); }
         }

         public uint LocalInstanceNumber
         {
            get { throw new NotImplementedException(); }
         }

         #endregion

         #region IDataObjectName Members

         /// <summary>
         /// The naming members have no values and throw too.
         /// </summary>
         public DataObjectReferenceValue BaseName
         {
            get { throw new NotImplementedException(); }
         }

         public string FullName
         {
            get { throw new NotImplementedException(); }
         }

         public DataObjectReferenceValue FullQualifiedName
         {
            get { throw new NotImplementedException(); }
         }

         public string Name
         {
            get { throw new NotImplementedException(); }
         }

         #endregion

         #region IDataObjectComunication Members
         /// <summary>
         /// Read-only, so the value given at construction holds for the object's lifetime.
         /// </summary>
         private readonly CommunicationType _CommunicationType;
 
         public CommunicationType CommunicationType
         {
            // The only getter that returns a value.
            get { return _CommunicationType; }
            // Changes are refused.
            set { throw new NotImplementedException(); }
         }
         #endregion

         #region IDataObjectContext Members

         /// <summary>
         /// No context dictionary is provided.
         /// </summary>
         public System.Collections.IDictionary Context
         {
            get { throw new NotImplementedException(); }
         }

         #endregion
      }
      #endregion

      /// <summary>
      /// Returns an array of filters depending on the value, the comType and that we have a parameter
      /// </summary>
      /// <param name="comType">The Communication type that is for the calculation</param>
      /// <param name="val">The value that shall be serialized</param>
      /// <returns></returns>
      public static CoDIA.Extension.Frameworks.DataObjects.Framework.FilterChain GetFilter(CommunicationType comType, CoDIAValue val)
      {
         // Stays null when no filter types are found for the value.
         CoDIA.Extension.Frameworks.DataObjects.Framework.FilterChain result = null;
         // The value type decides which kind of data object is built for the lookup.
         eValueType type = ValueHelper.GetValueType(val);
         // Filter types from Communication.GetFiltersFor, in chain order.
         Type[] filters = null;
         // One parent is shared by the data object of whichever case is taken, carrying comType to
         // the lookup.
         CommunicationParent	parent = new CommunicationParent(comType);
         // Each case builds a throwaway data object of the matching kind, marks it as a device
         // parameter and gives it the parent, then asks for its filters.
         switch (type)
         {
            // Date values are looked up through a date data object.
            case eValueType.Date:
               EDDDateDataObject d = new EDDDateDataObject();
               d.IsDeviceParameter = true;
               d.Parent = parent;
               filters = Communication.GetFiltersFor(d);
               break;

            case eValueType.DateTime:
               EDDDateAndTimeDataObject dt = new EDDDateAndTimeDataObject();
               dt.IsDeviceParameter = true;
               dt.Parent = parent;
               filters = Communication.GetFiltersFor(dt);
               break;

            case eValueType.Double:
               EDDDoubleDataObject dbl = new EDDDoubleDataObject();
               dbl.IsDeviceParameter = true;
               dbl.Parent = parent;
               filters = Communication.GetFiltersFor(dbl);
               break;

            case eValueType.Duration:
               EDDDurationDataObject dur = new EDDDurationDataObject();
               dur.IsDeviceParameter = true;
               dur.Parent = parent;
               filters = Communication.GetFiltersFor(dur);
               break;

            case eValueType.Float:
               EDDFloatDataObject flt = new EDDFloatDataObject();
               flt.IsDeviceParameter = true;
               flt.Parent = parent;
               filters = Communication.GetFiltersFor(flt);
               break;

            case eValueType.Int16:
               EDDI16DataObject i16 = new EDDI16DataObject();
               i16.IsDeviceParameter = true;
               i16.Parent = parent;
               filters = Communication.GetFiltersFor(i16);
               break;

            case eValueType.Int32:
               EDDI32DataObject i32 = new EDDI32DataObject();
               i32.IsDeviceParameter = true;
               i32.Parent = parent;
               filters = Communication.GetFiltersFor(i32);
               break;

            case eValueType.Int64:
               EDDI64DataObject i64 = new EDDI64DataObject();
               i64.IsDeviceParameter = true;
               i64.Parent = parent;
               filters = Communication.GetFiltersFor(i64);
               break;

            case eValueType.Int8:
               EDDI8DataObject i8 = new EDDI8DataObject();
               i8.IsDeviceParameter = true;
               i8.Parent = parent;
               filters = Communication.GetFiltersFor(i8);
               break;

            case eValueType.IP4:
               IP4DataObject ip = new IP4DataObject();
               ip.IsDeviceParameter = true;
               ip.Parent = parent;
               filters = Communication.GetFiltersFor(ip);
               break;

            case eValueType.KFloat32:
               KFloat32DataObject kf32 = new KFloat32DataObject();
               kf32.IsDeviceParameter = true;
               kf32.Parent = parent;
               filters = Communication.GetFiltersFor(kf32);
               break;
            case eValueType.KFloat64:
               KFloat64DataObject kf64 = new KFloat64DataObject();
               kf64.IsDeviceParameter = true;
               kf64.Parent = parent;
               filters = Communication.GetFiltersFor(kf64);
               break;

            // Strings are looked up through the EUC string data object.
            case eValueType.String:
               EDDStringEUCDataObject str = new EDDStringEUCDataObject();
               str.IsDeviceParameter = true;
               str.Parent = parent;
               filters = Communication.GetFiltersFor(str);
               break;

            case eValueType.Time:
               EDDTimeDataObject tim = new EDDTimeDataObject();
               tim.IsDeviceParameter = true;
               tim.Parent = parent;
               filters = Communication.GetFiltersFor(tim);
               break;

            case eValueType.TimeValue:
               EDDTimeValueDataObject tiv = new EDDTimeValueDataObject();
               tiv.IsDeviceParameter = true;
               tiv.Parent = parent;
               filters = Communication.GetFiltersFor(tiv);
               break;

            case eValueType.UInt16:
               EDDU16DataObject u16 = new EDDU16DataObject();
               u16.IsDeviceParameter = true;
               u16.Parent = parent;
               filters = Communication.GetFiltersFor(u16);
               break;

            case eValueType.UInt32:
               EDDU32DataObject u32 = new EDDU32DataObject();
               u32.IsDeviceParameter = true;
               u32.Parent = parent;
               filters = Communication.GetFiltersFor(u32);
               break;

            case eValueType.UInt64:
               EDDU64DataObject u64 = new EDDU64DataObject();
               u64.IsDeviceParameter = true;
               u64.Parent = parent;
               filters = Communication.GetFiltersFor(u64);
               break;

            case eValueType.UInt8:
               EDDU8DataObject u8 = new EDDU8DataObject();
               u8.IsDeviceParameter = true;
               u8.Parent = parent;
               filters = Communication.GetFiltersFor(u8);
               break;

            // NoValue and every type without a case, such as Blob, Image, Menu and Method, end in
            // DbC.Fail, leaving filters null.
            case eValueType.NoValue:
            default:
               DbC.Fail(_logger, "Cannot get filter for " + type);
               break;
         }

         // Without filter types the result stays null.
         if (filters != null)
         {
            result = new CoDIA.Extension.Frameworks.DataObjects.Framework.FilterChain();
            // Each filter keeps the index of its type, so the chain order follows the lookup
            // order.
            for (int i = 0; i < filters.Length; i++)
            {
               // Null entries are skipped, which leaves that index of the chain unset.
               if (filters[i] != null)
               {
                  // StringPadRight needs a length argument, so it is created separately.
                  if (filters[i] == typeof(CoDIA.Extension.Frameworks.DataObjects.Filters.StringPadRight))
                  {
                     // The padding filter may only apply to a string value.
                     DbC.Require(_logger, val is StringValue, "Filter StringPadRight can only be applied on StringValue!");
                     // The length is the current text length; for "abc" the filter is created with
                     // 3.
                     int len = val.ToString().Length;
                     // Activator picks the constructor that takes one int; a type that is not an
                     // IFilter becomes null through the cast.
                     result[i] = Activator.CreateInstance(filters[i], len) as IFilter;
                  }
                  else
                     result[i] = Activator.CreateInstance(filters[i]) as IFilter;
               }
            }
         }
         // The filled chain, or null when there were no filter types.
         return result;
      }
   }
}
