/*
 * Turns an IFC extruded object with a parametric profile (rectangle, circle, C, I, L, T, U or Z
 * shape, solid or hollow where IFC allows) into geometry data for the model: scaled profile
 * dimensions, an outline polygon with optional inner voids, start and end points, an object type
 * string and a position. SetGeometry is the only public entry and drives the rest in a fixed
 * order: dimensions and outline first, then classification, then either a hand-off to
 * IfcRevolvedAreaSolidGeometry or the slab-polygon or start/end-point step, and finally the
 * position. Every step reads and writes the same IfcObjectGeometryData instance, and later steps
 * read values earlier ones wrote (XDimension, YDimension, ExtusionDirIfc, TopFlangeHandlePoint,
 * ObjectType). Reordering the calls therefore changes the results.
 */
using Tekla.Technology.IfcLib;
using Tekla.Structures.Geometry3d;
using IFCObjectsReader.Tools;
using IFCObjectsReader.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Model;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Holds no fields, so one instance can be reused and each call depends only on its arguments
    /// and the geometry data it mutates.
    /// </summary>
    public class IfcParametricProfileGeometrySetter
    {
        #region Public member functions

        /// <summary>
        /// Returns false only when objectGeometryData or ifcObject is null; every run that reaches
        /// the end of either branch returns true. The multigeometry flag is passed on to the
        /// start/end-point step, where it turns off the top-flange handle logic.
        /// </summary>
        public bool SetGeometry(IfcObjectGeometryData objectGeometryData, IfcObject ifcObject, IfcTransformationHandler transformationHandler, bool multigeometry)
        {
            if (objectGeometryData == null || ifcObject == null)
            {
                return false;
            }

            // An exception from either step below is caught and dropped. The method then continues
            // with whatever dimensions and polygon points had been written before the throw.
            try
            {
                // Must come first, because SetParametricSlabPoints, SetStartAndEndPoint and the
                // top-flange handle call all read XDimension and YDimension, already multiplied by
                // the length factor.
                SetXandYDimensions(ref objectGeometryData, ifcObject.LengthFactor);
                SetArbitraryPolygonForParametricProfile(objectGeometryData, ifcObject.LengthFactor, transformationHandler);
            }
            catch (Exception)
            {
            }
            
            // The result is held locally because SetStartAndEndPoint may rewrite it by ref, and it
            // is stored on the data only if no object type was set before.
            string ObjectType = GetObjectType(objectGeometryData);

            // Three triggers send the object to the revolved-solid path: a locally computed
            // "polybeam", an object type already stored on the data as "curvedbeam", or an
            // extrusion item that carries an Axis.
            if (ObjectType == "polybeam" || objectGeometryData.ObjectType == "curvedbeam" || objectGeometryData.ExtrusionItem.Axis != null)
            {
                IfcRevolvedAreaSolidGeometry geometrySetter = new IfcRevolvedAreaSolidGeometry();
                // Receives the angle unit as well as the length factor, which the parametric path
                // below never uses.
                geometrySetter.SetGeometry(objectGeometryData, ifcObject.AngleUnit, ifcObject.LengthFactor, transformationHandler);
                // Returns before ObjectType and ObjectPosition are filled here, so on this path
                // those two values come only from the revolved-solid setter or from earlier code.
                return true;
            }

            // "slab" comes from an IFCBEAM with an arbitrary profile or from a slab-like element
            // with a rectangle profile. The slab step acts only on the rectangle case, so the
            // first case leaves start, end and slab polygon unset and also skips
            // SetStartAndEndPoint.
            if (ObjectType == "slab")
            {
                SetParametricSlabPoints(ObjectType, ifcObject.LengthFactor, objectGeometryData, transformationHandler);
            }
            else
            {
                // Both the data and the type go by ref, and the type may come back as "panel".
                SetStartAndEndPoint(ref objectGeometryData, ref ObjectType, transformationHandler, ifcObject.LengthFactor, multigeometry);
            }

            // A type already stored on the data takes priority over the computed one, and
            // GetPosition reads the stored value, not the local one.
            if (objectGeometryData.ObjectType == null)
            {
                objectGeometryData.ObjectType = ObjectType;
            }
            // Runs last because it reads ObjectType and TopFlangeHandlePoint, which the steps
            // above set.
            objectGeometryData.ObjectPosition = GetPosition(objectGeometryData);

            return true;
        }

        #endregion

        #region Private member functions

        /// <summary>
        /// Builds the profile outline in the profile's local 2D frame, centred on the origin, adds
        /// inner voids for hollow profiles, applies the profile's own placement, scales by the
        /// length factor and converts the list to model coordinates. The outline list is replaced
        /// on every call, but voids are appended to the existing InnerVoidsIfc list. A missing
        /// extrusion item or profile returns before anything is touched, so earlier polygon data
        /// stays.
        /// </summary>
        void SetArbitraryPolygonForParametricProfile(IfcObjectGeometryData geometryData, double lengthFactor, IfcTransformationHandler transformationHandler)
        {
            if (geometryData == null || geometryData.ExtrusionItem == null || geometryData.ExtrusionItem.Profile == null)
            {
                return;
            }

            geometryData.PolygonPointsIfc = new List<Point>();

            IIfcAxis2Placement2D placement = null;

            // Each case casts with "as". If the profile object does not match the entity type, no
            // points are added and placement stays null, so the polygon stays empty.
            switch (geometryData.ProfileEntityType)
            {
                case IfcObject.EntityTypeEnum.IfcRectangleProfileDef:
                case IfcObject.EntityTypeEnum.IfcRectangleHollowProfileDef:
                    IIfcRectangleProfileDef rectangleProfileDef = geometryData.ExtrusionItem.Profile as IIfcRectangleProfileDef;
                    if (rectangleProfileDef != null)
                    {
                        // Walls get one face instead of a cross-section: x spans ±YDim/2, y is
                        // fixed at XDim and z runs from the extrusion length down to 0. Example
                        // YDim 4000, XDim 200, length 3000 gives (2000,200,3000),
                        // (-2000,200,3000), (-2000,200,0), (2000,200,0).
                        if (Tools.Tools.IsWall(geometryData.ElementType))
                        {
                            geometryData.PolygonPointsIfc.Add(new Point(
                                rectangleProfileDef.YDim.value / 2,
                                rectangleProfileDef.XDim.value,
                                geometryData.ExtrusionItem.ExtrusionLength.value
                                ));
                            geometryData.PolygonPointsIfc.Add(new Point(
                                rectangleProfileDef.YDim.value / -2,
                                rectangleProfileDef.XDim.value,
                                geometryData.ExtrusionItem.ExtrusionLength.value
                                ));
                            geometryData.PolygonPointsIfc.Add(new Point(
                                rectangleProfileDef.YDim.value / -2,
                                rectangleProfileDef.XDim.value,
                                0
                                ));
                            geometryData.PolygonPointsIfc.Add(new Point(
                                rectangleProfileDef.YDim.value / 2,
                                rectangleProfileDef.XDim.value,
                                0
                                ));
                            placement = rectangleProfileDef.Position; 
                            // Leaves the whole switch, so a hollow wall profile gets no inner
                            // void.
                            break;
                        }
                        // A rectangle centred on the origin, starting at the +x,+y corner. Example
                        // XDim 300, YDim 500 gives (150,250), (150,-250), (-150,-250), (-150,250).
                        geometryData.PolygonPointsIfc.Add(new Point(
                            rectangleProfileDef.XDim.value / 2,
                            rectangleProfileDef.YDim.value / 2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            rectangleProfileDef.XDim.value / 2,
                            rectangleProfileDef.YDim.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            rectangleProfileDef.XDim.value / -2,
                            rectangleProfileDef.YDim.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            rectangleProfileDef.XDim.value / -2,
                            rectangleProfileDef.YDim.value / 2
                            ));
                        placement = rectangleProfileDef.Position; 
                    }

                    // Checked separately after the outer outline, so a hollow rectangle gets both
                    // the outline above and this void.
                    IIfcRectangleHollowProfileDef rectangleHollowProfileDef = geometryData.ExtrusionItem.Profile as IIfcRectangleHollowProfileDef;
                    if (rectangleHollowProfileDef != null)
                    {
						// The void is the outline inset by WallThickness on every side. Example
						// XDim 200, YDim 100, thickness 10 gives (90,40), (90,-40), (-90,-40),
						// (-90,40).
						List<Point> innerVoid = new List<Point>();
						innerVoid.Add(new Point(
                            rectangleHollowProfileDef.XDim.value / 2 - rectangleHollowProfileDef.WallThickness.value,
                            rectangleHollowProfileDef.YDim.value / 2 - rectangleHollowProfileDef.WallThickness.value
                            ));
                        innerVoid.Add(new Point(
                            rectangleHollowProfileDef.XDim.value / 2 - rectangleHollowProfileDef.WallThickness.value,
                            rectangleHollowProfileDef.YDim.value / -2 + rectangleHollowProfileDef.WallThickness.value
                            ));
                        innerVoid.Add(new Point(
                            rectangleHollowProfileDef.XDim.value / -2 + rectangleHollowProfileDef.WallThickness.value,
                            rectangleHollowProfileDef.YDim.value / -2 + rectangleHollowProfileDef.WallThickness.value
                            ));
                        innerVoid.Add(new Point(
                            rectangleHollowProfileDef.XDim.value / -2 + rectangleHollowProfileDef.WallThickness.value,
                            rectangleHollowProfileDef.YDim.value / 2 - rectangleHollowProfileDef.WallThickness.value
                            ));
						geometryData.InnerVoidsIfc.Add(innerVoid);
					}
                    break;
                // The circle is approximated by a regular hexagon whose six vertices lie on the
                // circle at 120°, 60°, 0°, -60°, -120° and 180°. This works because (R/2)² +
                // (R√3/2)² = R². Example R 100 gives (-50,86.6), (50,86.6), (100,0), (50,-86.6),
                // (-50,-86.6), (-100,0).
                case IfcObject.EntityTypeEnum.IfcCircleProfileDef:
                case IfcObject.EntityTypeEnum.IfcCircleHollowProfileDef:
                    IIfcCircleProfileDef circleProfileDef = geometryData.ExtrusionItem.Profile as IIfcCircleProfileDef;
                    if (circleProfileDef != null)
                    {
                        geometryData.PolygonPointsIfc.Add(new Point(
                            circleProfileDef.Radius.value / -2,
                            (circleProfileDef.Radius.value / 2) * Math.Sqrt(3)
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            circleProfileDef.Radius.value / 2,
                            (circleProfileDef.Radius.value / 2) * Math.Sqrt(3)
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            circleProfileDef.Radius.value,
                            0
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            circleProfileDef.Radius.value / 2,
                            (circleProfileDef.Radius.value / -2) * Math.Sqrt(3)
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            circleProfileDef.Radius.value / -2,
                            (circleProfileDef.Radius.value / -2) * Math.Sqrt(3)
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            -circleProfileDef.Radius.value,
                            0
                            ));
                        placement = circleProfileDef.Position;
                    }

                    IIfcCircleHollowProfileDef circleHollowProfileDef = geometryData.ExtrusionItem.Profile as IIfcCircleHollowProfileDef;
                    if (circleHollowProfileDef != null)
                    {
                        // The void is the same hexagon with radius Radius minus WallThickness.
                        // Example R 100, thickness 10 gives radius 90, for example (-45,77.9) and
                        // (90,0).
                        geometryData.InnerVoidsIfc.Add(new List<Point> {
                            new Point(
                            (circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value)  / -2,
                            ((circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value) / 2) * Math.Sqrt(3)
                            ),
                            new Point(
                            (circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value) / 2,
                            ((circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value) / 2) * Math.Sqrt(3)
                            ),
                            new Point(
                            circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value,
                            0),
                            new Point(
                            (circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value) / 2,
                            ((circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value) / -2) * Math.Sqrt(3)
                            ),
                            new Point(
                            (circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value) / -2,
                            ((circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value) / -2) * Math.Sqrt(3)
                            ),
                            new Point(
                            -(circleHollowProfileDef.Radius.value - circleHollowProfileDef.WallThickness.value),
                            0
                            )
                        });
                    }
                    break;
                // A 12-point C with its web on the -x side and lips of length Girth on the +x
                // side. Example Width 100, Depth 200, WallThickness 5, Girth 20 gives (50,100),
                // (50,80), (45,80), (45,95), (-45,95), (-45,-95), (45,-95), (45,-80), (50,-80),
                // (50,-100), (-50,-100), (-50,100).
                case IfcObject.EntityTypeEnum.IfcCShapeProfileDef:
                    IIfcCShapeProfileDef cShapeProfileDef = geometryData.ExtrusionItem.Profile as IIfcCShapeProfileDef;
                    if (cShapeProfileDef != null)
                    {
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2,
                            cShapeProfileDef.Depth.value / 2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2,
                            cShapeProfileDef.Depth.value / 2 - cShapeProfileDef.Girth.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2 - cShapeProfileDef.WallThickness.value,
                            cShapeProfileDef.Depth.value / 2 - cShapeProfileDef.Girth.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2 - cShapeProfileDef.WallThickness.value,
                            cShapeProfileDef.Depth.value / 2 - cShapeProfileDef.WallThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / -2 + cShapeProfileDef.WallThickness.value,
                            cShapeProfileDef.Depth.value / 2 - cShapeProfileDef.WallThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / -2 + cShapeProfileDef.WallThickness.value,
                            cShapeProfileDef.Depth.value / -2 + cShapeProfileDef.WallThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2 - cShapeProfileDef.WallThickness.value,
                            cShapeProfileDef.Depth.value / -2 + cShapeProfileDef.WallThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2 - cShapeProfileDef.WallThickness.value,
                            cShapeProfileDef.Depth.value / -2 + cShapeProfileDef.Girth.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2,
                            cShapeProfileDef.Depth.value / -2 + cShapeProfileDef.Girth.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / 2,
                            cShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / -2,
                            cShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            cShapeProfileDef.Width.value / -2,
                            cShapeProfileDef.Depth.value / 2
                            ));
                        placement = cShapeProfileDef.Position;
                    }
                    break;
                // A 12-point I, symmetric about both axes, with sharp corners. Example width 200,
                // depth 400, flange 15, web 10 gives (100,200), (100,185), (5,185), (5,-185),
                // (100,-185), (100,-200), then the same points mirrored in x.
                case IfcObject.EntityTypeEnum.IfcIShapeProfileDef:
                    IIfcIShapeProfileDef iShapeProfileDef = geometryData.ExtrusionItem.Profile as IIfcIShapeProfileDef;
                    if (iShapeProfileDef != null)
                    {
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / 2,
                            iShapeProfileDef.OverallDepth.value / 2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / 2,
                            iShapeProfileDef.OverallDepth.value / 2 - iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.WebThickness.value / 2,
                            iShapeProfileDef.OverallDepth.value / 2 - iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.WebThickness.value / 2,
                            iShapeProfileDef.OverallDepth.value / -2 + iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / 2,
                            iShapeProfileDef.OverallDepth.value / -2 + iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / 2,
                            iShapeProfileDef.OverallDepth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / -2,
                            iShapeProfileDef.OverallDepth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / -2,
                            iShapeProfileDef.OverallDepth.value / -2 + iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.WebThickness.value / -2,
                            iShapeProfileDef.OverallDepth.value / -2 + iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.WebThickness.value / -2,
                            iShapeProfileDef.OverallDepth.value / 2 - iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / -2,
                            iShapeProfileDef.OverallDepth.value / 2 - iShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            iShapeProfileDef.OverallWidth.value / -2,
                            iShapeProfileDef.OverallDepth.value / 2
                            ));
                        placement = iShapeProfileDef.Position;
                    }
                    break;
                // A 6-point L whose outer corner is at (-Width/2, -Depth/2), so the origin is the
                // centre of the bounding box. Example Width 100, Depth 150, Thickness 10 gives
                // (50,-65), (50,-75), (-50,-75), (-50,75), (-40,75), (-40,-65).
                case IfcObject.EntityTypeEnum.IfcLShapeProfileDef:
                    IIfcLShapeProfileDef lShapeProfileDef = geometryData.ExtrusionItem.Profile as IIfcLShapeProfileDef;
                    if (lShapeProfileDef != null)
                    {
                        geometryData.PolygonPointsIfc.Add(new Point(
                            lShapeProfileDef.Width.value / 2,
                            lShapeProfileDef.Depth.value / -2 + lShapeProfileDef.Thickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            lShapeProfileDef.Width.value / 2,
                            lShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            lShapeProfileDef.Width.value / -2,
                            lShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            lShapeProfileDef.Width.value / -2,
                            lShapeProfileDef.Depth.value / 2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            lShapeProfileDef.Width.value / -2 + lShapeProfileDef.Thickness.value,
                            lShapeProfileDef.Depth.value / 2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            lShapeProfileDef.Width.value / -2 + lShapeProfileDef.Thickness.value,
                            lShapeProfileDef.Depth.value / -2 + lShapeProfileDef.Thickness.value
                            ));
                        placement = lShapeProfileDef.Position;
                    }
                    break;
                // An 8-point T with the flange at +y and the web running down to -Depth/2. Example
                // FlangeWidth 200, Depth 300, FlangeThickness 20, WebThickness 10 gives (100,150),
                // (100,130), (5,130), (5,-150), (-5,-150), (-5,130), (-100,130), (-100,150).
                case IfcObject.EntityTypeEnum.IfcTShapeProfileDef:
                    IIfcTShapeProfileDef tShapeProfileDef = geometryData.ExtrusionItem.Profile as IIfcTShapeProfileDef;
                    if (tShapeProfileDef != null)
                    {
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.FlangeWidth.value / 2,
                            tShapeProfileDef.Depth.value / 2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.FlangeWidth.value / 2,
                            tShapeProfileDef.Depth.value / 2 - tShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.WebThickness.value / 2,
                            tShapeProfileDef.Depth.value / 2 - tShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.WebThickness.value / 2,
                            tShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.WebThickness.value / -2,
                            tShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.WebThickness.value / -2,
                            tShapeProfileDef.Depth.value / 2 - tShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.FlangeWidth.value / -2,
                            tShapeProfileDef.Depth.value / 2 - tShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            tShapeProfileDef.FlangeWidth.value / -2,
                            tShapeProfileDef.Depth.value / 2
                            ));
                        placement = tShapeProfileDef.Position;
                    }
                    break;
                // An 8-point U (channel) with the web on the -x side and flanges opening toward
                // +x. Example FlangeWidth 80, Depth 200, FlangeThickness 10, WebThickness 6 gives
                // (40,100), (40,90), (-34,90), (-34,-90), (40,-90), (40,-100), (-40,-100),
                // (-40,100).
                case IfcObject.EntityTypeEnum.IfcUShapeProfileDef:
                    IIfcUShapeProfileDef uShapeProfileDef = geometryData.ExtrusionItem.Profile as IIfcUShapeProfileDef;
                    if (uShapeProfileDef != null)
                    {
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / 2,
                            uShapeProfileDef.Depth.value /2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / 2,
                            uShapeProfileDef.Depth.value / 2 - uShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / -2 + uShapeProfileDef.WebThickness.value,
                            uShapeProfileDef.Depth.value / 2 - uShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / -2 + uShapeProfileDef.WebThickness.value,
                            uShapeProfileDef.Depth.value / -2 + uShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / 2,
                            uShapeProfileDef.Depth.value / -2 + uShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / 2,
                            uShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / -2,
                            uShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            uShapeProfileDef.FlangeWidth.value / -2,
                            uShapeProfileDef.Depth.value / 2
                            ));
                        placement = uShapeProfileDef.Position;
                    }
                    break;
                // An 8-point Z whose web is centred on the y axis. The bottom flange reaches x =
                // +FlangeWidth and the top flange reaches x = -FlangeWidth, so the total width is
                // twice FlangeWidth, which matches XDimension. Example FlangeWidth 60, Depth 200,
                // FlangeThickness 8, WebThickness 6 gives (3,100), (3,-92), (60,-92), (60,-100),
                // (-3,-100), (-3,92), (-60,92), (-60,100).
                case IfcObject.EntityTypeEnum.IfcZShapeProfileDef:
                    IIfcZShapeProfileDef zShapeProfileDef = geometryData.ExtrusionItem.Profile as IIfcZShapeProfileDef;
                    if (zShapeProfileDef != null)
                    {
                        geometryData.PolygonPointsIfc.Add(new Point(
                            zShapeProfileDef.WebThickness.value / 2,
                            zShapeProfileDef.Depth.value / 2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            zShapeProfileDef.WebThickness.value / 2,
                            zShapeProfileDef.Depth.value / -2 + zShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            zShapeProfileDef.FlangeWidth.value,
                            zShapeProfileDef.Depth.value / -2 + zShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            zShapeProfileDef.FlangeWidth.value,
                            zShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            zShapeProfileDef.WebThickness.value / -2,
                            zShapeProfileDef.Depth.value / -2
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            zShapeProfileDef.WebThickness.value / -2,
                            zShapeProfileDef.Depth.value / 2 - zShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            -zShapeProfileDef.FlangeWidth.value,
                            zShapeProfileDef.Depth.value / 2 - zShapeProfileDef.FlangeThickness.value
                            ));
                        geometryData.PolygonPointsIfc.Add(new Point(
                            -zShapeProfileDef.FlangeWidth.value,
                            zShapeProfileDef.Depth.value / 2
                            ));
                        placement = zShapeProfileDef.Position;
                    }
                    break;

                // Other profile types add no points, so the outline, the model-coordinate list and
                // the chamfer list all end up empty.
                default:
                    break;
            }

            // The profile's Position moves and rotates the outline inside its 2D frame. The y axis
            // is the x direction turned +90°, so RefDirection (0,1) gives xDir (0,1,0) and yDir
            // (-1,0,0).
            if (placement != null)
            {
                Point currentLocation = new Point(placement.Location.Coordinates[0].value, placement.Location.Coordinates[1].value, 0);
                // Without a RefDirection the x axis (1, 0) is meant.
                Vector xDir = placement.RefDirection == null ? new Vector(1, 0, 0) : new Vector(placement.RefDirection.DirectionRatios[0], placement.RefDirection.DirectionRatios[1], 0);
                Vector yDir = new Vector(-xDir.Y, xDir.X, 0);
                // Walls skip the profile placement and use an identity frame, because their points
                // above are already a 3D face.
                if (Tools.Tools.IsWall(geometryData.ElementType))
                {
                    currentLocation = new Point(0, 0, 0);
                    xDir = new Vector(1, 0, 0);
                    yDir = new Vector(0, 1, 0);
                }
                Matrix transformationMatrix = MatrixFactory.FromCoordinateSystem(new CoordinateSystem(currentLocation, xDir, yDir));
                // The points are changed in place and only X and Y are written back, so Z values
                // are kept.
                foreach (Point currentPoint in geometryData.PolygonPointsIfc)
                {
                    Point transformedPoint = transformationMatrix.Transform(currentPoint);
                    currentPoint.X = transformedPoint.X;
                    currentPoint.Y = transformedPoint.Y;
                }
            }

            // Scaling comes after placement, so the placement offset, which is in file units, is
            // scaled along with the points.
            foreach (Point point in geometryData.PolygonPointsIfc)
            {
                point.X = point.X * lengthFactor;
                point.Y = point.Y * lengthFactor;
                point.Z = point.Z * lengthFactor;
            }

            // The outline is converted to model coordinates with the AllExceptProfile flag. Walls
            // pass (1,1,1) because their points carry real Z values; other profiles pass (1,1,0).
            geometryData.PolygonPointsTS = transformationHandler.TransformPointListToTS(geometryData.PolygonPointsIfc, lengthFactor, IfcTransformationHandler.TransformationFlag.AllExceptProfile, Tools.Tools.IsWall(geometryData.ElementType) ? new Point(1, 1, 1) : new Point(1, 1, 0));
            // One zero chamfer per converted point keeps the chamfer list the same length as
            // PolygonPointsTS.
            geometryData.PolygonChamfers = new List<double>(Enumerable.Repeat<double>(0.0, geometryData.PolygonPointsTS.Count));
        }

        /// <summary>
        /// Maps the element type and profile type to a type string. The checks run in order and the
        /// first match wins, so a rectangle IFCBEAM is "beam" before any name test runs. Name tests
        /// use the lower-cased enum name, so for example IFCWALLSTANDARDCASE contains "wall" and
        /// becomes "panel".
        /// </summary>
        string GetObjectType(IfcObjectGeometryData geometryData)
        {
            IfcEntityType elementType = geometryData.ElementType;
            IfcObject.EntityTypeEnum profileEntityType = geometryData.ProfileEntityType;

            if (elementType == IfcEntityType.IFCBEAM && profileEntityType == IfcObject.EntityTypeEnum.IfcArbitraryShapeProfileDef)
            {
                return "slab";
            }
            if (elementType == IfcEntityType.IFCBEAM && profileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef)
            {
                return "beam";
            }
            if (elementType.ToString().ToLower().Contains("panel") || elementType.ToString().ToLower().Contains("wall"))
            {
                return "panel";
            }
            if (elementType.ToString().ToLower().Contains("footing"))
            {
                return "pad_footing";
            }
            // A slab element with a non-rectangle profile fails this test and falls through to the
            // later checks.
            if (elementType.ToString().ToLower().Contains("slab") && profileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef)
            {
                return "slab";
            }
            if (elementType.ToString().ToLower().Contains("column"))
            {
                return "column";
            }
            // Sectioned items are classified by curve segment count. Exactly one segment gives
            // "tapered". Any other count, zero included, gives "curvedbeam" for
            // IFCSECTIONEDSOLIDHORIZONTAL and "polybeam" otherwise.
            SectionedItemParameters sectionedItem = geometryData.ExtrusionItem as SectionedItemParameters;
            if (sectionedItem != null)
            {
                if (sectionedItem.Curve.Segments.Count != 1)
                {
                    if (geometryData.ExtrusionItem.IfcRepresentationItem.ifcType == IfcEntityType.IFCSECTIONEDSOLIDHORIZONTAL)
                        return "curvedbeam";
                    else
                        return "polybeam";
                }
                return "tapered";
            }
            return "beam";
        }

        /// <summary>
        /// Builds the slab outline as an axis-aligned rectangle centred on the start point in IFC
        /// units, and sets the start, end and polygon data in both IFC and model coordinates. It
        /// acts only on a "slab" with a rectangle profile and returns without changes otherwise.
        /// </summary>
        void SetParametricSlabPoints(string objectType, double lengthFactor, IfcObjectGeometryData objectGeometryData, IfcTransformationHandler transformationHandler)
        {
            if (objectGeometryData == null || transformationHandler == null)
            {
                return;
            }
            if (objectType != "slab" || objectGeometryData.ProfileEntityType != IfcObject.EntityTypeEnum.IfcRectangleProfileDef)
            {
                return;
            }

            Point ifcStartPoint = new Point();
            Point ifcEndPoint = new Point();
            IfcStartAndEndPointCalculator calculator = new IfcStartAndEndPointCalculator();
            calculator.GetParametricIfcStartAndEndPoint(objectGeometryData.ExtusionDirIfc, ref ifcStartPoint, ref ifcEndPoint);

            // A length factor of (near) zero becomes 1, so the divisions below do not divide by
            // zero.
            if (Math.Abs(lengthFactor) < 0.0000000001)
            {
                lengthFactor = 1;
            }

            // XDimension and YDimension were multiplied by the length factor earlier, so dividing
            // brings them back to IFC units. Example XDim 2, YDim 4, factor 1000 gives XDimension
            // 2000, YDimension 4000 and corners at start ±1 in x and ±2 in y.
            List<Point> polygonPoints = new List<Point>()
            { 
                new Point(ifcStartPoint.X - objectGeometryData.XDimension / lengthFactor / 2, ifcStartPoint.Y - objectGeometryData.YDimension / lengthFactor / 2, 0),
                new Point(ifcStartPoint.X + objectGeometryData.XDimension / lengthFactor / 2, ifcStartPoint.Y - objectGeometryData.YDimension / lengthFactor / 2, 0),
                new Point(ifcStartPoint.X + objectGeometryData.XDimension / lengthFactor / 2, ifcStartPoint.Y + objectGeometryData.YDimension / lengthFactor / 2, 0),
                new Point(ifcStartPoint.X - objectGeometryData.XDimension / lengthFactor / 2, ifcStartPoint.Y + objectGeometryData.YDimension / lengthFactor / 2, 0)
            };
            objectGeometryData.StartPointIfc = ifcStartPoint;
            objectGeometryData.EndPointIfc = ifcEndPoint;
            objectGeometryData.StartPointTS = transformationHandler.TransformPointTsGlobal(ifcStartPoint);
            objectGeometryData.EndPointTS = transformationHandler.TransformPointTsGlobal(ifcEndPoint);
            objectGeometryData.PolygonPointsIfc = polygonPoints;
            // The outline goes through the length-factor overload of the list conversion, while
            // the start and end points use the global point conversion.
            objectGeometryData.PolygonPointsTS = transformationHandler.TransformPointListToTS(polygonPoints, lengthFactor);
        }

        /// <summary>
        /// Computes the start and end points for beam-like, panel and roof-member objects, stores
        /// them in IFC and model coordinates, and then sets the top-flange handle flag unless
        /// multigeometry is set. The object type passes by ref because the panel branch writes it
        /// back.
        /// </summary>
        void SetStartAndEndPoint(ref IfcObjectGeometryData objectGeometryData, ref string objectType, IfcTransformationHandler transformationHandler, double lengthFactor, bool multigeometry)
        {
            if (objectGeometryData == null || transformationHandler == null)
            {
                return;
            }

            Point ifcStartPoint = new Point();
            Point ifcEndPoint = new Point();
            IfcStartAndEndPointCalculator calculator = new IfcStartAndEndPointCalculator();
            calculator.GetParametricIfcStartAndEndPoint(objectGeometryData.ExtusionDirIfc, ref ifcStartPoint, ref ifcEndPoint);                 //sets a vertical start & end point, it is modified in the following

            // Panel thickness is the profile's XDim times the length factor. Example XDim 0.2 with
            // factor 1000 gives 200. It is passed to the calculator, which moves both points.
            if (objectGeometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef && (objectType == "wall" || objectType == "panel"))
            {
                objectType = "panel";       // IfcRectangleProfileDef is a slab in model, but it is wall/panel in IfcFile
                double wallThickness = objectGeometryData.XDimension;
                if (objectGeometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef || objectGeometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcRectangleHollowProfileDef)
                {
                    wallThickness = ((IIfcRectangleProfileDef)objectGeometryData.ExtrusionItem.Profile).XDim.value * lengthFactor;
                }
                calculator.CalculateParametricPanelStartAndEndPoint(wallThickness, ref ifcStartPoint, ref ifcEndPoint);
                objectGeometryData.ExtusionDirIfc = new Vector(ifcEndPoint - ifcStartPoint);        // IfcStartAndEndPointCalculator.CalculateParametricPanelStartAndEndPoint(double wallThickness, ref Point startPoint, ref Point endPoint) changes ifcStartPoint, ifcEndPoint, which causes inconsistency with ifcEndPoint and objectGeometryData.ExtusionDirIfc, so ExtusionDir is additionally modified
            }
            
            // An IFCMEMBER with a rectangle profile classed as "beam" is treated as a roof beam.
            // Its thickness (XDim) and extrusion length are both scaled before the calculator
            // moves the points, and the extrusion direction is recomputed from the moved points.
            if (objectGeometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef && objectGeometryData.ElementType == IfcEntityType.IFCMEMBER && objectType == "beam")  // if its a roof beam
            {
                double roofBeamThickness = ((IIfcRectangleProfileDef)objectGeometryData.ExtrusionItem.Profile).XDim.value * lengthFactor;
                calculator.CalculateParametricRoofBeamStartAndEndPoint(roofBeamThickness, objectGeometryData.ExtrusionItem.ExtrusionLength.value * lengthFactor, ref ifcStartPoint, ref ifcEndPoint);
                objectGeometryData.ExtusionDirIfc = new Vector(ifcEndPoint - ifcStartPoint); 
            }

            // The IFC pair is stored before the sectioned shift below, so for single-segment
            // sectioned items the IFC and model-coordinate pairs describe different positions.
            objectGeometryData.StartPointIfc = ifcStartPoint;
            objectGeometryData.EndPointIfc = ifcEndPoint;
            
            SectionedItemParameters sectionedItem = objectGeometryData.ExtrusionItem as SectionedItemParameters;
            // Both points move back by the start-to-end vector, so the old start becomes the new
            // end. Example start (0,0,0), end (0,0,3000) gives (0,0,-3000) and (0,0,0).
            if (sectionedItem != null && sectionedItem.Curve.Segments.Count == 1)
            {
                Vector reverseVector = ifcEndPoint - ifcStartPoint;
                ifcStartPoint = ifcStartPoint - reverseVector;
                ifcEndPoint = ifcEndPoint - reverseVector;
            }
            objectGeometryData.StartPointTS = transformationHandler.TransformPointTsGlobal(ifcStartPoint);
            objectGeometryData.EndPointTS = transformationHandler.TransformPointTsGlobal(ifcEndPoint);

            // With multigeometry set, TopFlangeHandlePoint keeps whatever value it had, which
            // GetPosition then reads.
            if (!multigeometry)
            {
                SetFlagHandlePointsToTopFlange(objectGeometryData, objectType);
            }
        }
        
        // Flag logic for straight beams where Tekla identifies start and end point from Axis 
        void SetFlagHandlePointsToTopFlange(IfcObjectGeometryData objectGeometryData, string objectType)
        {
            // Openings and null data leave TopFlangeHandlePoint unchanged.
            if (objectGeometryData == null || objectGeometryData.IsOpeningElement)
            {
                return;
            }
            IfcObject.EntityTypeEnum profileEntityType = objectGeometryData.ProfileEntityType;
            // Only I, U and rectangle profiles that are not wall or panel types get the handle
            // flag. Its value comes from HandlePointSetter using the scaled X and Y dimensions set
            // earlier.
            if(profileEntityType == IfcObject.EntityTypeEnum.IfcIShapeProfileDef ||
                profileEntityType == IfcObject.EntityTypeEnum.IfcUShapeProfileDef ||
                profileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef)
            {
                if(objectType != "wall" && objectType != "panel")
                {
                    objectGeometryData.TopFlangeHandlePoint = HandlePointSetter.TrySetHandlePointsToTopFlange(objectGeometryData, HandlePointSetter.ProfileType.ParametricProfile, objectGeometryData.XDimension, objectGeometryData.YDimension);
                }
            }            
        }

        /// <summary>
        /// Writes the profile's width and depth, times the length factor, into XDimension and
        /// YDimension. Later steps read these values in model units. Hollow rectangles and hollow
        /// circles are read through their solid base interfaces. Other profile types leave both
        /// values unchanged.
        /// </summary>
        void SetXandYDimensions(ref IfcObjectGeometryData ifcObjectGeometryData, double lengthFactor)
        {
            if (ifcObjectGeometryData == null)
            {
                return;
            }
            switch (ifcObjectGeometryData.ProfileEntityType)
            {
                case IfcObject.EntityTypeEnum.IfcRectangleProfileDef:
                case IfcObject.EntityTypeEnum.IfcRectangleHollowProfileDef:
                    // Columns, members and coverings with rectangle profiles use YDim as X and the
                    // extrusion length as Y. Example YDim 0.4, length 3, factor 1000 gives 400 and
                    // 3000.
                    if (ifcObjectGeometryData.ElementType == IfcEntityType.IFCCOLUMN || ifcObjectGeometryData.ElementType == IfcEntityType.IFCMEMBER || ifcObjectGeometryData.ElementType == IfcEntityType.IFCCOVERING)
                    {
                        ifcObjectGeometryData.XDimension = ((IIfcRectangleProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).YDim.value * lengthFactor;
                        ifcObjectGeometryData.YDimension = ifcObjectGeometryData.ExtrusionItem.ExtrusionLength.value * lengthFactor;
                    }
                    else
                    {
                        ifcObjectGeometryData.XDimension = ((IIfcRectangleProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).XDim.value * lengthFactor;
                        ifcObjectGeometryData.YDimension = ((IIfcRectangleProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).YDim.value * lengthFactor;
                    }
                    break;
                case IfcObject.EntityTypeEnum.IfcCircleProfileDef:
                case IfcObject.EntityTypeEnum.IfcCircleHollowProfileDef:
                    // A circle's X and Y are both its diameter. Example radius 0.15 with factor
                    // 1000 gives 300.
                    ifcObjectGeometryData.XDimension = ((IIfcCircleProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Radius.value * 2 * lengthFactor;
                    ifcObjectGeometryData.YDimension = ifcObjectGeometryData.XDimension;
                    break;
                case IfcObject.EntityTypeEnum.IfcCShapeProfileDef:
                    ifcObjectGeometryData.XDimension = ((IIfcCShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Width.value * lengthFactor;
                    ifcObjectGeometryData.YDimension = ((IIfcCShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Depth.value * lengthFactor;
                    break;
                case IfcObject.EntityTypeEnum.IfcIShapeProfileDef:
                    ifcObjectGeometryData.XDimension = ((IIfcIShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).OverallWidth.value * lengthFactor;
                    ifcObjectGeometryData.YDimension = ((IIfcIShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).OverallDepth.value * lengthFactor;
                    break;
                case IfcObject.EntityTypeEnum.IfcLShapeProfileDef:
                    ifcObjectGeometryData.XDimension = ((IIfcLShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Width.value * lengthFactor;
                    ifcObjectGeometryData.YDimension = ((IIfcLShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Depth.value * lengthFactor;
                    break;
                case IfcObject.EntityTypeEnum.IfcTShapeProfileDef:
                    ifcObjectGeometryData.XDimension = ((IIfcTShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).FlangeWidth.value * lengthFactor;
                    ifcObjectGeometryData.YDimension = ((IIfcTShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Depth.value * lengthFactor;
                    break;
                case IfcObject.EntityTypeEnum.IfcUShapeProfileDef:
                    ifcObjectGeometryData.XDimension = ((IIfcUShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).FlangeWidth.value * lengthFactor;
                    ifcObjectGeometryData.YDimension = ((IIfcUShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Depth.value * lengthFactor;
                    break;
                case IfcObject.EntityTypeEnum.IfcZShapeProfileDef:
                    // Twice FlangeWidth, because the Z outline runs from -FlangeWidth to
                    // +FlangeWidth.
                    ifcObjectGeometryData.XDimension = ((IIfcZShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).FlangeWidth.value * 2 * lengthFactor;
                    ifcObjectGeometryData.YDimension = ((IIfcZShapeProfileDef)ifcObjectGeometryData.ExtrusionItem.Profile).Depth.value * lengthFactor;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses plane, rotation and depth from the stored object type and directions. Wall and
        /// panel types, slabs and all other types each get their own rules. Openings with a wall or
        /// panel type skip the first rule and get the general rules.
        /// </summary>
        InternalPosition GetPosition(IfcObjectGeometryData objectGeometryData)
        {
            InternalPosition objectPosition = new InternalPosition();
            if ((objectGeometryData.ObjectType == "wall" || objectGeometryData.ObjectType == "panel") && !objectGeometryData.IsOpeningElement)
            {
                objectPosition.Plane = InternalPosition.PlaneEnum.Left;
                objectPosition.Rotation = InternalPosition.RotationEnum.Front;
                objectPosition.Depth = InternalPosition.DepthEnum.Middle;
                return objectPosition;
            }
            if (objectGeometryData.ObjectType == "slab")
            {
                objectPosition.Plane = InternalPosition.PlaneEnum.Middle;
                objectPosition.Rotation = InternalPosition.RotationEnum.Top;
                // The slab depth depends on whether the extrusion points along XDirIfc × YDirIfc.
                // Example x (1,0,0), y (0,1,0) gives (0,0,1): an extrusion of (0,0,1) is at angle
                // 0, giving Behind, and (0,0,-1) is at π, giving Infront. Exactly 90° also gives
                // Infront.
                Vector crossProduct = objectGeometryData.XDirIfc.Cross(objectGeometryData.YDirIfc);
                if (crossProduct.GetAngleBetween(objectGeometryData.ExtusionDirIfc) < Math.PI / 2)
                {   // 90 degrees
                    objectPosition.Depth = InternalPosition.DepthEnum.Behind;
                }
                else
                {
                    objectPosition.Depth = InternalPosition.DepthEnum.Infront;
                }
                return objectPosition;
            }
            
            // Objects with the top-flange flag sit on their topmost or bottom plane, depending on
            // whether their model y direction points up (Z ≥ 0, including 0) or down.
            if (objectGeometryData.TopFlangeHandlePoint)
                objectPosition.Plane = objectGeometryData.YDirTS.Z >= 0 ? InternalPosition.PlaneEnum.Topmost : InternalPosition.PlaneEnum.Bottom;
            else   
                objectPosition.Plane = InternalPosition.PlaneEnum.Middle;

            objectPosition.Rotation = InternalPosition.RotationEnum.Front;
            SectionedItemParameters sectionedItem = objectGeometryData.ExtrusionItem as SectionedItemParameters;
            // Single-segment sectioned items, which were shifted earlier, are rotated Top or Below
            // using the same Z ≥ 0 test. All other items keep Front.
            if (sectionedItem != null && sectionedItem.Curve.Segments.Count == 1)
                objectPosition.Rotation = objectGeometryData.YDirTS.Z >= 0 ? InternalPosition.RotationEnum.Top : InternalPosition.RotationEnum.Below;
            
            objectPosition.Depth = InternalPosition.DepthEnum.Middle;
            return objectPosition;
        }
        #endregion
    }
}
