using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

using System.Xml.XPath;

/// <SUMMARY>
/// This class provides some basic operations that can be useful
/// when it's necessary to work with an XML file as if it was a database
/// </SUMMARY>
internal class XmlUtil
{
    private static String Utf8ByteArrayToString(Byte[] characters)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetString(characters, 0, characters.Length);
    }
    private static Byte[] StringToUtf8ByteArray(String pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }

    /// <summary>
    /// Serializa un objeto a XML
    /// </summary>
    internal static String SerializeObject<T>(T obj)
    {
        // Any serialisation failure gives an empty string instead of an exception, so callers
        // cannot tell failure from empty output.
        try
        {
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(typeof(T));
            // UTF-8 without a byte order mark, so the decoded string starts with the XML itself.
            XmlTextWriter writer = new XmlTextWriter(memoryStream, new UTF8Encoding(false));
            xs.Serialize(writer, obj);
            memoryStream = (MemoryStream)writer.BaseStream;
            return Utf8ByteArrayToString(memoryStream.ToArray());
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Deserializa un objeto a partir de texto XML
    /// </summary>   
    internal static T DeserializeObject<T>(String xml)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        MemoryStream memoryStream = new MemoryStream(StringToUtf8ByteArray(xml));
        XmlReaderSettings settings = new XmlReaderSettings();
        // DTDs are refused and no resolver is set, so the input cannot pull in outside entities or
        // files.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        using (XmlReader reader = XmlReader.Create(memoryStream, settings))
        {
            return (T)xs.Deserialize(reader);
        }
    }
}
