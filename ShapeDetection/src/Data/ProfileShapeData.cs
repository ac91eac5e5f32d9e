/*
 * Describes one expected profile shape: its shape kind, polygon point count, orientation,
 * direction vectors and groups of point indexes. Each measurement (height, width, thicknesses,
 * radii, slope ratio) is stored as a pair of integer indexes, Idx1 and Idx2. The class only stores
 * these values and checks nothing. It uses public get/set properties and the default constructor,
 * which lets it be filled as a list element of ProfileShapeTable.
 */
using System.Collections.Generic;

namespace ShapeDetection.Data
{
    public class ProfileShapeData
    {
        public ProfileShape ProfileShape { get; set; }
        public int PolygonPointCount { get; set; }

        public List<int> WebChamferPointIndexes { get; set; }
        public List<int> FlangeChamferPointIndexes { get; set; }
        public OrientationEnum Orientation { get; set; }

        public List<DirectionVectorData> DirectionVectors { get; set; }

        /// <summary>
        /// Each inner list is one group of point indexes.
        /// </summary>
        public List<List<int>> SameXindexes { get; set; }
        public List<List<int>> SameYindexes { get; set; }

        public int HeightIdx1 { get; set; }
        public int HeightIdx2 { get; set; }
        public int WidthIdx1 { get; set; }
        public int WidthIdx2 { get; set; }
        public int WebThicknessIdx1 { get; set; }
        public int WebThicknessIdx2 { get; set; }

        public int FlangeThickness1Idx1 { get; set; }
        public int FlangeThickness1Idx2 { get; set; }

        public int FlangeThickness2Idx1 { get; set; }
        public int FlangeThickness2Idx2 { get; set; }

        public int Radius1Idx1 { get; set; }
        public int Radius1Idx2 { get; set; }

        public int Radius2Idx1 { get; set; }
        public int Radius2Idx2 { get; set; }

        public int FlangeSlopeRatioIdx1 { get; set; }
        public int FlangeSlopeRatioIdx2 { get; set; }

        public int PlateThicknessIdx1 { get; set; }
        public int PlateThicknessIdx2 { get; set; }
    }
}
