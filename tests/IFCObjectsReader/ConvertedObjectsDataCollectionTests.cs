using System.IO;
using System.Linq;
using System.Xml.Serialization;
using IFCObjectsReader.Data;
using Xunit;

namespace Tests.IFCObjectsReader
{
    public class ConvertedObjectsDataCollectionTests
    {
        [Fact]
        public void AddedObjects_AreCountedAndSerializedAsItems()
        {
            var collection = new ConvertedObjectsDataCollection();
            collection.Add(new ConvertedObjectData { RefObjectGuid = "A", Profile = "Box" });
            collection.Add(new ConvertedObjectData { RefObjectGuid = "B", Profile = "Plane" });

            Assert.Equal(2, collection.Count);
            // The XmlSerializer round trip must keep both items in the order they were added,
            // which the GUIDs A then B check.
            var serializer = new XmlSerializer(typeof(ConvertedObjectsDataCollection));
            var writer = new StringWriter();
            serializer.Serialize(writer, collection);
            var read = (ConvertedObjectsDataCollection)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(new[] { "A", "B" }, read.Cast<ConvertedObjectData>().Select(o => o.RefObjectGuid));
        }
    }
}
