using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Valmebex.Utilities
{
    /// <summary>
    /// Represents version information of a <see cref="XMLBinaryPackage"/>.
    /// </summary>
    public class XMLBinaryPackageVersion : IXmlSerializable
    {
        private Version m_SourceVersion;

        /// <summary>
        /// The package major version.
        /// </summary>
        public int Major { get; set; }
        /// <summary>
        /// The package minor version.
        /// </summary>
        public int Minor { get; set; }
        /// <summary>
        /// The package build version.
        /// </summary>
        public int Build { get; set; }
        /// <summary>
        /// The package revision.
        /// </summary>
        public int Revision { get; set; }

        /// <summary>
        /// Creates a new instance of <see cref="XMLBinaryPackageVersion"/>
        /// </summary>
        public XMLBinaryPackageVersion()
        { }
        /// <summary>
        /// Creates a new instance of <see cref="XMLBinaryPackageVersion"/>
        /// </summary>
        public XMLBinaryPackageVersion(string version)
        {
            Parse(version);
        }
        
        /// <summary>
        /// Returns a string version of this object.
        /// </summary>
        public override string ToString()
        {
            if (Build < 0)
                return new Version(Major, Minor).ToString();
            if (Revision < 0)
                return new Version(Major, Minor, Build).ToString();
            return new Version(Major, Minor, Build, Revision).ToString();
        }
        /// <summary>
        /// Parses a string to set this object.
        /// </summary>
        /// <param name="input">Input string.</param>
        public void Parse(string input)
        {
            // Version is built before any property is set, so malformed or null input throws and
            // leaves this object unchanged.
            m_SourceVersion = new Version(input);
            Major = m_SourceVersion.Major;
            Minor = m_SourceVersion.Minor;
            Build = m_SourceVersion.Build;
            Revision = m_SourceVersion.Revision;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Reads the element's text and moves past its end tag. The serializer writes that tag
            // around what WriteXml writes.
            var version = reader.ReadElementContentAsString();
            this.Parse(version);
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(this.ToString());
        }

        #endregion
    }
}
