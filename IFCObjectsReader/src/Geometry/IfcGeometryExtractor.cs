/*
 * Turns an IFC element set into geometry entries on an IfcObject, then fills in their faces,
 * profile geometry, placement and polybeam data. SetElementSetData must run first: it rebuilds
 * ObjectDataList by calling SetIfcProductData for the host element and then for each opening,
 * stamps the host's application name on every entry and sets the reference type of the first
 * entry. ExtractGeometry then walks that list. Openings described only by a bounding box get brep
 * faces mapped into the global system, while other entries get an extrusion vector, axes and
 * profile geometry from the arbitrary or parametric setters. When two or more solid beam segments
 * meet at shared cut planes, they are merged into the first solid entry as one polybeam with joint
 * points, chamfers and the remaining outer cuts, and opening father indices are remapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IFCObjectsReader.Data;
using IFCObjectsReader.Tools;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;
using Point = Tekla.Structures.Geometry3d.Point;

namespace IFCObjectsReader.Geometry
{
    public partial class IfcGeometryExtractor
    {
        /// <summary>
        /// Distance under which two cut-plane origins count as the same joint, in the coordinates
        /// stored in the IFC plane positions; VectorIsLongerThan squares it, so 0.001 becomes a
        /// squared limit of 0.000001.
        /// </summary>
        private const double Tolerance = 0.001;

        /// <summary>
        /// Always starts from a new ObjectDataList, so entries from an earlier call are dropped.
        /// Openings are processed only when the host succeeds, so a failing host can leave the list
        /// empty. Returns false only for a missing set or element; a host that yields no entries
        /// still returns true.
        /// </summary>
        public bool SetElementSetData(IfcElementSet elementSet, IfcObject ifcObject)
        {
            if (elementSet == null || elementSet.IfcElement == null)
            {
                return false;
            }

            ifcObject.ObjectDataList = new List<IfcObjectGeometryData>();

            // Read from the host element and stamped afterwards onto every entry, so opening
            // entries carry the host's application name rather than their own.
            string applicationName = GetApplicationName(elementSet.IfcElement);
            if (SetIfcProductData(ifcObject, elementSet.IfcElement))
            {
                // The result for each opening is ignored, so one failing opening does not stop the
                // others or change the return value.
                foreach (IIfcFeatureElementSubtraction openingElement in elementSet.RelatedOpeningElements)
                {
                    SetIfcProductData(ifcObject, openingElement);
                }

                foreach (IfcObjectGeometryData ifcObjectGeometryData in ifcObject.ObjectDataList)
                {
                    ifcObjectGeometryData.ApplicationFullName = applicationName;
                }
            }

            // Only the first entry gets a reference type, when the host gave one.
            if (ifcObject.ObjectDataList.Count > 0)
            {
                SetRefType(ifcObject);
            }

            return true;
        }

        /// <summary>
        /// Precondition: SetElementSetData has filled ObjectDataList. Returns true only when at
        /// least one entry went through TrySetGeometryData successfully. A failure in any entry, or
        /// a bounding-box opening without a representation item, returns false at once and skips
        /// the polybeam steps below.
        /// </summary>
        public bool ExtractGeometry(IfcObject ifcObject)
        {
            if (ifcObject.ObjectDataList == null || ifcObject.ObjectDataList.Count <= 0)
            {
                return false;
            }

            bool objectIsCreated = false;

            var multigeometry = false;
            // The flag is handed to every geometry setter and also gates the segmented polybeam
            // merge after the loop.
            if (IsMultiGeometry(ifcObject))
            {
                multigeometry = true;
            }

            foreach (IfcObjectGeometryData geometryData in ifcObject.ObjectDataList)
            {
                // If object is bounding box def and is an opening then extract the brep faces from the Representation
                var transformations = new IfcTransformationHandler();
                // Faces already filled by GetBrepData keep this branch from running again. A
                // missing representation item aborts the whole extraction rather than skipping one
                // entry.
                if ((geometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef) && (geometryData.IsOpeningElement) && (geometryData.BrepFaces.Count == 0))
                {
                    if (geometryData.ExtrusionItem.IfcRepresentationItem == null)
                    {
                        return false;
                    }

                    SetBrepHashAndTransformFacesToGlobal(geometryData, geometryData.ExtrusionItem.IfcRepresentationItem, ifcObject);
                }
                else if ((ifcObject.ObjectDataList[0].ProfileEntityType != IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef) &&
                         (geometryData.ExtrusionItem != null))
                {
                    // The branch tests the first entry's profile type, not the current one. When
                    // the host itself is a bounding-box entry, no entry gets extruded geometry and
                    // the method returns false even if opening faces were read. Entries without an
                    // ExtrusionItem fall through both branches untouched.
                    transformations.SetAllTransformations(geometryData.ExtrusionItem, 0, ifcObject.LengthFactor);

                    // A failing entry ends extraction with false; entries after it are not
                    // processed.
                    if (TrySetGeometryData(geometryData, ifcObject, transformations, multigeometry))
                    {
                        objectIsCreated = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Runs after the loop, so the merge reads each segment's TS points as they were left
            // by the geometry setters.
            if (multigeometry && IfcObjectIsSegmentedPolybeam(ifcObject))
            {
                ExtractSegmentedPolyBeamPoints(ifcObject);
            }

            // After a merge, the first entry may have just become "polybeam". Its profile rotation
            // is reworked unless its item is a boolean clipping result.
            if (ifcObject.ObjectDataList.Any() && ifcObject.ObjectDataList.First().ObjectType=="polybeam")
            {
                if(ifcObject.ObjectDataList.First().ExtrusionItem.IfcRepresentationItem.ifcType != IfcType.IfcBooleanClippingResult) //if not boolean
                    SetCorrectProfileRotationForPolybeam(ifcObject);
            }

            return objectIsCreated;
        }

        /// <summary>
        /// Reads faces from the product's representations into the given entry in the order Brep,
        /// SurfaceModel, Mapped. Each match replaces BrepFaces, so when several kinds are present,
        /// the last one found wins. Only the first representation of each kind is used, and only
        /// its first item.
        /// </summary>
        public void GetBrepData(IIfcProduct ifcProduct, IfcObject ifcObject, IfcObjectGeometryData boundingBoxGeometryData)
        {
            if (ifcProduct.Representation.Representations.Count > 0)
            {
                if (ifcProduct.Representation.Representations.Count(rep => rep.RepresentationType.value == Tools.Constants.BrepRepresentation) > 0)
                {
                    var representation = ifcProduct.Representation.Representations.First(rep => rep.RepresentationType.value == Tools.Constants.BrepRepresentation);

                    if (representation.Items.Count > 0)
                    {
                        // Not a Mapped Brep Item but a Simple Brep Item. Easier to handle
                        SetBrepHashAndTransformFacesToGlobal(boundingBoxGeometryData, representation.Items[0], ifcObject);
                    }
                }
            }

            if (ifcProduct.Representation.Representations.Count > 0)
            {
                if (ifcProduct.Representation.Representations.Count(rep => rep.RepresentationType.value == Tools.Constants.SurfaceModelRepresentation) > 0)
                {
                    var representation =ifcProduct.Representation.Representations.First(rep => rep.RepresentationType.value == Tools.Constants.SurfaceModelRepresentation);

                    if (representation.Items.Count > 0)
                    {
                        // Not a Mapped Brep Item but a Simple Brep Item. Easier to handle
                        SetBrepHashAndTransformFacesToGlobal(boundingBoxGeometryData, representation.Items[0], ifcObject);
                    }

                }
            }

            if (ifcProduct.Representation.Representations.Count > 0)
            {
                if (ifcProduct.Representation.Representations.Count(rep => rep.RepresentationType.value == Tools.Constants.MappedRepresentation) > 0)
                {
                    var representation = ifcProduct.Representation.Representations.First(rep => rep.RepresentationType.value == Tools.Constants.MappedRepresentation);

                    if (representation.Items.Count > 0)
                    {
                        // Nested mapped items are followed down to a non-mapped item. When that
                        // item is not a faceted brep, the cast gives null, GetBrepFaces returns an
                        // empty list and BrepFaces is set to no faces.
                        var fBrepItem = GetMappedBrepRepresentationItem(representation.Items[0]) as IIfcFacetedBrep;
                        SetBrepHashAndTransformFacesToGlobal(boundingBoxGeometryData, fBrepItem, ifcObject);
                    } 
                }

            }

            // Opening products are marked as cuts of the first entry (index 0) and identified by
            // their GlobalId, which is the same rule SetExtrusionItemData applies to element-level
            // openings.
            if (ifcProduct.ifcType == IfcType.IfcOpeningElement)
            {
                boundingBoxGeometryData.IsOpeningElement = true;
                boundingBoxGeometryData.FatherIndex = 0;
                boundingBoxGeometryData.CutId = ifcProduct.GlobalId.value;
            }
        }

        /// <summary>
        /// Collects the cut planes of all solid "beam" entries and drops those that form joints
        /// between consecutive beams, which leaves the outer cuts of the merged polybeam. Example:
        /// beams A{a1,a2}, B{b1,b2}, C{c1,c2}, with a2 meeting b1 and b2 meeting c1, give matched
        /// {a2,b1,b2,c1} and return {a1,c2}. Only one joint pair per neighbouring pair is removed.
        /// Polybeam, curved and arbitrary entries contribute no cuts.
        /// </summary>
        private static List<IfcCutPlane> GetPolybeamCuts(IfcObject ifcObject)
        {
            var beams = ifcObject.ObjectDataList.FindAll(objectData => objectData.ObjectType == "beam" && !objectData.IsOpeningElement);
            Tuple<IfcCutPlane, IfcCutPlane> matchedCutPlanes = null;
            var allCutPlanes = beams.SelectMany(beam => beam.CutPlanes).ToList();
            var matchedPlane = new HashSet<IfcCutPlane>();

            for (int i = 0; i < beams.Count - 1; i++)
            {
                var beam = beams[i];
                var nextBeam = beams[i + 1];
                // Overwritten on every step, so after the loop it holds the last pair's result
                // only, which may be null.
                matchedCutPlanes = MatchCutPlanes(beam, nextBeam);
                if (matchedCutPlanes != null)
                {
                    beam.CutPlanes.Where(cutPlane => cutPlane == matchedCutPlanes.Item1).ToList().
                         ForEach(plane => { matchedPlane.Add(plane); });
                    nextBeam.CutPlanes.Where(cutPlane => cutPlane == matchedCutPlanes.Item2).ToList().
                             ForEach(plane => { matchedPlane.Add(plane); });
                }
            }

            if (matchedCutPlanes != null)
            {
                // Item2 comes from the last pair, whose next beam is beams.Last().
                beams.Last().CutPlanes.Where(cutPlane => cutPlane == matchedCutPlanes.Item2).ToList().
                      ForEach(plane => { matchedPlane.Add(plane); });
            }


            // Except uses set semantics, so repeated planes also appear at most once in the
            // result.
            return allCutPlanes.Except(matchedPlane).ToList();
        }

        /// <summary>
        /// Returns the first pair, scanning this segment's cuts and then the next segment's, whose
        /// base-plane origins lie within Tolerance. Only origins are compared, not plane normals.
        /// Cuts whose base surface is not an IIfcPlane are skipped. Coordinates are read as stored,
        /// without LengthFactor. Null means the two segments share no joint.
        /// </summary>
        private static Tuple<IfcCutPlane, IfcCutPlane> MatchCutPlanes(IfcObjectGeometryData segment, IfcObjectGeometryData nextSegment)
        {
            foreach (var cutPlane in segment.CutPlanes)
            {
                var basePlane0 = cutPlane.Source.BaseSurface as IIfcPlane;

                foreach (var nextCutPlane in nextSegment.CutPlanes)
                {
                    var baseplane1 = nextCutPlane.Source.BaseSurface as IIfcPlane;
                    if (basePlane0 != null && baseplane1 != null)
                    {
                        var cutPlaneOrigin = new Point(basePlane0.Position.Location.Coordinates[0].value, basePlane0.Position.Location.Coordinates[1].value,
                                                       basePlane0.Position.Location.Coordinates[2].value);
                        // Example: origins (1000,0,0) and (1000,0,0.0005) differ by 0.0005; the
                        // squared value 2.5e-7 is not above 1e-6, so the planes match.
                        if (!VectorIsLongerThan(new Vector(new Point(baseplane1.Position.Location.Coordinates[0].value,
                                                                     baseplane1.Position.Location.Coordinates[1].value,
                                                                     baseplane1.Position.Location.Coordinates[2].value) - cutPlaneOrigin), Tolerance))
                        {
                            return new Tuple<IfcCutPlane, IfcCutPlane>(cutPlane, nextCutPlane); 
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True for a non-opening entry of any type other than the four beam kinds; a single such
        /// entry rules out polybeam merging.
        /// </summary>
        private static bool ObjectIsSolidNonBeam(IfcObjectGeometryData objectData)
        {
                return objectData.ObjectType != "beam" &&
                       objectData.ObjectType != "polybeam" &&
                       objectData.ObjectType != "curvedbeam" &&
                       objectData.ObjectType != "arbitrary" &&
                       !objectData.IsOpeningElement;
        }

        private static bool ObjectIsSolidBeam(IfcObjectGeometryData objectData)
        {
                return (objectData.ObjectType == "beam" ||
                       objectData.ObjectType == "polybeam" ||
                       objectData.ObjectType == "curvedbeam" ||
                       objectData.ObjectType == "arbitrary") && !objectData.IsOpeningElement;
        }

        /// <summary>
        /// Straight pieces for the merge are "beam" and "arbitrary"; unlike the neighbouring
        /// checks, this one ignores IsOpeningElement.
        /// </summary>
        private static bool ObjectIsStraightBeam(IfcObjectGeometryData objectData)
        {
            return objectData.ObjectType == "beam" || objectData.ObjectType == "arbitrary";
        }

        private static bool ObjectIsSolidPolybeam(IfcObjectGeometryData objectData)
        {
            return (objectData.ObjectType == "polybeam" || objectData.ObjectType == "curvedbeam") &&
                   !objectData.IsOpeningElement;
        }

        /// <summary>
        /// Quick rejection before any cut-plane matching. It needs at least two entries, no solid
        /// non-beam entry and at least two solid beam entries; openings may appear in any number.
        /// </summary>
        private static bool IfcSegmentedPolybeamPreliminaryCheck(List<IfcObjectGeometryData> objectDataList)
        {
            if (objectDataList.Count < 2)
            {
                return false;
            }
            if (objectDataList.Any(ObjectIsSolidNonBeam))
            {
                return false;
            }

            // check if only has one solid beam
            if (objectDataList.FindAll(ObjectIsSolidBeam).Count < 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An existing solid polybeam or curved beam entry accepts the object without any cut-plane
        /// checks. Otherwise, each consecutive pair of solid beams must share a joint plane. A
        /// middle segment needs at least two cuts, one per neighbour, while the first and last
        /// segments need at least one each. Example: three beams with 1, 2, 1 cuts pass the counts;
        /// 1, 1, 1 fails at i = 1.
        /// </summary>
        private static bool IfcObjectIsSegmentedPolybeam(IfcObject ifcObject)
        {
            if (!IfcSegmentedPolybeamPreliminaryCheck(ifcObject.ObjectDataList))
            {
                return false;
            }

            if (ifcObject.ObjectDataList.Any(ObjectIsSolidPolybeam))
            {
                return true;
            }

            var segments = ifcObject.ObjectDataList.FindAll(ObjectIsSolidBeam);
            for (int i = 0; i < segments.Count - 1; i++)
            {
                var segment = segments[i];
                var nextSegment = segments[i + 1];

                if ((i != 0 && segment.CutPlanes.Count < 2)
                    || segment.CutPlanes.Count == 0
                    || nextSegment.CutPlanes.Count == 0)
                {
                    return false;
                }

                if (MatchCutPlanes(segment, nextSegment) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares squared lengths, so no square root is needed; a vector exactly as long as the
        /// limit does not count as longer.
        /// </summary>
        private static bool VectorIsLongerThan(Vector vector, double length)
        {
            return vector.Dot(vector) > length * length;
        }

        /// <summary>
        /// Collapses all solid segments into the first solid entry. The point list starts with that
        /// entry's start point, each pair of segments adds its joint points and the last segment
        /// adds its end, with one chamfer value per point. Example: beams (0,0,0)-(1000,0,0) and
        /// (1000,0,0)-(1000,500,0) give (0,0,0), (1000,0,0), (1000,500,0). After reversing, the
        /// order is (1000,500,0), (1000,0,0), (0,0,0).
        /// </summary>
        private static void ExtractSegmentedPolyBeamPoints(IfcObject ifcObject)
        {
            if (ifcObject.ObjectDataList.Count < 2)
            {
                return;
            }

            // Keeps list order. The segmented-polybeam checks that gate this call require at least
            // two solid beams, so solidParts has at least two entries.
            var solidParts = ifcObject.ObjectDataList.Where(o => !o.IsOpeningElement).ToList();

            IfcObjectGeometryData segment0 = solidParts[0];
            var polybeamPoints = new List<Point>();
            var polyBeamChamfers = new List<double>();
            polybeamPoints.Add(segment0.StartPointTS);
            polyBeamChamfers.Add(0);

            // Extract and move cuts to closest segment and dictionary
            var polybeamCuts = GetPolybeamCuts(ifcObject);
            // The first segment's own cuts are replaced by the outer cuts of all beams, so the
            // joint planes no longer appear on any entry.
            segment0.CutPlanes = polybeamCuts;

            var polybeamSegments = new List<IfcObjectGeometryData>();

            // Snapshot of the list taken before segments are removed, so opening FatherIndex
            // values, which point into the old list, can be translated afterwards.
            var oldOpeningFathersIndices = new Dictionary<int, IfcObjectGeometryData>();
            for (int i = 0; i < ifcObject.ObjectDataList.Count; i++)
            {
                oldOpeningFathersIndices.Add(i, ifcObject.ObjectDataList[i]);
            }

            for (int i = 0; i < solidParts.Count - 1; i++)
            {
                var segment = solidParts[i];
                var nextSegment = solidParts[i + 1];
                // Joint points come from each pair rather than from one segment, because two
                // straight segments meet at the crossing of their axes.
                var segmentPointsAndChamfers = GetPolybeamPointsAndChamfersFromSegments(segment, nextSegment);
                polybeamPoints.AddRange(segmentPointsAndChamfers.Item1);
                polyBeamChamfers.AddRange(segmentPointsAndChamfers.Item2);
                // Every solid part after the first is collected here and removed below.
                polybeamSegments.Add(nextSegment);
            }

            // The last segment must be added too
            var lastSegmentPointsAndChamfers = GetPolybeamPointsAndChamfersForLastSegment(solidParts.Last(), polybeamSegments);
            polybeamPoints.AddRange(lastSegmentPointsAndChamfers.Item1);
            polyBeamChamfers.AddRange(lastSegmentPointsAndChamfers.Item2);

            // Remove segments from ifcObject list, since their geometry data has been merged into the first segment
            foreach (var polybeamSegment in polybeamSegments)
            {
                // Afterwards only segment0 and the opening entries remain in the list.
                ifcObject.ObjectDataList.Remove(polybeamSegment);
            }

            foreach (var openingSegment in ifcObject.ObjectDataList.Where(part => part.IsOpeningElement))
            {
                // Looks up the father entry by its old index and takes its new position. Example:
                // in [S0,S1,O], a FatherIndex of 0 stays 0; with a FatherIndex of 1, the father S1
                // was removed, so IndexOf gives -1.
                openingSegment.FatherIndex = ifcObject.ObjectDataList.IndexOf(oldOpeningFathersIndices[openingSegment.FatherIndex]);
            }

            segment0.ObjectType = "polybeam";

            // Runs after all points are collected, since joint points from neighbouring segments
            // can coincide.
            var pointsAndChamfers = RemoveDuplicatePointsAndChamfers(polybeamPoints, polyBeamChamfers);
            segment0.PolyBeamPointsTS = pointsAndChamfers.Item1;
            segment0.PolyBeamChanfersTS = pointsAndChamfers.Item2;
            // reverse it so the points order is the same that Tekla shows in the modeler
            segment0.PolyBeamPointsTS.Reverse();
            segment0.PolyBeamChanfersTS.Reverse();
        }

        /// <summary>
        /// This removes the duplicate points and chamfers, generated by ifcs with multiple profiles at the same place.
        /// Solids used in Tekla Structures only allow one.
        /// </summary>
        private static Tuple<List<Point>, List<double>> RemoveDuplicatePointsAndChamfers(List<Point> polybeamPoints, List<double> polybeamChamfers)
        {
            // Only consecutive repeats are dropped: each point is compared with the last kept
            // point, and a kept point keeps the chamfer at its own index. Example: [P0,P1,P1,P2]
            // with chamfers [0,5,7,0] gives [P0,P1,P2] and [0,5,0]. Expects two lists of equal
            // length with at least one point, since First throws on an empty list.
            var listTuple = new Tuple<List<Point>, List<double>>(new List<Point>(), new List<double>());
            listTuple.Item1.Add(polybeamPoints.First());
            listTuple.Item2.Add(polybeamChamfers.First());

            var previousPoint = polybeamPoints.First();

            for (int i = 1; i < polybeamPoints.Count; i++)
            {
                if (!Tools.Tools.IsSamePoint(previousPoint, polybeamPoints[i]))
                {
                    listTuple.Item1.Add(polybeamPoints[i]);
                    listTuple.Item2.Add(polybeamChamfers[i]);
                    previousPoint = polybeamPoints[i];
                }
            }

            return listTuple;
        }

        /// <summary>
        /// Copies a polybeam segment's points. Chamfers are copied only when their count matches
        /// the point count; otherwise one zero per point keeps the two lists aligned. Example: 4
        /// points with 3 chamfers give 4 zeros.
        /// </summary>
        private static Tuple<List<Point>, List<double>> GetPolybeamPointsAndChamfersFromPolybeamSegment(IfcObjectGeometryData segment0)
        {
            var polybeamPointAndChamfers = new Tuple<List<Point>, List<double>>(new List<Point>(), new List<double>());

            polybeamPointAndChamfers.Item1.AddRange(segment0.PolyBeamPointsTS);

            var chamfers = segment0.PolyBeamChanfersTS.Count != segment0.PolyBeamPointsTS.Count
                ? segment0.PolyBeamPointsTS.Select(p => 0.0)
                : segment0.PolyBeamChanfersTS;
            polybeamPointAndChamfers.Item2.AddRange(chamfers);

            return polybeamPointAndChamfers;
        }

        /// <summary>
        /// Points contributed at the joint between two consecutive segments. Two straight segments
        /// give the crossing of their infinite lines. A straight segment followed by a polybeam or
        /// curved one gives the next segment's start point. A polybeam or curved first segment
        /// gives all of its own points. Any other combination adds nothing.
        /// </summary>
        private static Tuple<List<Point>, List<double>> GetPolybeamPointsAndChamfersFromSegments(IfcObjectGeometryData segment0, IfcObjectGeometryData segment1)
        {
            var polybeamPointAndChamfers = new Tuple<List<Point>, List<double>>(new List<Point>(), new List<double>());

            // If segment0 is straight, the last point of the segment must be the intersection of the two segments
            if (ObjectIsStraightBeam(segment0) && ObjectIsStraightBeam(segment1))
            {
                Line line0 = new Line(segment0.StartPointTS, segment0.EndPointTS);
                Line line1 = new Line(segment1.StartPointTS, segment1.EndPointTS);
                // LineToLine gives the shortest segment between the two lines, and Point1 lies on
                // line0. When it returns null, no joint point is added for this pair.
                LineSegment ls = Intersection.LineToLine(line0, line1);
                if (ls != null)
                {
                    Point intersection = ls.Point1;
                    polybeamPointAndChamfers.Item1.Add(intersection);
                    polybeamPointAndChamfers.Item2.Add(0);
                }
            }
            else if ((ObjectIsStraightBeam(segment0) && segment1.ObjectType == "polybeam") ||
                     (ObjectIsStraightBeam(segment0) && segment1.ObjectType == "curvedbeam"))
            {
                polybeamPointAndChamfers.Item1.Add(segment1.StartPointTS);
                polybeamPointAndChamfers.Item2.Add(0);
            }
            else if (segment0.ObjectType == "polybeam" || segment0.ObjectType == "curvedbeam")
            {
                polybeamPointAndChamfers = GetPolybeamPointsAndChamfersFromPolybeamSegment(segment0);
            }
            return polybeamPointAndChamfers;
        }

        /// <summary>
        /// The last segment is never the first member of a pair, so its points are added here: the
        /// end point of a straight segment, or all points of a polybeam or curved one.
        /// </summary>
        private static Tuple<List<Point>, List<double>> GetPolybeamPointsAndChamfersForLastSegment(IfcObjectGeometryData segment,
                                                                                                   List<IfcObjectGeometryData> polybeamSegments)
        {
            var polybeamPointAndChamfers = new Tuple<List<Point>, List<double>>(new List<Point>(), new List<double>());

            if (ObjectIsStraightBeam(segment))
            {
                polybeamPointAndChamfers.Item1.Add(segment.EndPointTS);
                polybeamPointAndChamfers.Item2.Add(0);
            }
            else if (segment.ObjectType == "polybeam" || segment.ObjectType == "curvedbeam")
            {
                polybeamPointAndChamfers = GetPolybeamPointsAndChamfersFromPolybeamSegment(segment);
            }
            return polybeamPointAndChamfers;
        }

        /// <summary>
        /// Reworks the first entry's profile rotation, and only when its item is an extruded area
        /// solid. The axis direction is derived from the extrusion item's position RefDirection and
        /// then used to set the entry's internal rotation.
        /// </summary>
        private static void SetCorrectProfileRotationForPolybeam(IfcObject ifcObject)
        {
            var firstSegment = ifcObject.ObjectDataList.First();

            if (firstSegment != null && (firstSegment.ExtrusionItem.IfcRepresentationItem.ifcType == IfcType.IfcExtrudedAreaSolid))
            {
                var profileDef = ((IIfcExtrudedAreaSolid)firstSegment.ExtrusionItem.IfcRepresentationItem).SweptArea;
                var ifcRevolvedAreaSolidGeometry = new IfcRevolvedAreaSolidGeometry();
                ifcRevolvedAreaSolidGeometry.GetRotation(firstSegment, profileDef);

                var profileAxisSet = new IfcRevolvedAreaSolidCalculations();
                // Without a RefDirection the x axis (1, 0, 0) is meant.
                var extDir = firstSegment.ExtrusionItem.Position.RefDirection == null ? new List<double> { 1, 0, 0 } : firstSegment.ExtrusionItem.Position.RefDirection.DirectionRatios;
                var extrusionDirection = new Vector(extDir[0], extDir[1], extDir[2]);
                IfcRevolvedAreaSolidCalculations.AxisDirection axisDir = profileAxisSet.GetAxisDirection(extrusionDirection);
                ifcRevolvedAreaSolidGeometry.SetInternalRotation(axisDir, firstSegment);

                // This is an exact ifcType test, so a hollow circle profile does not get the 180
                // offset.
                if (profileDef.ifcType == IfcType.IfcCircleProfileDef)
                {
                    firstSegment.ObjectPosition.RotationOffset = 180;
                }
            }
        }

        /// <summary>
        /// Counts non-opening entries and stops at the second one, so it returns true exactly when
        /// at least two solids are present.
        /// </summary>
        private bool IsMultiGeometry(IfcObject ifcObject)
        {
            var count = 0;
            for (var i = 0; i < ifcObject.ObjectDataList.Count; i++)
            {
                if (!ifcObject.ObjectDataList[i].IsOpeningElement)
                {
                    count++;
                }
                if (count == 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when any link in the owner-history chain is null.
        /// </summary>
        private string GetApplicationName(IIfcProduct ifcProduct)
        {
            if (ifcProduct != null && ifcProduct.OwnerHistory != null && ifcProduct.OwnerHistory.OwningApplication != null &&
                ifcProduct.OwnerHistory.OwningApplication.ApplicationFullName != null)
            {
                return ifcProduct.OwnerHistory.OwningApplication.ApplicationFullName.value;
            }

            return String.Empty;
        }

        /// <summary>
        /// Follows a chain of mapped items, always through the first item of each mapped
        /// representation, until it reaches a non-mapped item and returns it. Example: MappedItem →
        /// MappedItem → FacetedBrep returns the FacetedBrep. An item that is not a mapped item
        /// gives null.
        /// </summary>
        private IIfcRepresentationItem GetMappedBrepRepresentationItem(IIfcRepresentationItem item)
        {
            IIfcMappedItem curMapped = item as IIfcMappedItem;
            IIfcRepresentationItem fBrepItem = null;
            while (curMapped != null)
            {
                fBrepItem = curMapped.MappingSource.MappedRepresentation.Items[0];
                curMapped = curMapped.MappingSource.MappedRepresentation.Items[0] as IIfcMappedItem;
            }

            return fBrepItem;
        }

        /// <summary>
        /// Reads the item's faces and stores them on the entry in global coordinates, replacing any
        /// faces the entry already had.
        /// </summary>
        private void SetBrepHashAndTransformFacesToGlobal(IfcObjectGeometryData geometryData, IIfcRepresentationItem item,
                                                          IfcObject ifcObject)
        {
            var facesPoints = GetBrepFaces(item);

            if (facesPoints != null)
            {
                TransformFacesToGlobal(ref geometryData, ifcObject, facesPoints);
            }
        }

        /// <summary>
        /// A faceted brep contributes its outer shell faces. A shell-based surface model
        /// contributes the faces of every open and closed shell. Any other item, or null, yields an
        /// empty list rather than null.
        /// </summary>
        private List<List<Point>> GetBrepFaces(IIfcRepresentationItem item)
        {
            var pFaces = new List<List<Point>>();

            var fBrepItem = item as IIfcFacetedBrep;
            if (fBrepItem != null)
            {
                {
                    pFaces = Tools.Tools.GetAllBrepFaces(fBrepItem.Outer.CfsFaces);
                }
            }

            var fBrepSbsmItem = item as IIfcShellBasedSurfaceModel;

            if (fBrepSbsmItem != null && fBrepSbsmItem.SbsmBoundary != null && fBrepSbsmItem.SbsmBoundary.Count > 0)
            {
                foreach (IfcShell sbsmFcs in fBrepSbsmItem.SbsmBoundary)
                {
                    if (sbsmFcs.sIfcOpenShell != null && sbsmFcs.sIfcOpenShell.CfsFaces != null)
                    {
                        pFaces.AddRange(Tools.Tools.GetAllBrepFaces(sbsmFcs.sIfcOpenShell.CfsFaces));
                    }

                    if (sbsmFcs.sIfcClosedShell != null && sbsmFcs.sIfcClosedShell.CfsFaces != null)
                    {
                        pFaces.AddRange(Tools.Tools.GetAllBrepFaces(sbsmFcs.sIfcClosedShell.CfsFaces));
                    }
                }
            }

            return pFaces;
        }
		
        /// <summary>
        /// Maps each face point from ifcObject.CoordinateSystem into the global system at the
        /// origin with unit X and Y axes. The number of faces and the point order within each face
        /// are kept.
        /// </summary>
        private void TransformFacesToGlobal(ref IfcObjectGeometryData geometryData, IfcObject ifcObject, List<List<Point>> faces)
        {
            var from = ifcObject.CoordinateSystem;
            var to = new CoordinateSystem(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0));
            var transformMatrix = MatrixFactory.ByCoordinateSystems(from, to);

            var transformedFaces = new List<List<Point>>();
            foreach (var face in faces)
            {
                var transformedFace = new List<Point>();
                foreach (var p in face)
                {
                    transformedFace.Add(transformMatrix.Transform(p));
                }
                transformedFaces.Add(transformedFace);
            }
            geometryData.BrepFaces = transformedFaces;
        }

        /// <summary>
        /// ElementType always follows the product. A footing also gets an ObjectType from its
        /// predefined type; other footing types and all other products leave ObjectType unchanged.
        /// </summary>
        private void SetElementType(IfcObjectGeometryData objectGeometryData, IIfcProduct product)
        {
            if (objectGeometryData == null)
            {
                return;
            }

            objectGeometryData.ElementType = product.ifcType;

            if (product.ifcType != IfcType.IfcFooting)
            {
                return;
            }

            IIfcFooting footing = product as IIfcFooting;
            if (footing != null && footing.PredefinedType == IfcFootingTypeEnum.PAD_FOOTING)
            {
                objectGeometryData.ObjectType = "pad_footing";
                return;
            }
            if (footing != null && footing.PredefinedType == IfcFootingTypeEnum.STRIP_FOOTING)
            {
                objectGeometryData.ObjectType = "strip_footing";
                return;
            }
        }

        /// <summary>
        /// Appends one entry per extrusion item to objectDataList, skipping null items. Returns
        /// false only when items is null, so it can return true with nothing added.
        /// </summary>
        private bool SetExtrusionItemData(ref List<IfcObjectGeometryData> objectDataList, List<ExtrusionItemParameters> items,
                                          IIfcElement ifcElement, bool isOpeningElement)
        {
            if (items == null)
            {
                return false;
            }

            // Opening items carry a father index local to this batch, and adding the list length
            // from before the batch turns it into an index into the whole list. Example: with 3
            // entries already present, a local FatherIndex of 1 becomes 4.
            var listOffSet = objectDataList.Count;
            foreach (ExtrusionItemParameters item in items)
            {
                // ElementType is set here and again by SetElementType, which additionally sets the
                // footing ObjectType.
                var geometryData = new IfcObjectGeometryData { ExtrusionItem = item, ElementType = ifcElement.ifcType };
                SetElementType(geometryData, ifcElement);

                if (SetProfileEntityType(geometryData, item))
                {
                    if (item.Profile != null && item.Profile.ProfileName != null && !string.IsNullOrEmpty(item.Profile.ProfileName.value))
                    {
                        geometryData.SourceProfile = item.Profile.ProfileName.value;
                    }

                    // An entry counts as an opening when either the item itself says so or the
                    // caller passes the opening-element flag.
                    if (item.IsOpeningElement || isOpeningElement)
                    {
                        geometryData.IsOpeningElement = true;
                        if (item.Profile is IIfcArbitraryClosedProfileDef)
                        {
                            geometryData.ObjectType = "slab";
                        }
                        if (item is OpeningExtrusionItemParameters)
                        {
                            geometryData.FatherIndex = ((OpeningExtrusionItemParameters)item).FatherIndex + listOffSet;
                        }
                        else
                        {
                            // Element-level openings cut the first entry, index 0, and are tied to
                            // the element through its GlobalId.
                            geometryData.FatherIndex = 0;
                            geometryData.CutId = ifcElement.GlobalId.value;
                        }
                    }

                    if (ifcElement.Name != null)
                    {
                        geometryData.Name = ifcElement.Name.value;
                    }

                    geometryData.CutPlanes = item.CutPlanes;

                    objectDataList.Add(geometryData);
                }
            }
            return true;
        }

        /// <summary>
        /// Decides how an entry's geometry is read later. Parametric profiles map to a specific
        /// profile type, arbitrary closed profiles to the arbitrary type, and anything else to a
        /// bounding-box entry whose shape comes from brep faces. Returns false only for a null
        /// item.
        /// </summary>
        private bool SetProfileEntityType(IfcObjectGeometryData objectGeometryData, ExtrusionItemParameters extrusionItem)
        {
            if (extrusionItem == null)
            {
                return false;
            }
            if (extrusionItem.HasParametricProfile)
            {
                objectGeometryData.ProfileEntityType = GetEntityTypeForParametricProfile((IIfcParameterizedProfileDef)extrusionItem.Profile);
            }
            else if (extrusionItem.Profile is IIfcArbitraryClosedProfileDef)
            {
                objectGeometryData.ProfileEntityType = IfcObject.EntityTypeEnum.IfcArbitraryShapeProfileDef;
            }
            else
            {
                objectGeometryData.ProfileEntityType = IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef;
            }
            return true;
        }

        private bool SetRefType(IfcObject ifcObject)
        {
            var geometryData = ifcObject.ObjectDataList[0];
            if (geometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcArbitraryShapeProfileDef)
            {
                geometryData.ReferenceType = ReferenceTypeStrings.Arbitrary;
            }
            else if (geometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef)
            {
                geometryData.ReferenceType = ReferenceTypeStrings.SurfaceGeometry;
            }
            else // parametric profile
            {
                // NotDefined, which comes from a parametric profile without a mapping, also ends
                // up here.
                geometryData.ReferenceType = ReferenceTypeStrings.Parametric;
            }
            return true;
        }

        /// <summary>
        /// Open shapes are matched by exact ifcType. The rectangle, circle and ellipse families are
        /// matched by interface, with the hollow subtype tested first so it is not taken for the
        /// plain shape. Any other parametric profile stays NotDefined.
        /// </summary>
        private IfcObject.EntityTypeEnum GetEntityTypeForParametricProfile(IIfcParameterizedProfileDef parameterizedProfile)
        {
            IfcObject.EntityTypeEnum profileEntityType = IfcObject.EntityTypeEnum.NotDefined;
            if (parameterizedProfile.ifcType == IfcType.IfcISShapeProfileDef)
            {
                profileEntityType = IfcObject.EntityTypeEnum.IfcIShapeProfileDef;
            }
            else if (parameterizedProfile.ifcType == IfcType.IfcLShapeProfileDef)
            {
                profileEntityType = IfcObject.EntityTypeEnum.IfcLShapeProfileDef;
            }
            else if (parameterizedProfile.ifcType == IfcType.IfcUShapeProfileDef)
            {
                profileEntityType = IfcObject.EntityTypeEnum.IfcUShapeProfileDef;
            }
            else if (parameterizedProfile.ifcType == IfcType.IfcCShapeProfileDef)
            {
                profileEntityType = IfcObject.EntityTypeEnum.IfcCShapeProfileDef;
            }
            else if (parameterizedProfile.ifcType == IfcType.IfcZShapeProfileDef)
            {
                profileEntityType = IfcObject.EntityTypeEnum.IfcZShapeProfileDef;
            }
            else if (parameterizedProfile.ifcType == IfcType.IfcTShapeProfileDef)
            {
                profileEntityType = IfcObject.EntityTypeEnum.IfcTShapeProfileDef;
            }
            else if (parameterizedProfile is IIfcRectangleProfileDef)
            {
                if (parameterizedProfile is IIfcRectangleHollowProfileDef)
                {
                    profileEntityType = IfcObject.EntityTypeEnum.IfcRectangleHollowProfileDef;
                }
                else
                {
                    profileEntityType = IfcObject.EntityTypeEnum.IfcRectangleProfileDef;
                }
            }
            else if (parameterizedProfile is IIfcCircleProfileDef)
            {
                if (parameterizedProfile is IIfcCircleHollowProfileDef)
                {
                    profileEntityType = IfcObject.EntityTypeEnum.IfcCircleHollowProfileDef;
                }
                else
                {
                    profileEntityType = IfcObject.EntityTypeEnum.IfcCircleProfileDef;
                }
            }
            else if (parameterizedProfile is IIfcEllipseProfileDef)
            {
                profileEntityType = IfcObject.EntityTypeEnum.IfcEllipseProfileDef;
            }
            return profileEntityType;
        }

        /// <summary>
        /// The extrusion vector and axes are set before the profile setter runs. Arbitrary profiles
        /// go to the arbitrary setter; every other entity type, including NotDefined and
        /// bounding-box, goes to the parametric one.
        /// </summary>
        private bool TrySetGeometryData(IfcObjectGeometryData geometryData, IfcObject ifcObject,
                                        IfcTransformationHandler transformationHandler, bool multigeometry)
        {
            SetExtrusionVector(geometryData, ifcObject.LengthFactor);
            SetXandYdirections(geometryData, transformationHandler);

            bool success;

            if (geometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcArbitraryShapeProfileDef)
            {
                var ifcArbitraryProfileGeometrySetter = new IfcArbitraryProfileGeometrySetter();
                success = ifcArbitraryProfileGeometrySetter.SetGeometry(ref geometryData, geometryData.ElementType, ifcObject.LengthFactor, ifcObject.AngleUnit,
                                                                        transformationHandler, multigeometry);
            }
            else
            {
                var ifcParametricProfileGeometrySetter = new IfcParametricProfileGeometrySetter();
                success = ifcParametricProfileGeometrySetter.SetGeometry(geometryData, ifcObject, transformationHandler, multigeometry);
            }

            if (success)
            {
                if ((geometryData.ObjectType == "pad_footing"))
                {
                    // A pad footing may be reclassified from its computed geometry.
                    geometryData.ObjectType = Tools.Tools.CheckFootingTypeByGeometry(geometryData);
                }
                if ((geometryData.ObjectType == "panel") && (geometryData.IsOpeningElement) && (geometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef))
                {
                    geometryData.ObjectPosition.Plane = InternalPosition.PlaneEnum.Left;
                }
                if (!geometryData.IsOpeningElement)
                {
                    // Only solid entries store their handler on the object, so after
                    // ExtractGeometry's loop it holds the handler of the last successful solid.
                    ifcObject.TransformationHandler = transformationHandler;
                }
            }

            return success;
        }

        /// <summary>
        /// The vector is the direction ratios times the extrusion length times LengthFactor.
        /// Example: ratios (0,0,1), length 3 and factor 1000 give (0,0,3000). Sectioned items
        /// without an extrusion direction use their AxisDir instead. Other items without a
        /// direction return false and leave the vector unchanged.
        /// </summary>
        private bool SetExtrusionVector(IfcObjectGeometryData objectGeometryData, double lengthFactor)
        {
            if (objectGeometryData == null || objectGeometryData.ExtrusionItem == null)
            {
                return false;
            }

            if (objectGeometryData.ExtrusionItem.ExtrusionDirection == null && !(objectGeometryData.ExtrusionItem is SectionedItemParameters))
            {
                return false;
            }

            var dir = objectGeometryData.ExtrusionItem.ExtrusionDirection;

            if (dir == null && (objectGeometryData.ExtrusionItem is SectionedItemParameters))
            {
                dir = ((SectionedItemParameters) objectGeometryData.ExtrusionItem).AxisDir;
            }


            var extrusionLength = objectGeometryData.ExtrusionItem.ExtrusionLength.value * lengthFactor;

            objectGeometryData.ExtusionDirIfc = new Vector(dir.DirectionRatios[0] * extrusionLength,
                                                           dir.DirectionRatios[1] * extrusionLength,
                                                           dir.DirectionRatios[2] * extrusionLength);
            return true;
        }


        /// <summary>
        /// The IFC-side axes are always unit X and unit Y. For members, plates and geographic
        /// elements with rectangle or hollow rectangle profiles, the TS axes are taken from local Y
        /// and local Z instead of local X and Y. Both cases go through the entry's handler, and a
        /// null entry returns false.
        /// </summary>
        private bool SetXandYdirections(IfcObjectGeometryData objectGeometryData, IfcTransformationHandler transformationHandler)
        {
            if (objectGeometryData != null)
            {
                objectGeometryData.XDirIfc = new Vector(1, 0, 0);
                objectGeometryData.YDirIfc = new Vector(0, 1, 0);

                if (objectGeometryData.ElementType == IfcType.IfcMember || objectGeometryData.ElementType == IfcType.IfcPlate ||
                    objectGeometryData.ElementType == IfcType.IfcGeographicElement)
                {
                    if (objectGeometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcRectangleProfileDef ||
                        objectGeometryData.ProfileEntityType == IfcObject.EntityTypeEnum.IfcRectangleHollowProfileDef)
                    {
                        objectGeometryData.XDirTS = transformationHandler.TransformVectorTsGlobal(new Vector(0, 1, 0));
                        objectGeometryData.YDirTS = transformationHandler.TransformVectorTsGlobal(new Vector(0, 0, 1));

                        return true;
                    }
                }

                objectGeometryData.XDirTS = transformationHandler.TransformVectorTsGlobal(objectGeometryData.XDirIfc);
                objectGeometryData.YDirTS = transformationHandler.TransformVectorTsGlobal(objectGeometryData.YDirIfc);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Every footing gets middle depth and front rotation; pad footings use the top plane and
        /// any other type uses the left plane.
        /// </summary>
        private InternalPosition SetFootingPosition(string objectType)
        {
            return new InternalPosition
                   {
                       Depth = InternalPosition.DepthEnum.Middle,
                       Plane = objectType == "pad_footing" ? InternalPosition.PlaneEnum.Top : InternalPosition.PlaneEnum.Left,
                       Rotation = InternalPosition.RotationEnum.Front
                   };
        }

        /// <summary>
        /// Only strip footings change. Both IFC end points shift along Y by half of YDimension, and
        /// the TS points are then recomputed from them, so the shift must come first. Example: a
        /// YDimension of 600 moves both Y values by 300.
        /// </summary>
        private void SetFootingEndPoints(IfcObjectGeometryData objectGeometryData, string objectType, IfcTransformationHandler transformationHandler)
        {
            if (objectType == "strip_footing")
            {
                objectGeometryData.StartPointIfc.Y = objectGeometryData.StartPointIfc.Y + (objectGeometryData.YDimension / 2);
                objectGeometryData.EndPointIfc.Y = objectGeometryData.EndPointIfc.Y + (objectGeometryData.YDimension / 2);
                objectGeometryData.StartPointTS = transformationHandler.TransformPointTsGlobal(objectGeometryData.StartPointIfc);
                objectGeometryData.EndPointTS = transformationHandler.TransformPointTsGlobal(objectGeometryData.EndPointIfc);
            }
        }
    }
}
