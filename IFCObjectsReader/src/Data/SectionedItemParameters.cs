/*
 * Extends extrusion parameters with a composite curve, a Cartesian location and two directions
 * named axis and spine. All are plain settable properties left null until assigned, and the class
 * is visible only inside this assembly.
 */
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    internal class SectionedItemParameters : ExtrusionItemParameters
    {
        public SectionedItemParameters(IIfcObjectPlacement placement, IIfcCartesianTransformationOperator3D mappingTarget, IIfcRepresentationItem ifcRepresentationItem)
          : base(placement, mappingTarget, ifcRepresentationItem)
        {
        }

        public IIfcCompositeCurve Curve { get; set; }

        public IIfcCartesianPoint Location { get; set; }

        public IIfcDirection AxisDir { get; set; }

        public IIfcDirection SpineDirection { get; set; }
    }
}
