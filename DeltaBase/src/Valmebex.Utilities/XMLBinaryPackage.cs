using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Valmebex.Utilities
{
    /// <summary>
    /// Represents a binary package as a compressed XML file containing a Base64 encoded container.
    /// </summary>
    [Serializable]
    public sealed class XMLBinaryPackage
    {
        #region Private Members
        const string BODY_TAG = "Data";
        const string HEADER_TAG = "FileInfo";
        const string ROOT_TAG = "BinaryPackage";
        const string VERSION_TAG = "PackageVersion";
        const string SIZE_TAG = "Size";
        const string MAXCHANNELS_TAG = "MaxChannels";
        /// <summary>
        /// Cached because an XmlSerializer built with extra types generates a new assembly on each
        /// construction, and the framework does not cache those. Shared by all threads, so it is
        /// only used under the lock.
        /// </summary>
        static readonly Dictionary<string, XmlSerializer> m_Serializers = new Dictionary<string, XmlSerializer>();
        #endregion Private Members

        #region Public Members
        /// <summary>
        /// A Default file extension to be used when saved.
        /// </summary>
        public const string DEFAULT_EXTENSION = ".pbp";

        /// <summary>
        /// The Base64 encoded container.
        /// </summary>
       [XmlElement(ElementName = "Content")]
        public string EncodedContent { get; set; }

        /// <summary>
        /// Information about the package content.
        /// </summary>
        [XmlElement(ElementName = "MetaData")]
        public XMLBinaryPackageInfo PackageInformation { get; set; }

        /// <summary>
        /// The size of the content in bytes.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// File extension for the package.
        /// </summary>
        public string FileExtension { get; set; }
        #endregion Public Members

        #region Constructor
        /// <summary>
        /// Creates a new instance of the type <see cref="XMLBinaryPackage"/>.
        /// </summary>
        public XMLBinaryPackage()
        {
            FileExtension = DEFAULT_EXTENSION;
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Sets the binary contents of the package.
        /// </summary>
        /// <param name="content">Binary contents to be set.</param>
        public bool SetContent(IEnumerable<byte> content)
        {
            try
            {
                // Any failure, including null content, returns false. If ToArray throws,
                // EncodedContent and Size stay as they were.
                EncodedContent = Convert.ToBase64String(content.ToArray());
                Size = content.Count();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the binary contents. Returns an empty array if there's no content.
        /// </summary>
        public byte[] GetDecodedContent()
        {
            try
            {
                // Null or malformed Base64 both end here as an empty array, the same as empty
                // content.
                return Convert.FromBase64String(EncodedContent);
            }
            catch
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Saves the package to a destination stream.
        /// </summary>
        /// <param name="destination">A stream to save the package to.</param>
        public bool Save(Stream destination)
        {
            // Checked before anything is written, so the stream stays untouched on this failure.
            if (PackageInformation == null)
                throw new InvalidOperationException("PackageInformation can not be null.");

            // Disposing the GZipStream writes the gzip footer and also closes the caller's stream.
            // Errors throw; the method never returns false.
            using (GZipStream compressor = new GZipStream(destination, CompressionMode.Compress))
            {
                GetSerializer().Serialize(compressor, this);
            }

            return true;
        }

        /// <summary>
        /// Save the package to a file in a specific path.
        /// </summary>
        /// <param name="directory">Directory to save the file in.</param>
        /// <param name="fileName">File name without the extension.</param>
        public bool SaveToFile(string directory, string fileName)
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            // The extension is appended, not combined: directory "out", file "pkg" gives
            // out\pkg.pbp. FileMode.Create overwrites an existing file.
            string path = Path.Combine(directory, fileName) + FileExtension;
            using (FileStream file = new FileStream(path, FileMode.Create))
            {
                Save(file);
            }
            return true;
        }

        /// <summary>
        /// Loads an instance of <see cref="XMLBinaryPackage"/> from a source stream.
        /// </summary>
        /// <param name="source">The source stream.</param>
        public static XMLBinaryPackage Load(Stream source)
        {
            // The source stream is closed when this returns. Data that is not gzip throws
            // InvalidDataException.
            using (GZipStream decompressor = new GZipStream(source, CompressionMode.Decompress))
            {
                return GetSerializer().Deserialize(decompressor) as XMLBinaryPackage;
            }
        }

        /// <summary>
        /// Loads an instance of <see cref="XMLBinaryPackage"/> from a given full path.
        /// </summary>
        /// <param name="fullPath">Full path to the file.</param>
        public static XMLBinaryPackage LoadFromFile(string fullPath)
        {
            // Throws FileNotFoundException when the file is missing.
            using (FileStream file = new FileStream(fullPath, FileMode.Open))
            {
                return Load(file);
            }
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Gets an instance of serializer object for this type
        /// </summary>
        static XmlSerializer GetSerializer()
        {
            // Every loaded type that derives from XMLBinaryPackageInfo is passed in, so
            // PackageInformation can hold a derived record and round-trip with its own type.
            List<Type> additonalTypes = new List<Type>();
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
                additonalTypes.AddRange(assembly.GetTypes().Where(t => { return typeof(XMLBinaryPackageInfo).IsAssignableFrom(t); }));

            // The key changes when an assembly with another derived type loads, and that builds a
            // new serializer. The assembly scan runs on every call, cached or not.
            string key = string.Join(";", additonalTypes.Select(t => t.AssemblyQualifiedName));
            lock (m_Serializers)
            {
                XmlSerializer serializer;
                if (!m_Serializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(typeof(XMLBinaryPackage), additonalTypes.ToArray());
                    m_Serializers[key] = serializer;
                }
                return serializer;
            }
        }
        #endregion Private Methods
    }
}
