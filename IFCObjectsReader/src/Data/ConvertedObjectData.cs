using System;
using System.Xml.Serialization;

namespace IFCObjectsReader.Data
{
    /// <summary> 
    /// Converted object data  
    /// </summary> 
    [Serializable]
    public class ConvertedObjectData
    {
        /// <summary>
        /// Initializes a new instance of the  class.
        /// </summary>
        public ConvertedObjectData()
        {
            // Numbers start at zero and strings start empty, so an object that was never filled in
            // serializes with zeros and empty strings rather than nulls.
            RefObjectId = 0;
            RefObjectGuid = string.Empty;
            ConvertedObjectId = 0;
            Profile = string.Empty;
            Material = string.Empty;
            ObjectType = string.Empty;
            StartPointX = 0;
            StartPointY = 0;
            StartPointZ = 0;
            EndPointX = 0;
            EndPointY = 0;
            EndPointZ = 0;
            DirectionXVectorX = 0;
            DirectionXVectorY = 0;
            DirectionXVectorZ = 0;
            DirectionYVectorX = 0;
            DirectionYVectorY = 0;
            DirectionYVectorZ = 0;
        }

        /// <summary> 
        /// Reference object ID  
        /// </summary> 
        public int RefObjectId { get; set; }

        /// <summary> 
        /// Reference object's Guid 
        /// </summary>
        public string RefObjectGuid { get; set; }

        /// <summary>
        /// Converted object Id
        /// </summary>
        public int ConvertedObjectId { get; set; }

        /// <summary> 
        /// Shape type,  "Box", "Plane", "Decimated solid", "Arbitrary profile"
        /// </summary> 
        public string Profile { get; set; }

        /// <summary> 
        /// Material name 
        /// </summary> 
        public string Material { get; set; }

        /// <summary> 
        /// IFC object type 
        /// </summary> 
        public string ObjectType { get; set; }

        /// <summary>
        /// the start/local X point coordinate
        /// </summary>
        public double StartPointX { get; set; }

        /// <summary>
        /// the start/local Y point coordinate
        /// </summary>
        public double StartPointY { get; set; }

        /// <summary>
        /// the start/local Z point coordinate
        /// </summary>
        public double StartPointZ { get; set; }

        /// <summary>
        /// the end/global X point coordinate
        /// </summary>
        public double EndPointX { get; set; }


        /// <summary>
        /// the end/global Y point coordinate
        /// </summary>
        public double EndPointY { get; set; }

        /// <summary>
        /// the end/global Z point coordinate
        /// </summary>
        public double EndPointZ { get; set; }

        /// <summary>
        /// local direction X vector coordinate
        /// </summary>
        public double DirectionXVectorX { get; set; }

        /// <summary>
        /// local direction X vector Y coordinate
        /// </summary>
        public double DirectionXVectorY { get; set; }

        /// <summary>
        /// local direction X vector Z coordinate
        /// </summary>
        public double DirectionXVectorZ { get; set; }

        /// <summary>
        /// local direction Y vector X coordinate
        /// </summary>
        public double DirectionYVectorX { get; set; }

        /// <summary>
        /// local direction Y vector Y coordinate
        /// </summary>
        public double DirectionYVectorY { get; set; }
        
        /// <summary>
        /// local direction Y vector Z coordinate
        /// </summary>
        public double DirectionYVectorZ { get; set; }
    }
}
