/*
 * Converts between XML text and objects with XmlSerializer. Readers prohibit DTDs and have no
 * resolver, so a document with a DTD fails to parse and no external resource is fetched.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class PluginXmlUtil
{
    public static object Deserialize(System.Type type, string xml)
    {
        object obj;
        using (StringReader reader = new StringReader(xml))
        using (XmlReader xmlReader = XmlReader.Create(reader, CreateSafeSettings()))
        {
            XmlSerializer serializer = new XmlSerializer(type);
            obj = serializer.Deserialize(xmlReader);
        }
        return obj;
    }

    /// <summary>
    /// Reads from the stream's current position; the caller supplies and keeps the stream.
    /// </summary>
    public static object Deserialize(System.Type type, Stream stream)
    {
        XmlSerializer serializer = new XmlSerializer(type);
        XmlReader xmlReader = XmlReader.Create(stream, CreateSafeSettings());
        return serializer.Deserialize(xmlReader);
    }

    /// <summary>
    /// Serializes into memory, rewinds to position 0 so the reader starts at the first byte, and
    /// returns all of it as text.
    /// </summary>
    public static string Serializer(System.Type type, object obj)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            XmlSerializer serializer = new XmlSerializer(type);
            try
            {
                serializer.Serialize(stream, obj);
            }
            catch (System.InvalidOperationException)
            {
                // Rethrown unchanged, so serialization errors reach the caller as
                // InvalidOperationException.
                throw;
            }
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream))
            {
                string str = reader.ReadToEnd();
                reader.Dispose();
                stream.Dispose();
                return str;
            }
        }
    }

    private static XmlReaderSettings CreateSafeSettings()
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        return settings;
    }
}
