/*
 * Turns an IFC arbitrary-profile solid into filled-in geometry data by changing the
 * IfcObjectGeometryData passed to it in place. SetGeometry is the entry point. It classifies the
 * object type if none is set. It then builds and cleans the outer polygon and any void polygons,
 * runs shape detection to recognize standard sections, and computes start and end points,
 * dimensions and a position. The order matters. Detection and the start/end step both read the
 * polygon written first. GetPosition reads DetectedProfileGeometry from detection and
 * TopFlangeHandlePoint from the start/end step. Polybeams, curved beams and revolved items are
 * passed on to IfcRevolvedAreaSolidGeometry.
 */
namespace IFCObjectsReader.Geometry
{
    using IFCObjectsReader.Data;
    using IFCObjectsReader.Tools;
    using ShapeDetection.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Tekla.Technology.IfcLib;
    using Tekla.Structures.Geometry3d;

    /// <summary>
    /// Holds no fields, so an instance keeps no state between calls and can be reused for any
    /// number of objects.
    /// </summary>
    public class IfcArbitraryProfileGeometrySetter
    {
        /// <summary>
        /// Builds a position from detection and handle-point data alone, with no quadrant rotation
        /// and no tapered-beam handling. Without detected geometry it returns the
        /// Middle/Middle/Front default with a zero offset. A horizontal profile turns to Top
        /// rotation. Once handle points sit on the top flange, the sign of XDirTS.Z picks the
        /// depth: for example Z = -0.3 gives Below and Z = 0.3 gives Above. Any other orientation
        /// keeps Front, and YDirTS.Z picks the plane the same way.
        /// </summary>
        public static InternalPosition GetArbitraryObjectDefaultPosition(IfcObjectGeometryData geometryData)
        {
            InternalPosition arbitraryPosition = new InternalPosition() { RotationOffset = 0, Plane = InternalPosition.PlaneEnum.Middle, Depth = InternalPosition.DepthEnum.Middle, Rotation = InternalPosition.RotationEnum.Front };
            if (geometryData.DetectedProfileGeometry == null)
            {
                return arbitraryPosition;
            }

            if (geometryData.DetectedProfileGeometry.Orientation == OrientationEnum.Horizontal)
            {
                arbitraryPosition.Rotation = InternalPosition.RotationEnum.Top;
                if (geometryData.TopFlangeHandlePoint)
                {
                    arbitraryPosition.Depth = geometryData.XDirTS.Z < 0 ? InternalPosition.DepthEnum.Below : InternalPosition.DepthEnum.Above;
                }
            }
            else
            {
                arbitraryPosition.Rotation = InternalPosition.RotationEnum.Front;
                if (geometryData.TopFlangeHandlePoint)
                {
                    arbitraryPosition.Plane = geometryData.YDirTS.Z < 0 ? InternalPosition.PlaneEnum.Right : InternalPosition.PlaneEnum.Left;
                }
            }

            return arbitraryPosition;
        }

        /// <summary>
        /// Returns false at once for any profile that is not an arbitrary shape profile. Otherwise
        /// the result is the start/end step's outcome, which is false whenever the polygon step
        /// failed. GetPosition still runs in that case, so a failed object still gets a position.
        /// </summary>
        public bool SetGeometry(ref IfcObjectGeometryData objectGeometryData, IfcEntityType elementType, double lengthFactor, IfcSIUnitName angleUnit, IfcTransformationHandler transformationHandler, bool multigeometry)
        {
            if (objectGeometryData.ProfileEntityType != IfcObject.EntityTypeEnum.IfcArbitraryShapeProfileDef)
            {
                return false;
            }

            // A caller-set ObjectType is kept as it is. It later decides whether detection is
            // skipped, whether start and end points are reworked and which position branch is
            // used.
            if (objectGeometryData.ObjectType == null)
            {
                objectGeometryData.ObjectType = GetObjectType(objectGeometryData);
            }

            bool checkPass = false;
            // Detection must follow SetPolygonPoints because it reads the PolygonPointsIfc and
            // PolygonChamfers lists written there.
            if (SetPolygonPoints(ref objectGeometryData, lengthFactor, transformationHandler, angleUnit))
            {
                DetectProfileShapes(objectGeometryData, lengthFactor);

                checkPass = true;
            }

            double xdim = 0;
            double ydim = 0;
            bool secondCheckPass = false;
            // When the polygon step fails, XDimension and YDimension are left as they were and not
            // reset to zero.
            if (checkPass)
            {
                secondCheckPass = SetStartAndEndPoint(ref objectGeometryData, lengthFactor, transformationHandler, multigeometry, ref xdim, ref ydim);
                SetXYDimensions(ref objectGeometryData, xdim, ydim);
            }

            // Polybeams and curved beams are handed off entirely. The position computed below is
            // never set for them, and true is returned whatever the earlier checks gave. A
            // revolved item, with its axis and angle, gives the result of its own geometry.
            if (objectGeometryData.ObjectType == "polybeam" || objectGeometryData.ObjectType == "curvedbeam")
            {
                var polybeam = new IfcRevolvedAreaSolidGeometry();
                polybeam.SetGeometry(objectGeometryData, angleUnit, lengthFactor, transformationHandler);
                return true;
            }
            else if (objectGeometryData.ExtrusionItem.Axis != null && Math.Abs(objectGeometryData.ExtrusionItem.Angle) > 0)
            {
                var sweptArea = new IfcRevolvedAreaSolidGeometry();
                return sweptArea.SetGeometry(objectGeometryData, angleUnit, lengthFactor, transformationHandler);
            }

            // The position is computed only for ordinary extrusions. It uses the detection and
            // handle-point results set above.
            objectGeometryData.ObjectPosition = GetPosition(objectGeometryData.ObjectType, objectGeometryData);

            return secondCheckPass;
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins. Openings are always "slab".
        /// Sectioned items are decided by their curve and solid type. Only after that is the
        /// lower-cased element type name matched by substring, so a name containing both "wall" and
        /// "panel" gives "wall". Anything unmatched becomes "arbitrary".
        /// </summary>
        private string GetObjectType(IfcObjectGeometryData geometryData)
        {
            IfcEntityType elementType = geometryData.ElementType;
            if (geometryData.IsOpeningElement)
            {
                return "slab";
            }

            SectionedItemParameters sectionedItemParameters = geometryData.ExtrusionItem as SectionedItemParameters;
            if (sectionedItemParameters != null)
            {
                if (sectionedItemParameters.Curve.Segments.Count == 1)
                {
                    return "tapered";
                }

                // A sectioned item with more than one curve segment becomes a curved beam only for
                // a horizontal sectioned solid; every other type becomes a polybeam.
                if (geometryData.ExtrusionItem.IfcRepresentationItem.ifcType != IfcEntityType.IFCSECTIONEDSOLIDHORIZONTAL)
                {
                    return "polybeam";
                }
                else
                {
                    return "curvedbeam";
                }
            }

            // The matching works on the enum name. For example IFCSLAB lower-cases to "ifcslab",
            // which contains "slab".
            if (elementType.ToString().ToLower().Contains("wall"))
            {
                return "wall";
            }
            else if (elementType.ToString().ToLower().Contains("panel"))
            {
                return "panel";
            }
            else if (elementType.ToString().ToLower().Contains("slab"))
            {
                return "slab";
            }
            else if (elementType.ToString().ToLower().Contains("plate") || elementType.ToString().ToLower().Contains("ifcdiscreteaccessory"))
            {
                return "plate";
            }
            else if (elementType.ToString().ToLower().Contains("footing"))
            {
                return "pad_footing";
            }
            else
            {
                return "arbitrary";
            }
        }

        /// <summary>
        /// Gives the depth that a plane value turns into after one quarter turn: Left becomes
        /// Behind, Right becomes Front, and everything else becomes Middle.
        /// </summary>
        private InternalPosition.DepthEnum RotateDepth(InternalPosition position)
        {
            switch (position.Plane)
            {
                case InternalPosition.PlaneEnum.Left: { return InternalPosition.DepthEnum.Behind; }
                case InternalPosition.PlaneEnum.Right: { return InternalPosition.DepthEnum.Front; }
                default: { return InternalPosition.DepthEnum.Middle; }
            }
        }

        /// <summary>
        /// Gives the plane that a depth value turns into after one quarter turn: Front becomes Left
        /// and Behind becomes Right. Middle, Above and Below all fall to Middle.
        /// </summary>
        private InternalPosition.PlaneEnum RotatePlane(InternalPosition position)
        {
            switch (position.Depth)
            {
                case InternalPosition.DepthEnum.Front: { return InternalPosition.PlaneEnum.Left; }
                case InternalPosition.DepthEnum.Behind: { return InternalPosition.PlaneEnum.Right; }
                default: { return InternalPosition.PlaneEnum.Middle; }
            }
        }

        /// <summary>
        /// Plane and depth are both taken from the input position, not from the partly updated
        /// copy, so each call is one clean quarter turn. Rotation and offset are carried over
        /// unchanged. Trace: Left/Middle, then Middle/Behind, then Right/Middle, then Middle/Front,
        /// then back to Left/Middle after four calls.
        /// </summary>
        private InternalPosition RotatePositionByQuadrant(InternalPosition position)
        {
            InternalPosition rotatedPosition = new InternalPosition();
            rotatedPosition.Plane = position.Plane;
            rotatedPosition.Rotation = position.Rotation;
            rotatedPosition.RotationOffset = position.RotationOffset;
            rotatedPosition.Depth = position.Depth;

            rotatedPosition.Plane = this.RotatePlane(position);
            rotatedPosition.Depth = this.RotateDepth(position);
            return rotatedPosition;
        }

        /// <summary>
        /// With no data or no extrusion direction, a default-constructed position is returned.
        /// Slabs, plates, panels and walls get fixed positions; detection and quadrant rotation do
        /// not apply to them.
        /// </summary>
        private InternalPosition GetPosition(string objectType, IfcObjectGeometryData objectGeometryData)
        {
            InternalPosition position = new InternalPosition();
            if (objectGeometryData == null || objectGeometryData.ExtusionDirIfc == null)
            {
                return position;
            }

            /////////////////////////////////////////////////////////////////////////
            //////////////////////////////// SLAB ///////////////////////////////////
            /////////////////////////////////////////////////////////////////////////
            if (objectType == "slab" || objectType == "plate")
            {
                position.Plane = InternalPosition.PlaneEnum.Middle;
                position.Rotation = InternalPosition.RotationEnum.Top;
                // The profile normal is X cross Y. An angle under 90 degrees to the extrusion
                // means the solid grows along the normal, which gives Below; otherwise Above. For
                // example, extruding straight along the normal gives an angle of 0, so Below.
                position.Depth = objectGeometryData.XDirIfc.Cross(objectGeometryData.YDirIfc).GetAngleBetween(objectGeometryData.ExtusionDirIfc) < 0.5 * Math.PI ? InternalPosition.DepthEnum.Below : InternalPosition.DepthEnum.Above;
                return position;
            }

            /////////////////////////////////////////////////////////////////////////
            //////////////////////////////// PANEL //////////////////////////////////
            /////////////////////////////////////////////////////////////////////////
            if (objectType == "panel")
            {
                position.Plane = InternalPosition.PlaneEnum.Left;
                position.Rotation = InternalPosition.RotationEnum.Front;
                position.Depth = InternalPosition.DepthEnum.Middle;
                return position;
            }

            /////////////////////////////////////////////////////////////////////////
            //////////////////////////////// WALL ///////////////////////////////////
            /////////////////////////////////////////////////////////////////////////
            if (objectType == "wall")
            {
                position.Plane = InternalPosition.PlaneEnum.Left;
                position.Rotation = InternalPosition.RotationEnum.Front;
                position.Depth = InternalPosition.DepthEnum.Front;
                return position;
            }

            // The quadrant stays 0 when no shape was detected, so the quarter-turn loop below does
            // nothing and the offset stays 0.
            int quadrant = 0;
            if (objectGeometryData.DetectedProfileGeometry != null && objectGeometryData.DetectedProfileEntityType != IfcObject.EntityTypeEnum.NotDefined)
            {
                quadrant = objectGeometryData.DetectedProfileGeometry.ProfileRotationQuadrant;
                // Each quadrant adds 90 degrees, so quadrant 2 gives a 180 degree offset.
                position.RotationOffset = quadrant * 90;
                // Horizontal profiles return here, keeping the offset but skipping the
                // quarter-turn rotation of plane and depth.
                if (objectGeometryData.DetectedProfileGeometry.Orientation == OrientationEnum.Horizontal)
                {
                    position.Plane = InternalPosition.PlaneEnum.Middle;
                    position.Depth = InternalPosition.DepthEnum.Middle;
                    position.Rotation = InternalPosition.RotationEnum.Top;
                    if (objectGeometryData.TopFlangeHandlePoint)
                    {
                        position.Depth = objectGeometryData.XDirTS.Z < 0 ? InternalPosition.DepthEnum.Below : InternalPosition.DepthEnum.Above;
                    }

                    return position;
                }
            }

            position.Plane = InternalPosition.PlaneEnum.Middle;
            position.Depth = InternalPosition.DepthEnum.Middle;
            position.Rotation = InternalPosition.RotationEnum.Front;
            if (objectGeometryData.TopFlangeHandlePoint)
            {
                position.Plane = objectGeometryData.YDirTS.Z < 0 ? InternalPosition.PlaneEnum.Right : InternalPosition.PlaneEnum.Left;
            }

            // Applies one quarter turn per quadrant. For example, quadrant 1 turns Left/Middle
            // into Middle/Behind. A negative quadrant runs no iterations.
            for (int i = 0; i < quadrant; i++)
            {
                position = RotatePositionByQuadrant(position);
            }

            // Single-segment sectioned items, the ones classified as "tapered", always end with
            // Below rotation. This overrides the Front rotation set above.
            if (objectGeometryData.ExtrusionItem as SectionedItemParameters != null && (objectGeometryData.ExtrusionItem as SectionedItemParameters).Curve.Segments.Count == 1)
            {
                position.Rotation = InternalPosition.RotationEnum.Below;
                /////////////////////////////////////////////////////////////////////////
                //////////////////////// TAPERED BEAM ///////////////////////////////////
                /////////////////////////////////////////////////////////////////////////
                if (objectGeometryData.ElementType == IfcEntityType.IfcBeam && (objectGeometryData.ExtrusionItem as SectionedItemParameters).SpineDirection != null)
                {
                    Vector ifcDir = new Vector((objectGeometryData.ExtrusionItem as SectionedItemParameters).SpineDirection.DirectionRatios[0], (objectGeometryData.ExtrusionItem as SectionedItemParameters).SpineDirection.DirectionRatios[1], (objectGeometryData.ExtrusionItem as SectionedItemParameters).SpineDirection.DirectionRatios[2]);

                    // Converts the spine direction to degrees with the sign flipped, replacing the
                    // quadrant offset. For example, (1,0,0) gives atan2(1,0) = pi/2, which is -90
                    // degrees, and (0,1,0) gives 0.
                    double angle = Math.Atan2(ifcDir.X, ifcDir.Y) * -180 / Math.PI;
                    position.Rotation = InternalPosition.RotationEnum.Below;
                    position.RotationOffset = angle;
                }
            }

            return position;
        }

        /// <summary>
        /// The calculator extracts raw outer and void loops, each with parallel chamfer and
        /// circle-endpoint lists. Every loop is cleaned by ProcessPolygonPoints, its chamfers are
        /// checked, and the results are stored. It returns false if extraction fails or if the
        /// cleaned outer loop ends up empty.
        /// </summary>
        private bool SetPolygonPoints(ref IfcObjectGeometryData objectGeometryData, double lengthFactor, IfcTransformationHandler transformationHandler, IfcSIUnitName angleUnit)
        {
            if (objectGeometryData == null)
            {
                return false;
            }

            IfcArbitraryProfilePointCalculator pointCalculator = new IfcArbitraryProfilePointCalculator(objectGeometryData.ExtrusionItem);
            List<Point> polygonPoints = new List<Point>();
            List<List<Point>> innerVoidsPoints = new List<List<Point>>();
            List<List<Point>> innerVoidsPointsBeforeConversion = new List<List<Point>>();
            List<Point> circleEndpoints = new List<Point>();
            List<double> chamfers = new List<double>();
            List<List<double>> innerVoidsChamfers = new List<List<double>>();
            List<List<double>> innerVoidsChamfersBeforeConversion = new List<List<double>>();
            List<List<Point>> innerVoidsCircleEndpointsList = new List<List<Point>>();

            if (!pointCalculator.GetPolygonPoints(ref polygonPoints, ref chamfers, ref circleEndpoints, ref innerVoidsPointsBeforeConversion, ref innerVoidsChamfersBeforeConversion, ref innerVoidsCircleEndpointsList, lengthFactor, angleUnit))
            {
                return false;
            }

            var mainSurfaceResult = ProcessPolygonPoints(polygonPoints, chamfers, circleEndpoints, lengthFactor);
            polygonPoints = mainSurfaceResult.Item1;
            chamfers = mainSurfaceResult.Item2;
            foreach (var innerVoidPointsBeforeConversion in innerVoidsPointsBeforeConversion)
            {
                // The void, chamfer and circle-endpoint lists are parallel. IndexOf finds this
                // void's position so that its own chamfers and circle endpoints are picked.
                var innerSurfaceResult = ProcessPolygonPoints(innerVoidPointsBeforeConversion, innerVoidsChamfersBeforeConversion[innerVoidsPointsBeforeConversion.IndexOf(innerVoidPointsBeforeConversion)], innerVoidsCircleEndpointsList[innerVoidsPointsBeforeConversion.IndexOf(innerVoidPointsBeforeConversion)], lengthFactor);
                innerVoidsPoints.Add(innerSurfaceResult.Item1);
                innerVoidsChamfers.Add(innerSurfaceResult.Item2);
            }

            // Check points after conversion, so the IFC length unit doesn't make any issues with distance calculations.
            pointCalculator.CheckChamferValues(polygonPoints, chamfers);
            foreach (var innerVoidPoints in innerVoidsPoints)
            {
                pointCalculator.CheckChamferValues(innerVoidPoints, innerVoidsChamfers[innerVoidsPoints.IndexOf(innerVoidPoints)]);
            }

            // The IFC points are appended to the existing list, while the chamfer and void fields
            // are replaced outright.
            objectGeometryData.PolygonPointsIfc.AddRange(polygonPoints);
            objectGeometryData.PolygonChamfers = chamfers;
            // The TS copy is made from the same cleaned outer points. Voids are stored only in IFC
            // coordinates.
            objectGeometryData.PolygonPointsTS = transformationHandler.TransformPointListToTS(polygonPoints, lengthFactor);
            objectGeometryData.InnerVoidsChamfers = innerVoidsChamfers;
            objectGeometryData.InnerVoidsIfc = innerVoidsPoints;

            return polygonPoints.Count > 0;
        }

        /// <summary>
        /// Points and chamfers are kept parallel through every step by passing them by ref. Circle
        /// endpoints are used only up to the arc-to-chamfer conversion and are not returned. After
        /// this runs, the start point is the bottom-leftmost point, any clockwise loop has been
        /// reversed, and points lying on one line have been dropped.
        /// </summary>
        private Tuple<List<Point>, List<double>> ProcessPolygonPoints(List<Point> polygonPoints, List<double> chamfers, List<Point> circleEndPoints, double lengthFactor)
        {
            PolygonProfileTools.RemoveDuplicateStartPoint(ref polygonPoints, ref chamfers, ref circleEndPoints);
            PolygonProfileTools.RemoveCloselyLocatedPoints(lengthFactor, ref polygonPoints, ref chamfers, ref circleEndPoints);
            PolygonProfileTools.AddPointsBetweenChamferPoints(ref polygonPoints, ref chamfers, circleEndPoints, lengthFactor);
            PolygonProfileTools.ConvertArcPointsToChamferPoint(lengthFactor, ref polygonPoints, ref chamfers);
            PolygonProfileTools.SetStartPointToBottomLeftmost(ref polygonPoints, ref chamfers);

            if (PolygonProfileTools.GetProfileDirection(polygonPoints, chamfers) == PolygonProfileTools.PolygonPointsDirection.Clockwise)
            {
                PolygonProfileTools.ChangeDirection(ref polygonPoints, ref chamfers);
            }

            PolygonProfileTools.DeletePointsOnSameLine(ref polygonPoints, ref chamfers);
            return new Tuple<List<Point>, List<double>>(polygonPoints, chamfers);
        }

        /// <summary>
        /// Returns false only for null data and true otherwise. Without polygon points, only the
        /// extrusion direction sets the points and the dimensions stay 0. The arbitrary path also
        /// fills xdim and ydim.
        /// </summary>
        private bool SetStartAndEndPoint(ref IfcObjectGeometryData objectGeometryData, double lengthFactor, IfcTransformationHandler transformationHandler, bool multigeometry, ref double xdim, ref double ydim)
        {
            if (objectGeometryData == null)
            {
                return false;
            }

            Point startPoint = new Point();
            Point endPoint = new Point();

            IfcStartAndEndPointCalculator pointCalculator = new IfcStartAndEndPointCalculator();
            if (objectGeometryData.PolygonPointsIfc == null || objectGeometryData.PolygonPointsIfc.Count <= 0)
            {
                pointCalculator.GetParametricIfcStartAndEndPoint(objectGeometryData.ExtusionDirIfc, ref startPoint, ref endPoint);
            }
            else
            {
                pointCalculator.GetArbitraryIfcStartAndEndPoint(objectGeometryData, lengthFactor, ref startPoint, ref endPoint, ref xdim, ref ydim);
                // Walls and panels get their start and end points reworked from the parametric
                // panel rule, using the X dimension just computed.
                if (objectGeometryData.ObjectType == "wall" || objectGeometryData.ObjectType == "panel")
                {
                    pointCalculator.CalculateParametricPanelStartAndEndPoint(xdim, ref startPoint, ref endPoint);
                }
            }

            // The IFC start and end points are stored before the tapered shift below, so only the
            // TS points carry that shift.
            objectGeometryData.StartPointIfc = startPoint;
            objectGeometryData.EndPointIfc = endPoint;

            SectionedItemParameters sectionedItemParameters = objectGeometryData.ExtrusionItem as SectionedItemParameters;
            // Tapered items are moved back along their own span: by the full span for beams and by
            // half of it otherwise. Example: start (0,0,0) and end (0,0,1000) become (0,0,-1000)
            // and (0,0,0) for a beam, or (0,0,-500) and (0,0,500) for any other element.
            if (sectionedItemParameters != null && sectionedItemParameters.Curve.Segments.Count == 1)
            {
                Point differenceVector = endPoint - startPoint;

                if (objectGeometryData.ElementType != IfcEntityType.IfcBeam)
                {
                    differenceVector.X /= 2;
                    differenceVector.Y /= 2;
                    differenceVector.Z /= 2;
                }

                startPoint -= differenceVector;
                endPoint -= differenceVector;
            }

            objectGeometryData.StartPointTS = transformationHandler.TransformPointTsGlobal(startPoint);
            objectGeometryData.EndPointTS = transformationHandler.TransformPointTsGlobal(endPoint);

            // For multigeometry objects TopFlangeHandlePoint is left unchanged, and GetPosition
            // still reads it.
            if (!multigeometry)
            {
                objectGeometryData.TopFlangeHandlePoint = HandlePointSetter.TrySetHandlePointsToTopFlange(objectGeometryData, HandlePointSetter.ProfileType.ArbitraryProfile, xdim, ydim);
            }

            return true;
        }

        private void SetXYDimensions(ref IfcObjectGeometryData objectGeometryData, double xdim, double ydim)
        {
            objectGeometryData.XDimension = xdim;
            objectGeometryData.YDimension = ydim;
        }

        /// <summary>
        /// Slabs, walls and plates skip detection. Panels and the other types are passed to the
        /// shape detector.
        /// </summary>
        private void DetectProfileShapes(IfcObjectGeometryData objectGeometryData, double lengthFactor)
        {
            if (objectGeometryData.ObjectType == "slab" || objectGeometryData.ObjectType == "wall" || objectGeometryData.ObjectType == "plate")
            {
                return;
            }

            // The chamfers given to the detector are divided back by lengthFactor, while the
            // points are passed as stored.
            var chamfersBeforeConversion = this.GetChamfersBeforeConversion(objectGeometryData.PolygonChamfers, lengthFactor);
            var innerVoidChamfersBeforeConversion = objectGeometryData.InnerVoidsChamfers.Select(innerVoidChamfers => this.GetChamfersBeforeConversion(innerVoidChamfers, lengthFactor)).ToList();

            DetectedProfileData detectedProfileData = ShapeDetectorLink.ShapeDetector.GetDetectedProfileData(objectGeometryData.PolygonPointsIfc, chamfersBeforeConversion, objectGeometryData.InnerVoidsIfc, innerVoidChamfersBeforeConversion);

            // A null result leaves both detected-profile fields untouched, so GetPosition treats
            // the object as undetected.
            if (detectedProfileData == null)
            {
                return;
            }

            // Each recognized shape family maps to its IFC profile type. Any shape not listed here
            // leaves the fields unset, just like a null result.
            switch (detectedProfileData.ProfileShape)
            {
                case ProfileShape.I1:
                case ProfileShape.I2:
                case ProfileShape.I3:
                case ProfileShape.I4:
                case ProfileShape.I5:
                case ProfileShape.I6:
                case ProfileShape.I7:
                case ProfileShape.I8:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcIShapeProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }

                case ProfileShape.L1:
                case ProfileShape.L2:
                case ProfileShape.L4:
                case ProfileShape.L3:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcLShapeProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }

                case ProfileShape.U1:
                case ProfileShape.U2:
                case ProfileShape.U3:
                case ProfileShape.U4:
                case ProfileShape.U5:
                case ProfileShape.U6:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcUShapeProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }

                case ProfileShape.T2:
                case ProfileShape.T1:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcTShapeProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }

                case ProfileShape.Rectangle:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcRectangleProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }

                case ProfileShape.RectangleHollow1:
                case ProfileShape.RectangleHollow2:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcRectangleHollowProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }

                case ProfileShape.Circle:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcCircleProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }

                case ProfileShape.CircleHollow:
                    {
                        objectGeometryData.DetectedProfileEntityType = IfcObject.EntityTypeEnum.IfcCircleHollowProfileDef;
                        objectGeometryData.DetectedProfileGeometry = detectedProfileData;
                        break;
                    }
            }
        }

        /// <summary>
        /// Divides each chamfer by the length factor. For example, 5 with a factor of 0.001 gives
        /// 5000. A null list returns null. A factor within 1e-10 of zero is treated as 1 to avoid
        /// dividing by zero.
        /// </summary>
        private List<double> GetChamfersBeforeConversion(List<double> chamfersAfterUnitConversion, double lengthFactor)
        {
            if (chamfersAfterUnitConversion == null)
            {
                return null;
            }

            if (Math.Abs(lengthFactor) < 1e-10)
            {
                lengthFactor = 1;
            }

            return chamfersAfterUnitConversion.Select(value => value / lengthFactor).ToList();
        }
    }
}
