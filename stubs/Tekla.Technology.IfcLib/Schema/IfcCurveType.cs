// Stand-in for the IFC model library (Tekla.Technology.IfcLib): curve entity-type constants.
namespace Tekla.Technology.IfcLib
{
    public static class IfcCurveType
    {
        public const IfcEntityType POLYLINE = IfcEntityType.IfcPolyline;
        public const IfcEntityType TRIMMED_CURVE = IfcEntityType.IfcTrimmedCurve;
    }
}
