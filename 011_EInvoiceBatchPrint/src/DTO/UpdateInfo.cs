/*
 * Maps an updates XML root with repeated item elements to AutoUpdaterDotNET update entries.
 */
using AutoUpdaterDotNET;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EInvoiceBatchPrint.DTO
{
    [XmlRoot("updates")]
    public class UpdateInfo
    {
        [XmlElement("item")]
        public List<UpdateInfoEventArgs> Items { get; set; }
    }
}
