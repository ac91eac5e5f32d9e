// Stand-in for the IFC model library (Tekla.Technology.IfcLib): which class holds each entity of
// a file, and the subtype tree of the schema (IFC2X3 with the IFC4 additions) for the entities
// that have no class of their own.
using System;
using System.Collections.Generic;
using Tekla.Technology.IfcLib.Entities;

namespace Tekla.Technology.IfcLib
{
    internal static class IfcSchema
    {
        private static readonly Dictionary<string, Func<Entity>> Classes = new Dictionary<string, Func<Entity>>
        {
            ["IFCPROJECT"] = () => new Project(),
            ["IFCPRODUCT"] = () => new Product(),
            ["IFCPROXY"] = () => new Proxy(),
            ["IFCSITE"] = () => new Site(),
            ["IFCBUILDING"] = () => new Building(),
            ["IFCBUILDINGSTOREY"] = () => new BuildingStorey(),
            ["IFCELEMENT"] = () => new Element(),
            ["IFCBUILDINGELEMENT"] = () => new BuildingElement(),
            ["IFCFOOTING"] = () => new Footing(),
            ["IFCREINFORCINGELEMENT"] = () => new ReinforcingElement(),
            ["IFCELEMENTASSEMBLY"] = () => new ElementAssembly(),
            ["IFCFEATUREELEMENTSUBTRACTION"] = () => new FeatureElementSubtraction(),
            ["IFCOWNERHISTORY"] = () => new OwnerHistory(),
            ["IFCAPPLICATION"] = () => new Application(),
            ["IFCPOSTALADDRESS"] = () => new PostalAddress(),
            ["IFCPRODUCTDEFINITIONSHAPE"] = () => new ProductDefinitionShape(),
            ["IFCRELAGGREGATES"] = () => new RelAggregates(),
            ["IFCRELCONTAINEDINSPATIALSTRUCTURE"] = () => new RelContainedInSpatialStructure(),
            ["IFCRELVOIDSELEMENT"] = () => new RelVoidsElement(),
            ["IFCRELASSOCIATESMATERIAL"] = () => new RelAssociatesMaterial(),
            ["IFCRELDEFINESBYPROPERTIES"] = () => new RelDefinesByProperties(),
            ["IFCPRESENTATIONLAYERASSIGNMENT"] = () => new PresentationLayerAssignment(),
            ["IFCPROPERTYSET"] = () => new PropertySet(),
            ["IFCPROPERTYSINGLEVALUE"] = () => new PropertySingleValue(),
            ["IFCCOMPLEXPROPERTY"] = () => new ComplexProperty(),
            ["IFCELEMENTQUANTITY"] = () => new ElementQuantity(),
            ["IFCPHYSICALCOMPLEXQUANTITY"] = () => new PhysicalComplexQuantity(),
            ["IFCQUANTITYAREA"] = () => new QuantityArea(),
            ["IFCQUANTITYCOUNT"] = () => new QuantityCount(),
            ["IFCQUANTITYLENGTH"] = () => new QuantityLength(),
            ["IFCQUANTITYTIME"] = () => new QuantityTime(),
            ["IFCQUANTITYVOLUME"] = () => new QuantityVolume(),
            ["IFCQUANTITYWEIGHT"] = () => new QuantityWeight(),
            ["IFCUNITASSIGNMENT"] = () => new UnitAssignment(),
            ["IFCSIUNIT"] = () => new SIUnit(),
            ["IFCCONVERSIONBASEDUNIT"] = () => new ConversionBasedUnit(),
            ["IFCMEASUREWITHUNIT"] = () => new MeasureWithUnit(),
            ["IFCMATERIAL"] = () => new Material(),
            ["IFCMATERIALLAYER"] = () => new MaterialLayer(),
            ["IFCMATERIALLAYERSET"] = () => new MaterialLayerSet(),
            ["IFCMATERIALLAYERSETUSAGE"] = () => new MaterialLayerSetUsage(),
            ["IFCMATERIALLIST"] = () => new MaterialList(),
            ["IFCLOCALPLACEMENT"] = () => new LocalPlacement(),
            ["IFCCARTESIANPOINT"] = () => new CartesianPoint(),
            ["IFCDIRECTION"] = () => new Direction(),
            ["IFCVECTOR"] = () => new Vector(),
            ["IFCAXIS1PLACEMENT"] = () => new Axis1Placement(),
            ["IFCAXIS2PLACEMENT2D"] = () => new Axis2Placement2D(),
            ["IFCAXIS2PLACEMENT3D"] = () => new Axis2Placement3D(),
            ["IFCCARTESIANTRANSFORMATIONOPERATOR2D"] = () => new CartesianTransformationOperator2D(),
            ["IFCCARTESIANTRANSFORMATIONOPERATOR3D"] = () => new CartesianTransformationOperator3D(),
            ["IFCCARTESIANTRANSFORMATIONOPERATOR3DNONUNIFORM"] = () => new CartesianTransformationOperator3DnonUniform(),
            ["IFCSHAPEREPRESENTATION"] = () => new ShapeRepresentation(),
            ["IFCREPRESENTATIONMAP"] = () => new RepresentationMap(),
            ["IFCSTYLEDITEM"] = () => new StyledItem(),
            ["IFCMAPPEDITEM"] = () => new MappedItem(),
            ["IFCBOOLEANRESULT"] = () => new BooleanResult(),
            ["IFCHALFSPACESOLID"] = () => new HalfSpaceSolid(),
            ["IFCPLANE"] = () => new Plane(),
            ["IFCEXTRUDEDAREASOLID"] = () => new ExtrudedAreaSolid(),
            ["IFCREVOLVEDAREASOLID"] = () => new RevolvedAreaSolid(),
            ["IFCFACETEDBREP"] = () => new FacetedBrep(),
            ["IFCSECTIONEDSPINE"] = () => new SectionedSpine(),
            ["IFCSHELLBASEDSURFACEMODEL"] = () => new ShellBasedSurfaceModel(),
            ["IFCCLOSEDSHELL"] = () => new ClosedShell(),
            ["IFCOPENSHELL"] = () => new OpenShell(),
            ["IFCFACE"] = () => new Face(),
            ["IFCFACEBOUND"] = () => new FaceBound(),
            ["IFCPOLYLOOP"] = () => new PolyLoop(),
            ["IFCARBITRARYCLOSEDPROFILEDEF"] = () => new ArbitraryClosedProfileDef(),
            ["IFCARBITRARYPROFILEDEFWITHVOIDS"] = () => new ArbitraryProfileDefWithVoids(),
            ["IFCDERIVEDPROFILEDEF"] = () => new DerivedProfileDef(),
            ["IFCRECTANGLEPROFILEDEF"] = () => new RectangleProfileDef(),
            ["IFCRECTANGLEHOLLOWPROFILEDEF"] = () => new RectangleHollowProfileDef(),
            ["IFCCIRCLEPROFILEDEF"] = () => new CircleProfileDef(),
            ["IFCCIRCLEHOLLOWPROFILEDEF"] = () => new CircleHollowProfileDef(),
            ["IFCELLIPSEPROFILEDEF"] = () => new EllipseProfileDef(),
            ["IFCISHAPEPROFILEDEF"] = () => new IShapeProfileDef(),
            ["IFCLSHAPEPROFILEDEF"] = () => new LShapeProfileDef(),
            ["IFCTSHAPEPROFILEDEF"] = () => new TShapeProfileDef(),
            ["IFCUSHAPEPROFILEDEF"] = () => new UShapeProfileDef(),
            ["IFCZSHAPEPROFILEDEF"] = () => new ZShapeProfileDef(),
            ["IFCCSHAPEPROFILEDEF"] = () => new CShapeProfileDef(),
            ["IFCPOLYLINE"] = () => new Polyline(),
            ["IFCCOMPOSITECURVE"] = () => new CompositeCurve(),
            ["IFCCOMPOSITECURVESEGMENT"] = () => new CompositeCurveSegment(),
            ["IFCLINE"] = () => new Line(),
            ["IFCTRIMMEDCURVE"] = () => new TrimmedCurve(),
            ["IFCCIRCLE"] = () => new Circle(),
            ["IFCELLIPSE"] = () => new Ellipse(),
        };

        // supertype: its subtypes
        private static readonly string[] Tree =
        {
            "IfcProduct: IfcElement IfcSpatialStructureElement",
            "IfcSpatialStructureElement: IfcSpace",
            "IfcElement: IfcBuildingElement IfcElementComponent IfcFeatureElement IfcFurnishingElement IfcDistributionElement IfcTransportElement IfcVirtualElement IfcEquipmentElement IfcGeographicElement IfcCivilElement",
            "IfcBuildingElement: IfcBeam IfcBuildingElementComponent IfcBuildingElementProxy IfcChimney IfcColumn IfcCovering IfcCurtainWall IfcDoor IfcMember IfcPile IfcPlate IfcRailing IfcRamp IfcRampFlight IfcRoof IfcShadingDevice IfcSlab IfcStair IfcStairFlight IfcWall IfcWindow",
            "IfcBeam: IfcBeamStandardCase",
            "IfcColumn: IfcColumnStandardCase",
            "IfcDoor: IfcDoorStandardCase",
            "IfcMember: IfcMemberStandardCase",
            "IfcPlate: IfcPlateStandardCase",
            "IfcSlab: IfcSlabStandardCase IfcSlabElementedCase",
            "IfcWall: IfcWallStandardCase IfcWallElementedCase",
            "IfcWindow: IfcWindowStandardCase",
            "IfcBuildingElementComponent: IfcBuildingElementPart",
            "IfcReinforcingElement: IfcReinforcingBar IfcReinforcingMesh IfcTendon IfcTendonAnchor",
            "IfcElementComponent: IfcDiscreteAccessory IfcFastener IfcVibrationIsolator",
            "IfcFastener: IfcMechanicalFastener",
            "IfcFeatureElement: IfcFeatureElementAddition IfcSurfaceFeature",
            "IfcFeatureElementSubtraction: IfcOpeningElement IfcEdgeFeature IfcVoidingFeature",
            "IfcOpeningElement: IfcOpeningStandardCase",
            "IfcEdgeFeature: IfcChamferEdgeFeature IfcRoundedEdgeFeature",
            "IfcFeatureElementAddition: IfcProjectionElement",
            "IfcFurnishingElement: IfcFurniture IfcSystemFurnitureElement",
            "IfcDistributionElement: IfcDistributionFlowElement IfcDistributionControlElement",
            "IfcDistributionFlowElement: IfcFlowSegment IfcFlowFitting IfcFlowTerminal IfcFlowController IfcFlowMovingDevice IfcFlowStorageDevice IfcFlowTreatmentDevice IfcEnergyConversionDevice IfcDistributionChamberElement",
            "IfcBooleanResult: IfcBooleanClippingResult",
            "IfcHalfSpaceSolid: IfcPolygonalBoundedHalfSpace IfcBoxedHalfSpace",
            "IfcFaceBound: IfcFaceOuterBound",
            "IfcRectangleProfileDef: IfcRoundedRectangleProfileDef",
            "IfcIShapeProfileDef: IfcAsymmetricIShapeProfileDef",
            "IfcCartesianTransformationOperator2D: IfcCartesianTransformationOperator2DnonUniform",
            "IfcPresentationLayerAssignment: IfcPresentationLayerWithStyle",
        };

        // subtype: supertype, names in upper case
        private static readonly Dictionary<string, string> Parents = new Dictionary<string, string>();

        static IfcSchema()
        {
            foreach (string line in Tree)
            {
                string[] parts = line.Split(':');
                foreach (string child in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Parents[child.ToUpperInvariant()] = parts[0].ToUpperInvariant();
                }
            }

            // an element assembly, a reinforcing element and a subtraction are elements with a class of their own
            Parents["IFCELEMENTASSEMBLY"] = "IFCELEMENT";
            Parents["IFCREINFORCINGELEMENT"] = "IFCBUILDINGELEMENTCOMPONENT";
            Parents["IFCFEATUREELEMENTSUBTRACTION"] = "IFCFEATUREELEMENT";
            Parents["IFCFOOTING"] = "IFCBUILDINGELEMENT";
            Parents["IFCSITE"] = Parents["IFCBUILDING"] = Parents["IFCBUILDINGSTOREY"] = "IFCSPATIALSTRUCTUREELEMENT";
            Parents["IFCPROXY"] = "IFCPRODUCT";
        }

        /// <summary>A new instance of the class for this entity name, or null for an entity this reader skips.</summary>
        public static Entity Create(string name)
        {
            for (string type = name; type != null; Parents.TryGetValue(type, out type))
            {
                if (Classes.TryGetValue(type, out Func<Entity> create))
                {
                    return create();
                }
            }

            return null;
        }

        /// <summary>True when the entity name is the type or, with subtypes, one of its subtypes.</summary>
        public static bool IsA(string name, IfcEntityType type, bool includeSubtypes)
        {
            for (string current = name; current != null; Parents.TryGetValue(current, out current))
            {
                if (Enum.TryParse(current, true, out IfcEntityType currentType) && currentType == type)
                {
                    return true;
                }

                if (!includeSubtypes)
                {
                    return false;
                }
            }

            return false;
        }
    }
}
