// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the entity types the reader
// knows. A few names share one value, the way the readers of this library compare them.
namespace Tekla.Technology.IfcLib
{
    public enum IfcEntityType
    {
        // products and spatial structure
        IfcProduct, IfcProject, IfcProxy, IfcSpatialStructureElement, IfcSite, IfcBuilding, IfcBuildingStorey, IfcSpace,
        IfcElement, IfcBuildingElement, IfcBeam, IfcBeamStandardCase, IfcBuildingElementComponent, IfcBuildingElementPart,
        IfcBuildingElementProxy, IfcChimney, IfcColumn, IfcColumnStandardCase, IfcCovering, IfcCurtainWall, IfcDoor,
        IfcDoorStandardCase, IfcFooting, IfcMember, IfcMemberStandardCase, IfcPile, IfcPlate, IfcPlateStandardCase, IfcRailing,
        IfcRamp, IfcRampFlight, IfcRoof, IfcShadingDevice, IfcSlab, IfcSlabStandardCase, IfcSlabElementedCase, IfcStair,
        IfcStairFlight, IfcWall, IfcWallStandardCase, IfcWallElementedCase, IfcWindow, IfcWindowStandardCase,
        IfcReinforcingElement, IfcReinforcingBar, IfcReinforcingMesh, IfcTendon, IfcTendonAnchor,
        IfcElementAssembly, IfcElementComponent, IfcDiscreteAccessory, IfcFastener, IfcMechanicalFastener, IfcVibrationIsolator,
        IfcFeatureElement, IfcFeatureElementSubtraction, IfcOpeningElement, IfcOpeningStandardCase, IfcEdgeFeature,
        IfcChamferEdgeFeature, IfcRoundedEdgeFeature, IfcVoidingFeature, IfcFeatureElementAddition, IfcProjectionElement,
        IfcSurfaceFeature, IfcFurnishingElement, IfcFurniture, IfcSystemFurnitureElement, IfcDistributionElement,
        IfcDistributionFlowElement, IfcDistributionControlElement, IfcFlowSegment, IfcFlowFitting, IfcFlowTerminal,
        IfcFlowController, IfcFlowMovingDevice, IfcFlowStorageDevice, IfcFlowTreatmentDevice, IfcEnergyConversionDevice,
        IfcDistributionChamberElement, IfcTransportElement, IfcVirtualElement, IfcEquipmentElement, IfcGeographicElement,
        IfcCivilElement,

        // relations, properties, quantities, materials, units, presentation
        IfcRelAggregates, IfcRelContainedInSpatialStructure, IfcRelVoidsElement, IfcRelAssociatesMaterial,
        IfcRelDefinesByProperties, IfcPropertySet, IfcPropertySingleValue, IfcComplexProperty, IfcElementQuantity,
        IfcPhysicalComplexQuantity, IfcQuantityArea, IfcQuantityCount, IfcQuantityLength, IfcQuantityTime, IfcQuantityVolume,
        IfcQuantityWeight, IfcMaterial, IfcMaterialLayer, IfcMaterialLayerSet, IfcMaterialLayerSetUsage, IfcMaterialList,
        IfcUnitAssignment, IfcSIUnit, IfcConversionBasedUnit, IfcMeasureWithUnit, IfcDimensionalExponents, IfcPostalAddress,
        IfcOwnerHistory, IfcApplication, IfcPresentationLayerAssignment, IfcPresentationLayerWithStyle, IfcStyledItem,

        // representations and geometry
        IfcProductDefinitionShape, IfcShapeRepresentation, IfcRepresentationMap, IfcMappedItem, IfcLocalPlacement,
        IfcCartesianPoint, IfcDirection, IfcVector, IfcAxis1Placement, IfcAxis2Placement2D, IfcAxis2Placement3D,
        IfcCartesianTransformationOperator2D, IfcCartesianTransformationOperator2DnonUniform,
        IfcCartesianTransformationOperator3D, IfcCartesianTransformationOperator3DnonUniform, IfcBooleanResult,
        IfcBooleanClippingResult, IfcHalfSpaceSolid, IfcPolygonalBoundedHalfSpace, IfcBoxedHalfSpace, IfcPlane,
        IfcExtrudedAreaSolid, IfcRevolvedAreaSolid, IfcSectionedSpine, IfcFacetedBrep, IfcShellBasedSurfaceModel,
        IfcClosedShell, IfcOpenShell, IfcFace, IfcFaceBound, IfcFaceOuterBound, IfcPolyLoop, IfcSurfaceOfLinearExtrusion,
        IfcArbitraryClosedProfileDef, IfcArbitraryProfileDefWithVoids, IfcRectangleProfileDef, IfcRectangleHollowProfileDef,
        IfcRoundedRectangleProfileDef, IfcCircleProfileDef, IfcCircleHollowProfileDef, IfcEllipseProfileDef,
        IfcIShapeProfileDef, IfcAsymmetricIShapeProfileDef, IfcLShapeProfileDef, IfcTShapeProfileDef, IfcUShapeProfileDef,
        IfcZShapeProfileDef, IfcCShapeProfileDef, IfcDerivedProfileDef, IfcPolyline, IfcCompositeCurve,
        IfcCompositeCurveSegment, IfcLine, IfcTrimmedCurve, IfcCircle, IfcEllipse,

        // names compared by the readers of this library
        IFCBEAM = IfcBeam,
        IFCMEMBER = IfcMember,
        IFCCOLUMN = IfcColumn,
        IFCCOVERING = IfcCovering,
        IifcBuildingElement = IfcBuildingElement,
        IFCSECTIONEDSOLIDHORIZONTAL = 496,
    }
}
