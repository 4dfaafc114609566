using System.Xml.Serialization;

namespace Valmebex.Utilities
{
    /// <summary>
    /// Information about the content of a <see cref="XMLBinaryPackage"/>: the base of the packages' metadata records.
    /// </summary>
    [XmlType("FileInfo")]
    public class XMLBinaryPackageInfo
    {
        /// <summary>
        /// The version of the package format.
        /// </summary>
        [XmlElement(ElementName = "PackageVersion")]
        public XMLBinaryPackageVersion PackageVersion { get; set; }

        /// <summary>
        /// The number of channels of the logger the content came from.
        /// </summary>
        [XmlElement(ElementName = "MaxChannels")]
        public int MaxChannels { get; set; }
    }
}
