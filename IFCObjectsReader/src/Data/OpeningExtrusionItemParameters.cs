/*
 * Extends extrusion parameters with a FatherIndex that the constructor sets to -1, a value no
 * zero-based index can take, until a caller assigns one.
 */
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    public class OpeningExtrusionItemParameters : ExtrusionItemParameters
    {
        public OpeningExtrusionItemParameters(IIfcObjectPlacement placement, IIfcCartesianTransformationOperator3D mappingTarget, IIfcRepresentationItem ifcRepresentationItem)
            : base(placement, mappingTarget, ifcRepresentationItem)
        {
            FatherIndex = -1;
        }

        public int FatherIndex { get; set; }
    }
}
