using System;
using System.IO;
using System.Xml.Serialization;

namespace Mivarel
{
    /// <summary>
    /// Reads the server's XML answers into their hash classes.
    /// </summary>
    public static class XMLUtility
    {
        /// <returns>The object, or null when the text is not XML of that type.</returns>
        public static object ObjectFromXML(string xml, Type type)
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            try
            {
                using (StringReader reader = new StringReader(xml))
                    return new XmlSerializer(type).Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
