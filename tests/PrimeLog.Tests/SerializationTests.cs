/*
 * Round-trips DeltaSeries configuration objects through XML, and round-trips an XMLBinaryPackage
 * through a file and through a memory stream. Each object is read back into a new copy built with
 * the same constructor arguments and then compared with the original. The package test also checks
 * that a derived package-information type and its extra Site property come back unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Utilities;
using Xunit;

namespace PrimeLog.Tests
{
    public class SerializationTests
    {
        public class SiteInfo : XMLBinaryPackageInfo
        {
            public string Site { get; set; }
        }

        [Fact]
        public void CommandsRoundTripThroughXml()
        {
            AnalogueChannelConfiguration channel = new AnalogueChannelConfiguration(2);
            channel.Enabled.Value = true;
            channel.LogInterval.Value = TimeInterval.FIFTEEN_MIN;
            channel.ParameterE1.Value = 4.75f;
            channel.ChannelDescriptionEnum.Value = LoggingFunctionEnum.Flow;
            LoggingControl log = new LoggingControl("#", "d") { LoggingStart = new DateTime(2026, 11, 5, 7, 30, 0) };

            StringWriter text = new StringWriter();
            // Disposing the writer flushes it into text, and that has to happen before
            // text.ToString() is read below.
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Config");
                channel.SerializeToXml("Channel", writer);
                log.SerializeToXml("Logging", writer);
                writer.WriteEndElement();
            }

            AnalogueChannelConfiguration channelCopy = new AnalogueChannelConfiguration(2);
            LoggingControl logCopy = new LoggingControl("#", "d");
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                // Each DeserializeFromXml starts at the element the reader is positioned on, and
                // ReadToFollowing then finds Logging wherever the channel deserialization left the
                // reader.
                reader.ReadToDescendant("Channel");
                Assert.True(channelCopy.DeserializeFromXml(reader));
                reader.ReadToFollowing("Logging");
                Assert.True(logCopy.DeserializeFromXml(reader));
            }
            Assert.Equal(channel.ToString(CommandFormat.ForceAll), channelCopy.ToString(CommandFormat.ForceAll));
            // UnitsEnum was never assigned above, so this assertion fixes the value the copy ends
            // up with.
            Assert.Equal(DataUnitsEnum.FLOW_LPS, channelCopy.UnitsEnum.Value);
            Assert.Equal(4.75f, channelCopy.ParameterE1.Value);
            Assert.Equal(new DateTime(2026, 11, 5, 7, 30, 0), logCopy.LoggingStart);
        }

        [Fact]
        public void PackageSavesLoadsAndDecodes()
        {
            // The values wrap at 256: for i = 37, 37 * 7 = 259 gives byte 3, so the content is not
            // a plain ascending run.
            byte[] content = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            XMLBinaryPackage package = new XMLBinaryPackage { PackageInformation = new SiteInfo { PackageVersion = new XMLBinaryPackageVersion { Major = 1, Minor = 2, Build = 3, Revision = 4 }, MaxChannels = 6, Site = "Weir 3" } };
            Assert.True(package.SetContent(content));

            string directory = Path.Combine(Path.GetTempPath(), "pbp-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The directory does not exist yet, so SaveToFile has to create it and then write
                // site.pbp inside it.
                Assert.True(package.SaveToFile(directory, "site"));
                XMLBinaryPackage loaded = XMLBinaryPackage.LoadFromFile(Path.Combine(directory, "site.pbp"));
                Assert.Equal(content, loaded.GetDecodedContent());
                Assert.Equal(300, loaded.Size);
                Assert.Equal(6, loaded.PackageInformation.MaxChannels);
                Assert.Equal("1.2.3.4", loaded.PackageInformation.PackageVersion.ToString());
                // The cast succeeds only if loading restores the derived SiteInfo type.
                Assert.Equal("Weir 3", ((SiteInfo)loaded.PackageInformation).Site);

                MemoryStream stream = new MemoryStream();
                Assert.True(package.Save(stream));
                // ToArray copies the saved bytes into a new stream that starts at position zero,
                // ready to be loaded.
                Assert.Equal(content, XMLBinaryPackage.Load(new MemoryStream(stream.ToArray())).GetDecodedContent());
            }
            finally
            {
                Directory.Delete(directory, true);
            }
            // Saving a new, empty package throws, while decoding one gives an empty array that is
            // not null.
            Assert.Throws<InvalidOperationException>(() => new XMLBinaryPackage().Save(new MemoryStream()));
            Assert.Empty(new XMLBinaryPackage().GetDecodedContent());
        }
    }
}
