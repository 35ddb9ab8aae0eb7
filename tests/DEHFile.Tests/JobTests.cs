/*
 * Runs the device data file jobs end to end against a sample device model that a DEHFileSession
 * holds. An upload writes parameter values and host information into a Content, FileLoader reads
 * it back from bytes or from a file, and a download writes a Content's values into another
 * session's model. Most tests round-trip through ToByteArray and FileLoader.FromByteArray, so they
 * check the stored form rather than the Content in memory. The sessions share a FrameHost that
 * discards its output; a test that checks messages builds its own host on a StringWriter.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using BribeVik.Managers;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CDI;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using DEHFile;
using DEHFile.Managers;
using DEHFile.StandardReduced;
using DtmHost;
using EH.DeviceModel.DataAccess.Common;
using EH.DeviceModel.DataAccess.Data.FileStructure;
using Xunit;
using FileType = EH.DeviceModel.DataAccess.Data.BinaryHeader.FileType;
using DeviceVersion = EH.DeviceModel.DataAccess.Data.BinaryHeader.DeviceVersion;
using Protocol = EH.DeviceModel.DataAccess.Data.BinaryHeader.Protocol;

// The sequence runtime keeps its sequences in one table for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DEHFile.Tests
{
    /// <summary>
    /// The jobs of the device data file as the host program runs them on its device model.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The references an upload carries, in the order it lists them. AllParameters lists and
        /// download results are compared to this array element by element, so the order matters.
        /// </summary>
        private static readonly string[] UploadedParameters =
            { "Parameters.Tag", "Parameters.LowerRange", "Parameters.UpperRange", "Parameters.Damping", "Parameters.Unit", "Parameters.SerialNumber" };

        private readonly FrameHost _host = new FrameHost(TextWriter.Null);

        /// <summary>
        /// Values are compared by their XML text, so two value objects with the same text count as
        /// equal.
        /// </summary>
        private static void AssertSameValues(DeviceModel device, Content file)
        {
            foreach (string reference in UploadedParameters)
                Assert.Equal(device.Parameters[reference].Value.ToXmlString(), file.GetParameterValue(reference).ToXmlString());
        }

        [Theory]
        [InlineData(FileType.EHDD_X_EXCHANGE)]
        [InlineData(FileType.EHDD_EXCHANGE)]
        [InlineData(FileType.EHDD_ARCHIVE)]
        public void A_file_uploaded_in_either_format_reads_back_from_bytes_and_from_disk_with_the_device_values(FileType format)
        {
            DEHFileSession session = new DEHFileSession(_host);
            Content uploaded = session.Upload(format);
            Assert.True(uploaded.Error.NoError(), uploaded.Error.ToString());

            FileError error;
            // ToByteArray reports through its out parameter and the loader through Content.Error,
            // and both must show no error. The format must also survive the trip through bytes.
            Content fromBytes = FileLoader.FromByteArray(uploaded.ToByteArray(out error));
            Assert.True(error.NoError() && fromBytes.Error.NoError(), fromBytes.Error.ToString());
            Assert.Equal(format, fromBytes.FileFormat);
            AssertSameValues(session.DeviceModel, fromBytes);

            string path = Path.GetTempFileName();
            try
            {
                Assert.True(uploaded.SaveTo(path).NoError());
                Content fromDisk = FileLoader.FromFile(path);
                AssertSameValues(session.DeviceModel, fromDisk);
                // The sample device's identification reads back from disk as text: manufacturer 17
                // and device type 4660.
                Assert.Equal("17", fromDisk.DeviceInfo.Manufacturer);
                Assert.Equal("4660", fromDisk.DeviceInfo.DeviceType);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Reading_refuses_xdeh_data_that_breaks_the_schema_and_old_content_whose_checksum_fails()
        {
            DEHFileSession session = new DEHFileSession(_host);
            FileError error;
            byte[] xdeh = session.Upload(FileType.EHDD_X_EXCHANGE).ToByteArray(out error);
            xDEHFile file = new xDEHFile(xdeh);
            // Removing the Identifier attribute from the Parameters.Unit element makes the XML
            // break the schema, so SetXMLData reports ValidationCheckFailed.
            string xml = file.GetXMLData(out error).Replace(" Identifier=\"Parameters.Unit\"", "");
            file.SetXMLData(xml, out error);
            Assert.Equal(FileError.Error.ValidationCheckFailed, error.ErrorCode);

            byte[] old = session.Upload(FileType.EHDD_EXCHANGE).ToByteArray(out error);
            // Flipping every bit of the last byte makes the old format's checksum fail, which
            // gives ValidationCheckFailed. Three arbitrary bytes are not recognised as a file at
            // all and give Invalid.
            old[old.Length - 1] ^= 0xFF;
            Assert.Equal(FileError.Error.ValidationCheckFailed, FileLoader.FromByteArray(old).Error.ErrorCode);
            Assert.Equal(FileError.Error.Invalid, FileLoader.FromByteArray(new byte[] { 1, 2, 3 }).Error.ErrorCode);
        }

        [Fact]
        public void A_set_value_of_the_same_type_is_kept_and_listed_as_changed_another_type_is_refused()
        {
            FileError error;
            Content file = FileLoader.FromByteArray(new DEHFileSession(_host).Upload(FileType.EHDD_X_EXCHANGE).ToByteArray(out error));
            // A file just read back from an upload lists no changed parameters.
            Assert.Empty(file.GetParameterReferences(eReferenceList.ChangedParameters));

            // Damping holds a double, so a DoubleValue is taken. Tag refuses a U8Value and
            // SetParameterValue returns false.
            Assert.True(file.SetParameterValue("Parameters.Damping", new DoubleValue(2.5)));
            Assert.False(file.SetParameterValue("Parameters.Tag", new U8Value(1)));

            Content saved = FileLoader.FromByteArray(file.ToByteArray(out error));
            // After the round trip, only Damping is listed as changed and it reads 2.5. The
            // refused Tag write left the full list as uploaded and Tag unmarked.
            Assert.Equal(new[] { "Parameters.Damping" }, saved.GetParameterReferences(eReferenceList.ChangedParameters));
            Assert.Equal("2.5", saved.GetParameterValue("Parameters.Damping").ToXmlString());
            Assert.Equal(UploadedParameters, saved.GetParameterReferences(eReferenceList.AllParameters));
        }

        [Fact]
        public void Extra_documents_give_the_menu_lists_and_the_write_list_with_its_CDI_transactions()
        {
            FileError error;
            Content file = FileLoader.FromByteArray(new DEHFileSession(_host).Upload(FileType.EHDD_X_EXCHANGE).ToByteArray(out error));
            // The menu nests a Menu inside WriteToDevice, and the download list flattens it in
            // document order: Tag, then Damping and Unit.
            file.AddXMLDocument("/DEH_MenuStructure.xml",
                "<MenuStructure xmlns=\"http://www.vendor.example/2017/DEH_MenuStructure\"><WriteToDevice><Items><Parameter>Parameters.Tag</Parameter>" +
                "<Menu><Items><Parameter>Parameters.Damping</Parameter><Parameter>Parameters.Unit</Parameter></Items></Menu></Items></WriteToDevice></MenuStructure>");
            file.AddXMLDocument("/DEH_WriteList.xml",
                "<WriteList xmlns=\"http://www.vendor.example/2017/DEH_WriteList\"><Parameter Name=\"Parameters.SerialNumber\" Order=\"1\"><val_String>SN0815</val_String></Parameter></WriteList>");
            file.SetParameterValue("Parameters.Unit", new U8Value(1));

            Content saved = FileLoader.FromByteArray(file.ToByteArray(out error));
            Assert.Equal(new[] { "Parameters.Tag", "Parameters.Damping", "Parameters.Unit" }, saved.GetParameterReferences(eReferenceList.DownloadMenu_AllParameters));
            Assert.Equal(new[] { "Parameters.Unit" }, saved.GetParameterReferences(eReferenceList.DownloadMenu_ChangedParameters));
            // No upload menu document was added, so this list is null, not empty.
            Assert.Null(saved.GetParameterReferences(eReferenceList.UploadMenu_AllParameters));

            // The write list holds one entry. Its value becomes a CDI table-access write whose
            // PidLow is 0x1A and whose data is the ASCII text SN0815.
            ParameterInfo write = saved.GetWriteList().Single();
            Assert.Equal("SN0815", write.Value.ToString());
            Assert.Equal(CDICommand.CommandType.TableAccessWriteDDArray, write.Transaction.Command.Type);
            Assert.Equal(0x1A, write.Transaction.Command.ShortAddress.PidLow);
            Assert.Equal("SN0815", System.Text.Encoding.ASCII.GetString(write.Transaction.Data));
            // The value built from the 8-byte reply "SN4711  " reads SN4711, so the trailing
            // spaces are dropped.
            Assert.Equal("SN4711", saved.SetParameterValue("Parameters.SerialNumber", new CDITransactionResponse(System.Text.Encoding.ASCII.GetBytes("SN4711  "))).ToString());
        }

        [Fact]
        public void Upload_reads_the_device_model_and_the_host_information()
        {
            DEHFileSession session = new DEHFileSession(_host);
            // The value is set before uploading, so the file must carry the model's current 4.25
            // rather than an earlier value.
            session.DeviceModel.Parameters["Parameters.Damping"].Value = new DoubleValue(4.25);
            Content file = session.Upload(FileType.EHDD_X_EXCHANGE);
            Assert.Equal("4.25", file.GetParameterValue("Parameters.Damping").ToXmlString());
            Assert.Contains("<DeviceName>Flowmeter F1</DeviceName>", file.GetDataXMLDocument());
            Assert.Contains("<DisplayValue>m3/h</DisplayValue>", file.GetDataXMLDocument());
        }

        [Fact]
        public void Upload_of_a_menu_the_device_model_lacks_reports_that_saving_failed()
        {
            StringWriter output = new StringWriter();
            DEHFileSession session = new DEHFileSession(new FrameHost(output));
            // Without the upload menu, the failure only shows in the output as "Saving failed".
            // The returned Content is not null but holds no Tag value.
            session.DeviceModel.Menus.Remove(DEHFileSession.UploadMenu);
            Content file = session.Upload(FileType.EHDD_EXCHANGE);
            Assert.Contains("Error: Saving failed.", output.ToString());
            Assert.Null(file.GetParameterValue("Parameters.Tag"));
        }

        [Fact]
        public void Download_writes_all_values_of_the_upload_menu_or_exactly_the_changed_ones_and_restores_the_blocks()
        {
            FileError error;
            DEHFileSession source = new DEHFileSession(_host);
            Content file = FileLoader.FromByteArray(source.Upload(FileType.EHDD_X_EXCHANGE).ToByteArray(out error));
            file.SetParameterValue("Parameters.Damping", new DoubleValue(3.5));

            DEHFileSession target = new DEHFileSession(_host);
            // With the second argument true, only changed values are written. Only Damping is
            // written and lands as 3.5, and Tag's ChangedCounter stays 0.
            Assert.Equal(new[] { "Parameters.Damping" }, target.Download(file, true, false));
            Assert.Equal(3.5, ((DoubleValue)target.DeviceModel.Parameters["Parameters.Damping"].Value).Value);
            Assert.Equal(0u, target.DeviceModel.Parameters["Parameters.Tag"].ChangedCounter);

            // With the second argument false, every parameter of the upload list is written, in
            // that order.
            Assert.Equal(UploadedParameters, new DEHFileSession(_host).Download(file, false, false));

            Content exchange = FileLoader.FromByteArray(source.Upload(FileType.EHDD_EXCHANGE).ToByteArray(out error));
            // With the old exchange format and the third argument true, the result is
            // Parameters.Unit, then the whole upload list, then Blocks.Transducer. Unit appears
            // twice: first on its own and again in its place in the list.
            Assert.Equal(new[] { "Parameters.Unit" }.Concat(UploadedParameters).Concat(new[] { "Blocks.Transducer" }), new DEHFileSession(_host).Download(exchange, false, true));
        }

        [Fact]
        public void Download_refuses_a_file_of_another_device()
        {
            FileError error;
            DEHFileSession source = new DEHFileSession(_host);
            // A changed device revision makes the file belong to another device. Download returns
            // null and writes nothing, as Damping's ChangedCounter of 0 shows.
            source.DeviceModel.Parameters["Parameters.DeviceRevision"].Value = new U8Value(4);
            Content file = FileLoader.FromByteArray(source.Upload(FileType.EHDD_EXCHANGE).ToByteArray(out error));

            DEHFileSession target = new DEHFileSession(_host);
            Assert.Null(target.Download(file, false, false));
            Assert.Equal(0u, target.DeviceModel.Parameters["Parameters.Damping"].ChangedCounter);
        }

        [Fact]
        public void Device_type_data_comes_from_the_host_and_the_version_check_takes_lists_and_patterns()
        {
            DeviceModel model = DeviceModel.CreateSample(new DataAccessClient());
            // The manager is built from null and default arguments only. Reading fills the device
            // type name, the user level and the administrator flag from the sample model and the
            // host resources.
            DeviceTypeDataManager deviceType = new DeviceTypeDataManager(null, false, null, DateTime.MinValue, false, null, null, null, null, null, null);
            deviceType.Sequence_ReadData(null, model, new HostResources());
            Assert.Equal("Flowmeter F1", deviceType.DeviceTypeName);
            Assert.Equal("Maintenance", deviceType.UserLevel);
            Assert.True(deviceType.IsAdministrator);

            IdentDataManager ident = new IdentDataManager("Parameters.Manufacturer", "Parameters.DeviceID", "3", "Parameters.DDRevision", "17;26", null, "Regex:^3$;5", null);
            ident.Sequence_ReadIdentData(null, model);
            Assert.Equal(17u, ident.Manufacturer);
            Assert.Equal("4660", ident.Device_DeviceID);
            // A null CheckResultText means the check passed. As these four checks show, the first
            // value is matched against the list 17;26, so 18 fails. The third value is matched
            // against Regex:^3$;5: 3 matches the anchored pattern, 5 the plain entry, and 33
            // neither, because ^3$ needs the whole text to be 3.
            Assert.Null(ident.SimpleVersionCheck("26", "1", "3", "9").CheckResultText);
            Assert.Null(ident.SimpleVersionCheck("17", "1", "5", "9").CheckResultText);
            Assert.NotNull(ident.SimpleVersionCheck("17", "1", "33", "9").CheckResultText);
            Assert.NotNull(ident.SimpleVersionCheck("18", "1", "3", "9").CheckResultText);
        }

        [Theory]
        [InlineData("DeviceTypeInformation.DeviceName")]
        [InlineData(DEHFileSession.UploadMenu)]
        public void An_xdeh_upload_whose_host_read_fails_gives_no_file(string missing)
        {
            DeviceModel model = DeviceModel.CreateSample(new DataAccessClient());
            // The name is removed from both collections, so each case takes away one thing the
            // read needs: the device name among the host values, or the upload menu.
            model.HostValues.Remove(missing);
            model.Menus.Remove(missing);
            DeviceModelReader reader = new DeviceModelReader();
            reader.Sequence_ReadDeviceModel(null, model, new IdentDataManager("Parameters.Manufacturer", "Parameters.DeviceID", "Parameters.DeviceRevision", "Parameters.DDRevision", null, null, null, null),
                new HostResources(), "FT-101", 1, FileType.EHDD_X_EXCHANGE, null, default(CompareConfiguration), new Hashtable(), false, "ft-in-8", "ft-in-16", DEHFileSession.HeaderOptions,
                DeviceVersion.Version1, Protocol.CDI, DEHFileSession.UploadMenu, new ProgressManagerConnector(), DEHFileSession.OfflineMenu, 3);
            // A failed host read leaves DEHFile null instead of producing an incomplete file.
            Assert.Null(reader.DEHFile);
        }
    }
}
