/*
 * Holds the geometry and descriptive data gathered for one IFC object. Values read from the IFC
 * model (Ifc-suffixed points, directions, profile polygon, inner voids) sit beside their
 * Tekla-side counterparts (TS-suffixed), along with profile and material strings, cut planes and
 * B-rep faces. The class has no behaviour beyond its constructor. The constructor gives most
 * members non-null defaults, so callers can append to lists or compare strings without null
 * checks. The members it does not touch stay null until a caller assigns them.
 */
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    using System.Collections.Generic;
    using IFCObjectsReader.Tools;
    using ShapeDetection.Data;

    public class IfcObjectGeometryData
    {
        /// <summary>
        /// Strings start empty rather than null, which lets callers test them with string
        /// comparisons right away.
        /// </summary>
        public IfcObjectGeometryData()
        {
            this.ProfileName = string.Empty;
            // Material does not start empty: it takes the undefined-steel constant from Constants,
            // so an object with no material read from IFC still carries that marker.
            this.Material = Constants.MaterialSteelUndef;
            this.SourceProfile = string.Empty;
            this.SourceMaterial = string.Empty;
            this.Finish = string.Empty;
            this.Name = string.Empty;
            this.ApplicationFullName = string.Empty;
            this.ReferenceType = string.Empty;

            // Each point starts as a fresh default Point at the origin, and each vector starts as
            // a fresh zero Vector, so no two objects share an instance.
            this.StartPointIfc = new Point();
            this.EndPointIfc = new Point();
            this.StartPointTS = new Point();
            this.EndPointTS = new Point();
            this.ExtusionDirIfc = new Vector();
            this.XDirIfc = new Vector();
            this.YDirIfc = new Vector();
            this.XDirTS = new Vector();
            this.YDirTS = new Vector();

            this.XDimension = 0;
            this.YDimension = 0;

            // Every collection starts empty, not null; the nested void lists hold one inner list
            // per void, added by whoever fills them.
            this.PolygonPointsIfc = new List<Point>();
            this.PolygonPointsTS = new List<Point>();
            this.PolygonChamfers = new List<double>();
            this.InnerVoidsIfc = new List<List<Point>>();
            this.InnerVoidsChamfers = new List<List<double>>();
            this.CutPlanes = new List<IfcCutPlane>();
            // Both the read entity type and the detected entity type begin as NotDefined, so a
            // caller can tell whether either has been set.
            this.ProfileEntityType = IfcObject.EntityTypeEnum.NotDefined;
            this.ObjectPosition = new InternalPosition();
            this.CoodsysArbitraryProfile = new CoordinateSystem();
            this.DirClockWise = false;
            this.DetectedProfileEntityType = IfcObject.EntityTypeEnum.NotDefined;
            this.BrepFaces = new List<List<Point>>();

            // FatherIndex starts at -1, a value no list index can take.
            this.FatherIndex = -1;
        }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        public ExtrusionItemParameters ExtrusionItem { get; set; }

        public IfcObject.EntityTypeEnum ProfileEntityType { get; set; }

        // The entity type gotted after running the detection
        public IfcObject.EntityTypeEnum DetectedProfileEntityType { get; set; }

        public Point StartPointIfc { get; set; }

        public Point EndPointIfc { get; set; }

        public Vector XDirIfc { get; set; }

        public Vector YDirIfc { get; set; }

        // IfcProfileDef data
        public List<Point> PolygonPointsIfc { get; set; }

        public List<double> PolygonChamfers { get; set; }

        public List<List<Point>> InnerVoidsIfc { get; set; }

        public List<List<double>> InnerVoidsChamfers { get; set; }

        // IfcExtrudedAreaSolid data
        public Vector ExtusionDirIfc { get; set; }

        // Direction of the profile clock wise: true or false
        public bool DirClockWise { get; set; }

        // Tekla values
        public Point StartPointTS { get; set; }

        public Point EndPointTS { get; set; }

        public Vector XDirTS { get; set; }

        public Vector YDirTS { get; set; }

        public List<Point> PolygonPointsTS { get; set; }

        /// <summary>
        /// Unlike PolygonPointsTS, this list and PolyBeamChanfersTS are not created by the
        /// constructor and stay null until assigned.
        /// </summary>
        public List<Point> PolyBeamPointsTS { get; set; }

        public List<double> PolyBeamChanfersTS { get; set; }

        public InternalPosition ObjectPosition { get; set; }

        public CoordinateSystem CoodsysArbitraryProfile { get; set; }

        public IfcEntityType ElementType { get; set; }

        /// <summary>
        /// ObjectType is the one string here the constructor leaves null rather than empty.
        /// </summary>
        public string ObjectType { get; set; }

        public string ProfileName { get; set; }

        public string Material { get; set; }

        public string SourceProfile { get; set; }

        public string SourceMaterial { get; set; }

        public string Finish { get; set; }

        public string Name { get; set; }

        public string ApplicationFullName { get; set; }

        public string ReferenceType { get; set; }

        public double XDimension { get; set; }

        public double YDimension { get; set; }

        public bool TopFlangeHandlePoint { get; set; }

        /// <summary>
        /// Null until a detection step assigns it.
        /// </summary>
        public DetectedProfileData DetectedProfileGeometry { get; set; }

        public bool IsOpeningElement { get; set; }

        public List<List<Point>> BrepFaces { get; set; }

        /// <summary>
        /// Gets or sets CutPlanes.
        /// </summary>
        public List<IfcCutPlane> CutPlanes { get; set; }

        public int FatherIndex { get; set; }

        /// <summary>
        /// Gets or sets CutId.
        /// </summary>
        public string CutId { get; set; }
    }
}
