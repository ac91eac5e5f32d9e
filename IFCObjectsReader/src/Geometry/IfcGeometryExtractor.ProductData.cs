using System.Collections.Generic;
using IFCObjectsReader.Data;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;
using Point = Tekla.Structures.Geometry3d.Point;

namespace IFCObjectsReader.Geometry
{
    public partial class IfcGeometryExtractor
    {
        /// <summary>
        /// Appends the entries of one product, the host or one of its openings, to ObjectDataList:
        /// one per extrusion item when its representation parses into solids, otherwise one
        /// bounding-box entry holding its brep faces. Returns false when nothing was appended.
        /// ifcObject.CoordinateSystem is the host's placement, in the file's length unit as the
        /// brep faces are.
        /// </summary>
        private bool SetIfcProductData(IfcObject ifcObject, IIfcProduct ifcProduct)
        {
            if (ifcProduct == null || ifcProduct.Representation == null)
            {
                return false;
            }

            var hostCoordinateSystem = ifcObject.CoordinateSystem;
            // An opening's faces are mapped from its own placement; the host's system is restored
            // afterwards.
            ifcObject.CoordinateSystem = GetCoordinateSystem(ifcProduct.ObjectPlacement);

            var objectDataList = ifcObject.ObjectDataList;
            var isOpeningElement = ifcProduct is IIfcFeatureElementSubtraction;
            var added = false;
            var ifcElement = ifcProduct as IIfcElement;
            if (ifcElement != null && new IfcGeometryTools().GetUnderlyingExtrusionDefinitions(out List<ExtrusionItemParameters> items, ifcElement) && items.Count > 0)
            {
                added = SetExtrusionItemData(ref objectDataList, items, ifcElement, isOpeningElement);
            }
            else
            {
                var boundingBoxGeometryData = new IfcObjectGeometryData
                {
                    ProfileEntityType = IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef,
                    IsOpeningElement = isOpeningElement
                };
                SetElementType(boundingBoxGeometryData, ifcProduct);
                if (ifcProduct.Name != null)
                {
                    boundingBoxGeometryData.Name = ifcProduct.Name.value;
                }

                GetBrepData(ifcProduct, ifcObject, boundingBoxGeometryData);
                if (boundingBoxGeometryData.BrepFaces.Count > 0)
                {
                    if (isOpeningElement && boundingBoxGeometryData.CutId == null)
                    {
                        boundingBoxGeometryData.FatherIndex = 0;
                        boundingBoxGeometryData.CutId = ifcProduct.GlobalId.value;
                    }

                    objectDataList.Add(boundingBoxGeometryData);
                    added = true;
                }
            }

            if (hostCoordinateSystem != null)
            {
                ifcObject.CoordinateSystem = hostCoordinateSystem;
            }

            return added;
        }

        private static CoordinateSystem GetCoordinateSystem(IIfcObjectPlacement placement)
        {
            var translations = new IfcTranslations();
            if (placement is IIfcLocalPlacement localPlacement)
            {
                IfcPlacements.ReadGlobalPlacement(localPlacement, ref translations, 0, 1.0);
            }

            Point origin = new Point();
            Vector axisX = new Vector();
            Vector axisY = new Vector();
            translations.CalcGlobalPoint(ref origin, new Point(0, 0, 0));
            translations.CalcGlobalVector(ref axisX, new Vector(1, 0, 0));
            translations.CalcGlobalVector(ref axisY, new Vector(0, 1, 0));
            return new CoordinateSystem(origin, axisX, axisY);
        }
    }
}
