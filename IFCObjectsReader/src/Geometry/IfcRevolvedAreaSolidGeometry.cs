/*
 * Turns a revolved or sectioned swept solid into poly beam data: transformed points, chamfer
 * values, an object type and a position. SetGeometry drives the work. SetPolyBeamPoints fills the
 * points and, for non-sectioned items, stores the axis direction in the field. SetPosition then
 * reads that field to pick the rotation and asks GetRotation for an offset angle from the swept
 * profile's placement. Sectioned items take their outline from IfcArbitraryProfilePointCalculator,
 * and other items become a start, arc and end point whose middle chamfer is the radius. Every
 * point passes through the caller's IfcTransformationHandler.
 */
using System;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;
using IFCObjectsReader.Data;
using IFCObjectsReader.Tools;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Sets object geometry where the object geometry is aquired from IfcRevolvedSweptAreaSolid.
    /// </summary>
    public class IfcRevolvedAreaSolidGeometry
    {
        //-----------------------------------------------------------------------------------------------
        #region Private fields
        //-----------------------------------------------------------------------------------------------
        private IfcRevolvedAreaSolidCalculations.AxisDirection axisDirection =
            IfcRevolvedAreaSolidCalculations.AxisDirection.None;
        #endregion

        #region Public methods
        //-----------------------------------------------------------------------------------------------

        /// <summary>
        /// Sets the geometry.
        /// </summary>
        /// <param name="objectGeometryData">The object geometry data.</param>
        /// <returns>True when the geometry setting succeeded, otherwise false.</returns>
        public bool SetGeometry(IfcObjectGeometryData objectGeometryData, IfcSIUnitName angleUnit, double lengthFactor, IfcTransformationHandler transformationHandler)
        {
            // Both later steps read ExtrusionItem, so a missing item fails here before any field
            // of objectGeometryData is changed.
            if (objectGeometryData == null || objectGeometryData.ExtrusionItem == null)
                return false;

            // Set the poly beam end and start points and radiuses
            if (!SetPolyBeamPoints(objectGeometryData, angleUnit, lengthFactor, transformationHandler))
                return false;

            // Set object type
            if (objectGeometryData.ExtrusionItem.IfcRepresentationItem.ifcType == IfcEntityType.IfcRevolvedAreaSolid)
                objectGeometryData.ObjectType = "curvedbeam";
            else
                objectGeometryData.ObjectType = "polybeam";

            // Set position
            SetPosition(objectGeometryData);

            // Everything went fine
            return true;
        }

        /// <summary>
        /// Sets the internal rotation.
        /// </summary>
        /// <param name="axisDir">The axis dir.</param>
        /// <param name="objectGeometryData">The object geometry data.</param>
        public void SetInternalRotation(IfcRevolvedAreaSolidCalculations.AxisDirection axisDir, IfcObjectGeometryData objectGeometryData)
        {
            // Only the four signed x and y directions change the rotation; None or any other value
            // leaves the rotation already set, which after SetPosition is Top.
            switch (axisDir)
            {
                case IfcRevolvedAreaSolidCalculations.AxisDirection.XPositive:
                    objectGeometryData.ObjectPosition.Rotation = InternalPosition.RotationEnum.Front;
                    break;
                case IfcRevolvedAreaSolidCalculations.AxisDirection.XNegative:
                    objectGeometryData.ObjectPosition.Rotation = InternalPosition.RotationEnum.Back;
                    break;
                case IfcRevolvedAreaSolidCalculations.AxisDirection.YPositive:
                    objectGeometryData.ObjectPosition.Rotation = InternalPosition.RotationEnum.Top;                   
                    break;
                case IfcRevolvedAreaSolidCalculations.AxisDirection.YNegative:
                    objectGeometryData.ObjectPosition.Rotation = InternalPosition.RotationEnum.Below;
                    break;
            }
        }

        /// <summary>
        /// Get rotation of the poly beam beginning point.
        /// </summary>
        /// <param name="objectGeometryData">The object geometry data.</param>
        /// <param name="profDef">Profile definition.</param>
        public void GetRotation(IfcObjectGeometryData objectGeometryData, IIfcProfileDef profDef)
        {
            // Stays 0 when a matched profile has no Position, so RotationOffset then becomes 0.
            double angle = 0;
            IIfcAxis2Placement2D position = null;
            // Only these parameterized profiles carry a 2D Position to read; each cast matches the
            // ifcType checked in its case.
            switch (profDef.ifcType)
            {
                case IfcEntityType.IfcCircleHollowProfileDef:
                    position = ((IIfcCircleHollowProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcCircleProfileDef:
                    position = ((IIfcCircleProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcCShapeProfileDef:
                    position = ((IIfcCShapeProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcIShapeProfileDef:
                    position = ((IIfcIShapeProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcLShapeProfileDef:
                    position = ((IIfcLShapeProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcRectangleHollowProfileDef:
                    position = ((IIfcRectangleHollowProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcRectangleProfileDef:
                    position = ((IIfcRectangleProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcTShapeProfileDef:
                    position = ((IIfcTShapeProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcUShapeProfileDef:
                    position = ((IIfcUShapeProfileDef)profDef).Position;
                    break;
                case IfcEntityType.IfcZShapeProfileDef:
                    position = ((IIfcZShapeProfileDef)profDef).Position;
                    break;

                // Any other profile type gets a fixed offset of -90 and skips the angle
                // calculation below.
                default:
                    objectGeometryData.ObjectPosition.RotationOffset = -90;
                    return;
            }

            // The angle comes from the first two ratios of the 2D placement's RefDirection,
            // converted by Vec2deg; without a RefDirection the x axis (1, 0) is meant.
            if (position != null)
                angle = position.RefDirection == null ? Vec2deg(1, 0) : Vec2deg(position.RefDirection.DirectionRatios[0], position.RefDirection.DirectionRatios[1]);
            
            objectGeometryData.ObjectPosition.RotationOffset = angle;
        }
        
        /// <summary>
        /// Get rotation of the beginning point of the the polybeam.
        /// </summary>
        /// <param name="x">The r direction ratio 1.</param>
        /// <param name="y">The r direction ratio 2.</param>
        /// <returns>rotation angle in deg.</returns>
        public double Vec2deg(double x, double y)
        {
            // Vec2deg measures the direction clockwise from the +y axis in degrees, from 0 up to
            // but not including 360: (0,1) gives 0, (1,0) gives 90, (0,-1) gives 180 and (-1,0)
            // gives 270.
            int xSign = x >= 0 ? 1 : -1;
            int ySign = y >= 0 ? 1 : -1;
            // Near-zero x is handled first as the y axis case, which also keeps the division below
            // away from zero; when both ratios are near zero the result is 0.
            if (Math.Abs(x) < Tools.Tools.SMALLTOLERANCE)
                return Math.Abs(y) > Tools.Tools.SMALLTOLERANCE ? ySign == 1 ? 0 : 180 : 0.0;

            // Near-zero y lies on the x axis: 90 for positive x, 270 for negative x.
            if (Math.Abs(y) < Tools.Tools.SMALLTOLERANCE)
                return xSign == 1 ? 90 : 270;

            // Atan alone covers only -90 to 90 degrees, so the sign of x picks a base of 90 or
            // 270. Example (1,1): 90 - 45 = 45; (-1,1): atan(-1) is -45, so 270 + 45 = 315;
            // (1,-1): 90 + 45 = 135.
            double arc = y / x;
            double rotationOffset = 90;
            if (x < 0.0)
                rotationOffset = 270;
            return rotationOffset - Math.Atan(arc) * 180 / Math.PI;
        }
        #endregion

        #region Private methods
        //-----------------------------------------------------------------------------------------------
        /// <summary>
        /// Sets the object position based on revolvedAxisSolid data.
        /// </summary>
        /// <param name="objectGeometryData">The object geometry data.</param>
        
        private void SetPosition(IfcObjectGeometryData objectGeometryData)
        {
            // Set default position
            objectGeometryData.ObjectPosition = new InternalPosition
            {
                Plane = InternalPosition.PlaneEnum.Middle,
                Rotation = InternalPosition.RotationEnum.Top,
                Depth = InternalPosition.DepthEnum.Middle
            };

            // Rotate the object based on axis direction
            SetInternalRotation(axisDirection, objectGeometryData);

            // Try to set other angle than 0, when needed
            if (objectGeometryData.ExtrusionItem.IfcRepresentationItem.ifcType == IfcEntityType.IfcRevolvedAreaSolid)
            {
                // The cast holds because this block runs only for IfcRevolvedAreaSolid; the swept
                // profile's own 2D placement decides the offset angle.
                IIfcProfileDef profDef = ((IIfcRevolvedAreaSolid)objectGeometryData.ExtrusionItem.IfcRepresentationItem).SweptArea;
                GetRotation(objectGeometryData, profDef);
                
            }
            
        }
        
        
        /// <summary>
        /// Sets the poly beam points based on revolvedAxisSolid data.
        /// </summary>
        /// <param name="objectGeometryData">The object geometry data.</param>
        /// <param name="angleUnit">The angle unit to be used.</param>
        /// <param name="lengthFactor">The length factor</param>
        /// <param name="transformationHandler">The transformation handler to be used</param>
        /// <returns>True if the setting succeeded, otherwise false</returns>
        private bool SetPolyBeamPoints(IfcObjectGeometryData objectGeometryData, IfcSIUnitName angleUnit, double lengthFactor, IfcTransformationHandler transformationHandler)
        {
            // The dereferences below need both objects, so a missing one returns false before any
            // output is written.
            if (objectGeometryData == null || objectGeometryData.ExtrusionItem == null)
                return false;

            // Used only by the arc calculation in the non-sectioned branch.
            Point startPoint_ifc = objectGeometryData.StartPointIfc;

            // Without an Axis placement the item must be SectionedItemParameters, whose Location
            // is read instead; any other type makes the cast throw InvalidCastException.
            Point profilePosition_ifc = (objectGeometryData.ExtrusionItem.Axis == null) ?
                                           new Point(((SectionedItemParameters)objectGeometryData.ExtrusionItem).Location.Coordinates[0].value,
                                                     ((SectionedItemParameters)objectGeometryData.ExtrusionItem).Location.Coordinates[1].value,
                                                     ((SectionedItemParameters)objectGeometryData.ExtrusionItem).Location.Coordinates[2].value)
                                            : new Point(objectGeometryData.ExtrusionItem.Axis.Location.Coordinates[0].value,
                                                        objectGeometryData.ExtrusionItem.Axis.Location.Coordinates[1].value,
                                                        objectGeometryData.ExtrusionItem.Axis.Location.Coordinates[2].value);

            // Follows the same source rule as the point above: Axis.Axis when an Axis exists,
            // otherwise the sectioned item's AxisDir. Only the first three ratios are read.
            Vector startDir_ifc = (objectGeometryData.ExtrusionItem.Axis == null) ? 
                                      new Vector(((SectionedItemParameters)objectGeometryData.ExtrusionItem).AxisDir.DirectionRatios[0],
                                                 ((SectionedItemParameters)objectGeometryData.ExtrusionItem).AxisDir.DirectionRatios[1],
                                                 ((SectionedItemParameters)objectGeometryData.ExtrusionItem).AxisDir.DirectionRatios[2])
                                    : new Vector(objectGeometryData.ExtrusionItem.Axis.Axis.DirectionRatios[0],
                                                 objectGeometryData.ExtrusionItem.Axis.Axis.DirectionRatios[1],
                                                 objectGeometryData.ExtrusionItem.Axis.Axis.DirectionRatios[2]);
           
            if (objectGeometryData.ExtrusionItem is SectionedItemParameters)
            {
                // The circle end point and inner void outputs are not used here. Only the points
                // and chamfers are stored.
                IfcArbitraryProfilePointCalculator calculator = new IfcArbitraryProfilePointCalculator(objectGeometryData.ExtrusionItem);
                List<Point> polyBeamPoints = new List<Point>();
                List<List<Point>> innerVoids = new List<List<Point>>();
                List<double> polyBeamChamfers = new List<double>();
                List<Point> circleEndPoints = new List<Point>();
                List<List<double>> innerVoidChamfers = new List<List<double>>();
                List<List<Point>> innerVoidCircleEndPoints = new List<List<Point>>();
                calculator.GetPolygonPoints(ref polyBeamPoints, ref polyBeamChamfers, ref circleEndPoints, ref innerVoids, ref innerVoidChamfers, ref innerVoidCircleEndPoints, lengthFactor, angleUnit);

                // A new list replaces any earlier points, so repeated calls do not accumulate;
                // each outline point goes through the profile, object, mapping and global
                // translations in that order.
                objectGeometryData.PolyBeamPointsTS = new List<Point>();
                foreach (Point point in polyBeamPoints)
                    objectGeometryData.PolyBeamPointsTS.Add(transformationHandler.TransformPointTsGlobal(point));

                objectGeometryData.PolyBeamChanfersTS = new List<double>();
                // Chamfers are copied unchanged in the calculator's order; unlike the points they
                // are not transformed.
                objectGeometryData.PolyBeamChanfersTS.AddRange(polyBeamChamfers);
            }
            else
            {                
                // Calculate new position for start and end by using axis data when Axis2Placement is presented.
                // 1) angle calculation
                double segmentAngle = objectGeometryData.ExtrusionItem.Angle;
                // Only DEGREE is converted; any other unit is passed on unchanged as radians.
                // Example: 90 becomes 90 * PI / 180, about 1.5708.
                if (angleUnit == IfcSIUnitName.DEGREE)
                {
                    segmentAngle = segmentAngle * Math.PI / 180;
                }

                IfcRevolvedAreaSolidCalculations revolvedAreaCalc = new IfcRevolvedAreaSolidCalculations();
                // CalculatePoints takes the start point, the axis location and direction and the
                // angle in radians, and LastPoint, ArcPoint, Radius and AxisDir are read from the
                // calculator only after this call.
                revolvedAreaCalc.CalculatePoints(startPoint_ifc, profilePosition_ifc, startDir_ifc, segmentAngle);
                // Stored in the field so SetPosition, which SetGeometry calls after this method,
                // can pick the rotation; the sectioned branch does not assign it.
                axisDirection = revolvedAreaCalc.AxisDir;

                Point startPoint_tekla = startPoint_ifc;
                Point endPoint_tekla = revolvedAreaCalc.LastPoint;
                // Chord length between the arc's start and end, compared below with the placement
                // offset.
                double rPos2Start = Distance.PointToPoint(startPoint_tekla, endPoint_tekla);
                
                IIfcAxis2Placement3D axisplacementData = objectGeometryData.ExtrusionItem.Position;
                // Without a 3D Position the start and end keep the order CalculatePoints gave.
                if (axisplacementData != null)
                {
                    List<IfcLengthMeasure> distancesToProfPos = axisplacementData.Location.Coordinates;
                    // Only the first three coordinates are read, giving the placement origin's
                    // distance from 0,0,0.
                    double distToProfPos = Distance.PointToPoint(new Point(0, 0, 0), new Point(distancesToProfPos[0].value, distancesToProfPos[1].value, distancesToProfPos[2].value));

                    // When that distance equals the chord length within SMALLTOLERANCE, start and
                    // end swap. Example: a chord of 2.0 and a Location of (1.2, 1.6, 0), whose
                    // distance is 2.0, swaps them; a Location of (1, 0, 0) keeps the order.
                    if (Math.Abs(rPos2Start - distToProfPos) < Tools.Tools.SMALLTOLERANCE)
                    {
                        Point swapSpace = startPoint_tekla;
                        startPoint_tekla = endPoint_tekla;
                        endPoint_tekla = swapSpace;
                    }
                }
                
                // Store the data to geometry data
                objectGeometryData.StartPointTS = transformationHandler.TransformPointTsGlobal(startPoint_tekla);

                // Start, arc point and end follow any swap, with ArcPoint always in the middle;
                // the chamfers below pair 0, Radius, 0 with them so only the middle point carries
                // the arc radius.
                objectGeometryData.PolyBeamPointsTS = new List<Point>
                                                          {
                                                              transformationHandler.TransformPointTsGlobal(startPoint_tekla),
                                                              transformationHandler.TransformPointTsGlobal(revolvedAreaCalc.ArcPoint),
                                                              transformationHandler.TransformPointTsGlobal(endPoint_tekla)
                                                          };
                // Arch points
                objectGeometryData.PolyBeamChanfersTS = new List<double> {0.0, revolvedAreaCalc.Radius, 0.0};
            }
            // Both branches report success; false comes only from the null check at the top.
            return true;
        }
        #endregion

    }
}
