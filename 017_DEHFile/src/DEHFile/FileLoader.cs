using EH.DeviceModel.DataAccess.Data.FileStructure;
using BinaryHeader = EH.DeviceModel.DataAccess.Data.BinaryHeader;
using Infrastructure = BribeVik.Infrastructure;

namespace DEHFile
{
    /// <summary>
    /// Reads a device data file of either format: the binary header tells whether the rest is an
    /// xDEH package or old standard/reduced content. A file that cannot be read gives a Content
    /// whose Error tells why.
    /// </summary>
    public static class FileLoader
    {
        public static Content FromByteArray(byte[] data)
        {
            Content file = new Content();
            byte[] rest;
            FileError error;
            BinaryHeader.BinaryHeader header = BinaryHeader.BinaryHeader.CreateFromFile(data, out rest, out error);

            if (error.ExistError())
                file.InitializeFile(null, null, error);
            else if (header.FileType == BinaryHeader.FileType.xDEH)
            {
                xDEHFile xDEH = new xDEHFile(data);
                file.InitializeFile(null, xDEH, xDEH.Error);
            }
            else
            {
                EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile standardReduced = new EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile(data);
                file.InitializeFile(standardReduced, null, standardReduced.Error);
            }

            return file;
        }

        public static Content FromFile(string path)
        {
            FileError error;
            byte[] data = Infrastructure.ReadBytes(path, out error);

            if (data != null)
                return FromByteArray(data);

            Content file = new Content();
            file.InitializeFile(null, null, error);
            return file;
        }
    }
}
