using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

namespace IFCObjectsReader.Data
{  
    /// <summary> 
    /// Collection class which contains objects definitions of ConvertedObjectData type objects.
    /// All operations performed on the collection should be done through this class.
    /// </summary> 
    [Serializable]
    public class ConvertedObjectsDataCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Initializes a new instance of the  class.
        /// </summary>
        public ConvertedObjectsDataCollection() 
        {
            // The list is created empty, so Add works right after construction.
            ConvertedObjectsCollection = new List<ConvertedObjectData>();
        }

        /// <summary> 
        /// Specifies a collection of ConvertedObjectData type objects
        /// </summary> 
        public List <ConvertedObjectData> ConvertedObjectsCollection { get; set; }

        /// <summary>
        /// Gets the element at the index; the XML serializer needs it to write the items.
        /// </summary>
        public ConvertedObjectData this[int index] => (ConvertedObjectData)List[index];

        /// <summary>
        /// Add a new element to the ConvertedObjectData collection
        /// </summary>
        /// <param name="convertedObjectData"></param>
        public void Add(ConvertedObjectData convertedObjectData)
        {
            // Null entries are silently dropped, so the list never holds null through this method.
            // The base collection gets the object too, so Count, enumeration and serialization see it.
            if(convertedObjectData == null)
            {
                return;
            }
            ConvertedObjectsCollection.Add(convertedObjectData);
            List.Add(convertedObjectData);
        }
    }
}
