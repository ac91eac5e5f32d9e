/*
 * Root of an XML document whose element is named Table, holding the list of profile shape entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ShapeDetection.Data
{
    [XmlRoot("Table")]
    public class ProfileShapeTable
    {
        public List<ProfileShapeData> ProfileShapeList { get; set; }
    }
}
