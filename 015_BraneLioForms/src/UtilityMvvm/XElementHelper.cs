using System.IO;
using System.Xml.Serialization;

namespace BraneLio.Forms.UtilityMvvm
{
    public static class XElementHelper
    {
        public static T GetCopyOfObject<T>(T oggetto)
        {
            if (oggetto == null) return oggetto;
            var serializer = new XmlSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, oggetto);
                ms.Position = 0;
                return (T)serializer.Deserialize(ms);
            }
        }
    }
}
