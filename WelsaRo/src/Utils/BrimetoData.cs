/*
 * Converts views, cameras, clipping planes and markups between the JalvoVel.Data view model and
 * the WelsaRo connector model, and moves coordinates between Tekla model space and a named Tekla
 * base point. TcdDataConverter holds the low-level steps. It copies X, Y and Z among three vector
 * types, converts positions with the base point's ConvertToBasePoint or ConvertFromBasePoint, and
 * turns directions and normals only by a rotation about Z by the base point's AngleToNorth.
 * BrimetoData works in two directions. CreateConnectorView reads an incoming view into connector
 * types: it converts the camera and clip planes from base point coordinates and hands each markup
 * the base point. CreateTcView builds an outgoing view in which the stored markups are converted
 * to base point coordinates. Each helper looks up the Tekla base point again by the name held in
 * the settings base point.
 */
using Tekla.Structures.Model.UI;
using JalvoVel.Data.Models;
using WelsaRo.Interfaces;
using WelsaRo.Services;

namespace WelsaRo.Utils
{
    using System;
    using System.Collections.Generic;
    using global::WelsaRo.Models;
    using Tekla.Structures.Geometry3d;

    /// <summary>
    /// Dispose does nothing, so an instance can be used wherever an IDisposable is required but
    /// there is nothing to release.
    /// </summary>
    internal class DummyDisposable : IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Static helpers that move coordinates between three vector types:
    /// JalvoVel.Data.Models.Vector3, WelsaRo Models.Vector3 and the Tekla Point and Vector. They
    /// also map geometry to or from a Tekla base point. The To methods convert model coordinates
    /// into base point coordinates, and the From methods convert them back.
    /// </summary>
    internal class TcdDataConverter
    {
        /// <summary>
        /// Plain component copy with no coordinate change; the other methods use it to hand
        /// JalvoVel vectors to Tekla geometry calls.
        /// </summary>
        public static Point TcVector3ToTsPoint(JalvoVel.Data.Models.Vector3 vector)
        {
            return new Point(vector.X, vector.Y, vector.Z);
        }

        public static Models.Vector3 TcVector3ToTcModelsVector(JalvoVel.Data.Models.Vector3 vector)
        {
            return new Models.Vector3
            {
                X = vector.X,
                Y = vector.Y,
                Z = vector.Z,
            };
        }

        public static Point TcModelsVector3ToTsPoint(Models.Vector3 vector)
        {
            return new Point(vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// Copies components back out of a Tekla Point, typically the result of a base point
        /// conversion or a matrix transform.
        /// </summary>
        public static JalvoVel.Data.Models.Vector3 TsPointToTcVector3(Point point)
        {
            return new JalvoVel.Data.Models.Vector3
            {
                X = point.X,
                Y = point.Y,
                Z = point.Z,
            };
        }

        public static Models.Vector3 TsPointToTcModelsVector3(Point point)
        {
            return new Models.Vector3
            {
                X = point.X,
                Y = point.Y,
                Z = point.Z,
            };
        }

        /// <summary>
        /// Reads a Tekla Vector rather than a Point, but the components are copied the same way.
        /// </summary>
        public static JalvoVel.Data.Models.Vector3 TsVectorToTcVector3(Vector vector)
        {
            return new JalvoVel.Data.Models.Vector3
            {
                X = vector.X,
                Y = vector.Y,
                Z = vector.Z,
            };
        }

        /// <summary>
        /// Null input stays null. With no base point the same instance is returned, not a copy, so
        /// later changes to the result also change the input. Otherwise the vector is treated as a
        /// position, so ConvertToBasePoint applies both offset and rotation.
        /// </summary>
        public static JalvoVel.Data.Models.Vector3 TransformVectorToBasePoint(JalvoVel.Data.Models.Vector3 vector, Tekla.Structures.Model.BasePoint basePoint)
        {
            if (vector == null)
            {
                return null;
            }

            if (basePoint == null)
            {
                return vector;
            }

            return TsPointToTcVector3(basePoint.ConvertToBasePoint(TcVector3ToTsPoint(vector)));
        }

        /// <summary>
        /// This is the inverse of TransformVectorToBasePoint for positions. Unlike that method, a
        /// null base point yields a new copy, so the caller never shares the input instance.
        /// </summary>
        public static Models.Vector3 TransformLocationVectorFromBasePoint(Models.Vector3 vector, Tekla.Structures.Model.BasePoint basePoint)
        {
            if (vector == null)
            {
                return null;
            }

            if (basePoint == null)
            {
                return new Models.Vector3
                {
                    X = vector.X,
                    Y = vector.Y,
                    Z = vector.Z,
                };
            }

            return TsPointToTcModelsVector3(basePoint.ConvertFromBasePoint(TcModelsVector3ToTsPoint(vector)));
        }

        /// <summary>
        /// Each end goes through TransformVectorToBasePoint separately, so a null end stays null in
        /// the new segment. With no base point the original segment object is returned.
        /// </summary>
        public static JalvoVel.Data.Models.Segment3 TransformSegmentToBasePoint(JalvoVel.Data.Models.Segment3 segment, Tekla.Structures.Model.BasePoint basePoint)
        {
            if (segment == null)
            {
                return null;
            }

            if (basePoint == null)
            {
                return segment;
            }

            var positiveEnd = TransformVectorToBasePoint(segment.PositiveEnd, basePoint);
            var negativeEnd = TransformVectorToBasePoint(segment.NegativeEnd, basePoint);

            return new JalvoVel.Data.Models.Segment3
            {
                PositiveEnd = positiveEnd,
                NegativeEnd = negativeEnd,
            };
        }

        /// <summary>
        /// Only MeasurementPick conversion uses this. The origin is a position and is fully
        /// converted, while the direction is a free vector and must not pick up the base point
        /// offset.
        /// </summary>
        private static JalvoVel.Data.Models.Line3 TransformLineToBasePoint(JalvoVel.Data.Models.Line3 line, Tekla.Structures.Model.BasePoint basePoint)
        {
            if (line == null)
            {
                return null;
            }

            if (basePoint == null)
            {
                return line;
            }

            // Direction is only rotated, like the plane normal in TransformPlaneToBasePoint.
            return new JalvoVel.Data.Models.Line3()
            {
                Origin = TransformVectorToBasePoint(line.Origin, basePoint),
                Direction = TsPointToTcVector3(MatrixFactory.Rotate(basePoint.AngleToNorth, new Vector(0, 0, 1)).Transform(TcVector3ToTsPoint(line.Direction))),
            };
        }

        /// <summary>
        /// Rotates about the Z axis by the negative AngleToNorth, which undoes the rotation the To
        /// methods apply to directions. No translation is applied, so a direction's length and Z
        /// component are kept. For example, (0, 0, 1) stays (0, 0, 1) at any angle, and (3, 4, 5)
        /// keeps Z = 5 and a horizontal length of 5.
        /// </summary>
        public static Models.Vector3 TransformDirectionVectorFromBasePoint(Models.Vector3 directionVector, Tekla.Structures.Model.BasePoint basePoint)
        {
            return TsPointToTcModelsVector3(MatrixFactory.Rotate(0-basePoint.AngleToNorth, new Vector(0, 0, 1)).Transform(TcModelsVector3ToTsPoint(directionVector)));
        }

        /// <summary>
        /// The plane is split into a point and a normal because they need different treatment: the
        /// point gets the full base point conversion, while the normal is only rotated. With no
        /// base point the original plane instance is returned.
        /// </summary>
        public static JalvoVel.Data.Models.Plane3 TransformPlaneToBasePoint(JalvoVel.Data.Models.Plane3 plane, Tekla.Structures.Model.BasePoint basePoint)
        {
            if (plane == null)
            {
                return null;
            }

            if (basePoint == null)
            {
                return plane;
            }

            var point = TransformVectorToBasePoint(plane.Point, basePoint);
            // The rotation is about Z by the positive AngleToNorth, the counterpart of the
            // negative angle used in TransformDirectionVectorFromBasePoint.
            var normal = TsPointToTcVector3(MatrixFactory.Rotate(basePoint.AngleToNorth, new Vector(0, 0, 1)).Transform(TcVector3ToTsPoint(plane.Normal)));
            return new Plane3
            {
                Point = point,
                Normal = normal,
            };
        }

        /// <summary>
        /// Builds a new pick in which each geometric member (point, line, segment, plane) is
        /// converted and keeps null where it was null. ReferenceObject and Type are copied
        /// unchanged because they carry no coordinates.
        /// </summary>
        public static JalvoVel.Data.Models.MeasurementPick TransformMeasurementPickToBasePoint(JalvoVel.Data.Models.MeasurementPick measurementPick, Tekla.Structures.Model.BasePoint basePoint)
        {
            if (measurementPick == null)
            {
                return null;
            }

            if (basePoint == null)
            {
                return measurementPick;
            }

            return new JalvoVel.Data.Models.MeasurementPick()
            {
                Point = TransformVectorToBasePoint(measurementPick.Point, basePoint),
                Line = TransformLineToBasePoint(measurementPick.Line, basePoint),
                LineSegment = TransformSegmentToBasePoint(measurementPick.LineSegment, basePoint),
                Plane = TransformPlaneToBasePoint(measurementPick.Plane, basePoint),
                ReferenceObject = measurementPick.ReferenceObject,
                Type = measurementPick.Type,
            };
        }
    }

    /// <summary>
    /// Entry points that build whole views. CreateConnectorView reads a JalvoVel view into WelsaRo
    /// types, and CreateTcView writes a WelsaRo view plus stored markups back to a JalvoVel view.
    /// </summary>
    public static class BrimetoData
    {
        /// <summary>
        /// The camera, clip planes and markups are converted independently. Each of the three
        /// helpers resolves the base point by name on its own; only Name and Identifier are copied
        /// straight across.
        /// </summary>
        public static Models.View CreateConnectorView(
            JalvoVel.Data.Models.View view,
            bool isImperial,
            global::WelsaRo.Interfaces.BasePoint basepoint)
        {
            var camera = CreateConnectorCamera(view.Camera, basepoint);
            var clipPlanes = CreateConnectorClipPlanes(view.ClippingPlanes, basepoint);
            var markups = ConvertTcdViewMarkupsToConnectorMarkups(view, isImperial, basepoint);

            return new Models.View
            {
                Camera = camera,
                ClipPlanes = clipPlanes,
                Name = view.Name,
                Identifier = view.Identifier,
                Markups = markups,
            };
        }

        /// <summary>
        /// Walks the incoming markups in order and builds one connector markup for each markup that
        /// is complete. Markups missing a required position, and types not in the chain below, are
        /// skipped without error, so the result can be shorter than view.Markups.
        /// </summary>
        private static List<MarkupBase> ConvertTcdViewMarkupsToConnectorMarkups(JalvoVel.Data.Models.View view, bool isImperial, global::WelsaRo.Interfaces.BasePoint settingsBasePoint)
        {
            // The Tekla base point is resolved once for the whole loop and given to every markup
            // constructor.
            var basePoint = Tekla.Structures.Model.ProjectInfo.GetBasePointByName(settingsBasePoint.Name);
            var markups = new List<MarkupBase>();
            foreach (var markup in view.Markups)
            {
                Tekla.Structures.Model.UI.Color color;
                if (markup.Color != null)
                {
                    // Scales 0–255 channel values to the 0–1 range that the Tekla UI Color takes.
                    // For example, R = 255 gives 1.0 and R = 51 gives 0.2.
                    color = new Tekla.Structures.Model.UI.Color(markup.Color.R / 255d, markup.Color.G / 255d, markup.Color.B / 255d);
                }
                else
                {
                    // A markup without a color falls back to the shared default instead of being
                    // dropped.
                    color = MarkupBase.DefaultColor;
                }

                if (markup is JalvoVel.Data.Models.DimensionMarkup)
                {
                    var tcMarkup = markup as JalvoVel.Data.Models.DimensionMarkup;
                    if (tcMarkup.Position != null && tcMarkup.Position2 != null)
                    {
                        var dimensionMarkup = new MarkupDimension(tcMarkup.Position, tcMarkup.Position2, color, isImperial, basePoint);
                        markups.Add(dimensionMarkup);
                    }
                }
                else if (markup is JalvoVel.Data.Models.SegmentMarkup)
                {
                    var tcMarkup = markup as JalvoVel.Data.Models.SegmentMarkup;
                    if (tcMarkup.Position != null && tcMarkup.Position2 != null)
                    {
                        // Only Arrow is carried over for each segment end; any other end type
                        // becomes None.
                        var end1Type = tcMarkup.End1Type == JalvoVel.Data.Models.SegmentEndType.Arrow ? WelsaRo.Models.SegmentEndType.Arrow : WelsaRo.Models.SegmentEndType.None;
                        var end2Type = tcMarkup.End2Type == JalvoVel.Data.Models.SegmentEndType.Arrow ? WelsaRo.Models.SegmentEndType.Arrow : WelsaRo.Models.SegmentEndType.None;
                        var segmentMarkup = new MarkupSegment(tcMarkup.Position, tcMarkup.Position2, color, end1Type, end2Type, basePoint);
                        markups.Add(segmentMarkup);
                    }
                }
                else if (markup is JalvoVel.Data.Models.SegmentsMarkup)
                {
                    var tcMarkup = markup as JalvoVel.Data.Models.SegmentsMarkup;
                    // At least one segment is needed; a null or empty list drops the markup.
                    if (tcMarkup.Segments != null && tcMarkup.Segments.Count >= 1)
                    {
                        var segmentsMarkup = new MarkupSegments(tcMarkup.Segments, color, basePoint);
                        markups.Add(segmentsMarkup);
                    }
                }
                else if (markup is JalvoVel.Data.Models.TextMarkup)
                {
                    var tcMarkup = markup as JalvoVel.Data.Models.TextMarkup;
                    if (tcMarkup.Text != null && tcMarkup.TextPosition != null && tcMarkup.Position != null)
                    {
                        // Text markups always get an Arrow end, whatever the source says.
                        var textMarkup = new MarkupText(tcMarkup.TextPosition, tcMarkup.Position, tcMarkup.Text, color, WelsaRo.Models.SegmentEndType.Arrow, basePoint);
                        markups.Add(textMarkup);
                    }
                }
                else if (markup is JalvoVel.Data.Models.CloudMarkup)
                {
                    var tcMarkup = markup as JalvoVel.Data.Models.CloudMarkup;
                    if (tcMarkup.Position != null)
                    {
                        // A cloud needs a plane normal as well as a position, because its
                        // orientation comes from that normal. Height and Width are passed through
                        // unscaled.
                        if (tcMarkup.Plane?.Normal != null)
                        {
                            var cloudMarkup = new MarkupCloud(tcMarkup.Position, tcMarkup.Plane.Normal, tcMarkup.Height, tcMarkup.Width, color, basePoint);
                            markups.Add(cloudMarkup);
                        }
                    }
                }
                else if (markup is JalvoVel.Data.Models.Measurement)
                {
                    var tcMarkup = markup as JalvoVel.Data.Models.Measurement;
                    var start = tcMarkup.Start;
                    var end = tcMarkup.End;
                    // A measurement is kept only when both ends are present, like every other
                    // markup type needs all of its positions.
                    if (start != null && end != null)
                    {
                        var measurementMarkup = new MarkupMeasurement(start, end, color, isImperial, basePoint);
                        markups.Add(measurementMarkup);
                    }
                }
            }

            return markups;
        }

        /// <summary>
        /// Builds the outgoing view. Clip planes and camera values are copied component by
        /// component with no base point change. Only the markups taken from markupStorage are
        /// converted to base point coordinates. Model descriptors and selected element states are
        /// attached last.
        /// </summary>
        public static JalvoVel.Data.Models.View CreateTcView(global::WelsaRo.Models.View connectorView, List<IRemoteFile> models, List<string> selectedObjects, MarkupStorage markupStorage, bool forToDos, global::WelsaRo.Interfaces.BasePoint settingsSelectedBasePoint)
        {
            var tcView = new JalvoVel.Data.Models.View()
            {
                Name = string.Empty,
            };
            // Resolved once here and shared by every markup conversion in the loop below.
            var bp = Tekla.Structures.Model.ProjectInfo.GetBasePointByName(settingsSelectedBasePoint.Name);

            var clipPlanes = new List<JalvoVel.Data.Models.ClipPlane>();
            foreach (var viewClipPlane in connectorView.ClipPlanes)
            {
                var clipPlane = new JalvoVel.Data.Models.ClipPlane
                {
                    Direction = new JalvoVel.Data.Models.Vector3
                    {
                        X = viewClipPlane.Direction.X,
                        Y = viewClipPlane.Direction.Y,
                        Z = viewClipPlane.Direction.Z,
                    },
                    Identifier = viewClipPlane.Identifier,
                    Location = new JalvoVel.Data.Models.Vector3
                    {
                        X = viewClipPlane.Location.X,
                        Y = viewClipPlane.Location.Y,
                        Z = viewClipPlane.Location.Z,
                    },
                };
                clipPlanes.Add(clipPlane);
            }

            tcView.ClippingPlanes = clipPlanes;

            var camera = connectorView.Camera;

            // When the connector view has no camera, an empty camera object is still attached, so
            // Camera on the result is never null.
            var cam = new JalvoVel.Data.Models.Camera();
            if (camera != null)
            {
                cam.Direction = new JalvoVel.Data.Models.Vector3
                {
                    X = camera.Direction.X,
                    Y = camera.Direction.Y,
                    Z = camera.Direction.Z,
                };
                cam.Location = new JalvoVel.Data.Models.Vector3
                {
                    X = camera.Location.X,
                    Y = camera.Location.Y,
                    Z = camera.Location.Z,
                };

                cam.Up = new JalvoVel.Data.Models.Vector3
                {
                    X = camera.Up.X,
                    Y = camera.Up.Y,
                    Z = camera.Up.Z,
                };
                cam.ViewScale = camera.ViewScale;

                cam.ViewAngle = camera.ViewAngle;
                // Defaults to Orthographic, and only an explicit Perspective overrides it, so any
                // other connector projection value is sent as orthographic.
                cam.ProjectionType = JalvoVel.Data.Models.ProjectionType.Orthographic;

                if (camera.ProjectionType == WelsaRo.Models.ProjectionType.Perspective)
                {
                    cam.ProjectionType = JalvoVel.Data.Models.ProjectionType.Perspective;
                }
            }

            tcView.Camera = cam;
            // Name starts empty and is replaced below only by a non-empty connector name, so a
            // null name is sent as an empty string.
            tcView.Name = string.Empty;

            var markups = new List<JalvoVel.Data.Models.Markup>();
            // The as-casts are tested in a fixed order and only the first match is converted. A
            // stored markup of any other type, such as a dimension, is left out of the outgoing
            // view.
            foreach (var storageMarkup in markupStorage.Markups.Values)
            {
                var segmentsMarkup = storageMarkup as JalvoVel.Data.Models.SegmentsMarkup;
                var segmentMarkup = storageMarkup as JalvoVel.Data.Models.SegmentMarkup;
                var cloudMarkup = storageMarkup as JalvoVel.Data.Models.CloudMarkup;
                var measurementMarkup = storageMarkup as JalvoVel.Data.Models.Measurement;
                var textMarkup = storageMarkup as JalvoVel.Data.Models.TextMarkup;

                if (segmentsMarkup != null)
                {
                    var newSegmentsMarkup = ConvertSegmentsMarkupToBp(segmentsMarkup, bp);
                    // The outgoing camera replaces the camera that ConvertSegmentsMarkupToBp
                    // copied from the stored markup, so the segments markup matches the view it is
                    // sent with.
                    newSegmentsMarkup.Camera = cam;
                    markups.Add(newSegmentsMarkup);
                }
                else if (segmentMarkup != null)
                {
                    var newSegmentMarkup = ConvertSegmentMarkupToBp(segmentMarkup, bp);
                    markups.Add(newSegmentMarkup);
                }
                else if (cloudMarkup != null)
                {
                    var newCloudMarkup = ConvertCloudMarkupToBp(cloudMarkup, bp);
                    markups.Add(newCloudMarkup);
                }
                else if (measurementMarkup != null)
                {
                    var newMeasurement = ConvertMeasurementMarkupToBp(measurementMarkup, bp);
                    markups.Add(newMeasurement);
                }
                else if (textMarkup != null)
                {
                    var newTextMarkup = ConvertTextMarkupToBp(textMarkup, bp);
                    markups.Add(newTextMarkup);
                }
            }

            tcView.Markups = markups;

            if (!string.IsNullOrEmpty(connectorView.Name))
            {
                tcView.Name = connectorView.Name;
            }

            if (forToDos)
            {
                tcView.IndicatorTypes.Add("Todos");
            }

            tcView.Models = CreateViewModels(models);
            tcView.ElementStates = CreateViewElementStates(selectedObjects);

            return tcView;
        }

        /// <summary>
        /// Builds a new CloudMarkup: position and plane are converted to base point coordinates,
        /// while size, color and identifier are copied as they are. The declared return type is the
        /// base Markup.
        /// </summary>
        private static Markup ConvertCloudMarkupToBp(CloudMarkup cloudMarkup, Tekla.Structures.Model.BasePoint basePoint)
        {
            var cloud = new CloudMarkup();
            cloud.Position = TcdDataConverter.TransformVectorToBasePoint(cloudMarkup.Position, basePoint);
            cloud.Plane = TcdDataConverter.TransformPlaneToBasePoint(cloudMarkup.Plane, basePoint);
            cloud.Height = cloudMarkup.Height;
            cloud.Width = cloudMarkup.Width;
            cloud.Color = cloudMarkup.Color;
            cloud.Identifier = cloudMarkup.Identifier;
            return cloud;
        }

        /// <summary>
        /// Both measurement picks are converted in full, each with its point, line, segment and
        /// plane. Quantity and unit settings, color and identifier are copied unchanged.
        /// </summary>
        private static Measurement ConvertMeasurementMarkupToBp(Measurement measurementMarkup, Tekla.Structures.Model.BasePoint basePoint)
        {
            return new Measurement
            {
                Start = TcdDataConverter.TransformMeasurementPickToBasePoint(measurementMarkup.Start, basePoint),
                End = TcdDataConverter.TransformMeasurementPickToBasePoint(measurementMarkup.End, basePoint),
                QuantityType = measurementMarkup.QuantityType,
                QuantityUnitFormat = measurementMarkup.QuantityUnitFormat,
                Color = measurementMarkup.Color,
                Identifier = measurementMarkup.Identifier,
                UnitType = measurementMarkup.UnitType,
            };
        }

        /// <summary>
        /// Both the anchor position and the text position are converted. Width and
        /// ScreenSpaceDistance are copied unchanged.
        /// </summary>
        private static TextMarkup ConvertTextMarkupToBp(TextMarkup textMarkup, Tekla.Structures.Model.BasePoint basePoint)
        {
            var txt = new TextMarkup();

            txt.Position = TcdDataConverter.TransformVectorToBasePoint(textMarkup.Position, basePoint);
            txt.TextPosition = TcdDataConverter.TransformVectorToBasePoint(textMarkup.TextPosition, basePoint);
            txt.Color = textMarkup.Color;
            txt.Identifier = textMarkup.Identifier;
            txt.Text = textMarkup.Text;
            txt.Width = textMarkup.Width;
            txt.ScreenSpaceDistance = textMarkup.ScreenSpaceDistance;
            return txt;
        }

        /// <summary>
        /// Each segment is converted on its own into a new list, so the stored markup's segment
        /// list is not modified.
        /// </summary>
        private static SegmentsMarkup ConvertSegmentsMarkupToBp(SegmentsMarkup segmentsMarkup, Tekla.Structures.Model.BasePoint basePoint)
        {
            var segments = new List<Segment3>();
            foreach (var s in segmentsMarkup.Segments)
            {
                var segment = TcdDataConverter.TransformSegmentToBasePoint(s, basePoint);
                segments.Add(segment);
            }

            return new SegmentsMarkup { Segments = segments, Color = segmentsMarkup.Color, Identifier = segmentsMarkup.Identifier, Camera = segmentsMarkup.Camera };
        }

        /// <summary>
        /// Both end positions are converted, and the end types are kept exactly as stored; no
        /// Arrow-or-None mapping happens in this direction.
        /// </summary>
        private static SegmentMarkup ConvertSegmentMarkupToBp(SegmentMarkup segmentMarkup, Tekla.Structures.Model.BasePoint basePoint)
        {
            var sgmMarkup = new SegmentMarkup();
            sgmMarkup.Position = TcdDataConverter.TransformVectorToBasePoint(segmentMarkup.Position, basePoint);
            sgmMarkup.Position2 = TcdDataConverter.TransformVectorToBasePoint(segmentMarkup.Position2, basePoint);
            sgmMarkup.Color = segmentMarkup.Color;
            sgmMarkup.Identifier = segmentMarkup.Identifier;
            sgmMarkup.End1Type = segmentMarkup.End1Type;
            sgmMarkup.End2Type = segmentMarkup.End2Type;
            return sgmMarkup;
        }

        /// <summary>
        /// One descriptor per remote file, holding only its Id and Version, in the same order as
        /// the input list.
        /// </summary>
        private static List<FileDescriptor> CreateViewModels(List<IRemoteFile> models)
        {
            var descriptors = new List<FileDescriptor>();
            foreach (var model in models)
            {
                var viewModel = new FileDescriptor
                {
                    Identifier = model.Id,
                    Version = model.Version,
                };

                descriptors.Add(viewModel);
            }

            return descriptors;
        }

        /// <summary>
        /// Every selected source id gets the same fixed State value, one entry per id, duplicates
        /// included.
        /// </summary>
        private static List<ModelElementState> CreateViewElementStates(List<string> selectedObjects)
        {
            var elementStates = new List<ModelElementState>();
            foreach (var selectedObject in selectedObjects)
            {
                var element = new ModelElementIdState
                {
                    SourceId = selectedObject,
                    State = 7,
                };

                elementStates.Add(element);
            }

            return elementStates;
        }

        /// <summary>
        /// The location is a position and goes through ConvertFromBasePoint. Direction and Up are
        /// directions, so they are only rotated back by the negative AngleToNorth. Without that
        /// split, the camera would be shifted by the base point offset and aimed wrongly.
        /// </summary>
        private static Models.Camera CreateConnectorCamera(JalvoVel.Data.Models.Camera camera, global::WelsaRo.Interfaces.BasePoint settingsBasePoint)
        {
            var bp = Tekla.Structures.Model.ProjectInfo.GetBasePointByName(settingsBasePoint.Name);

            // Only Orthographic maps to Orthographic; every other source value becomes
            // Perspective. This is the reverse of CreateTcView, which treats every value except
            // Perspective as orthographic.
            var projectionType = camera.ProjectionType == JalvoVel.Data.Models.ProjectionType.Orthographic ? WelsaRo.Models.ProjectionType.Orthographic : WelsaRo.Models.ProjectionType.Perspective;
            var point = bp.ConvertFromBasePoint(new Point(camera.Location.X, camera.Location.Y, camera.Location.Z));

            // A single rotation matrix is built and reused for both Direction and Up so that the
            // two stay consistent.
            var matrix = MatrixFactory.Rotate(0-bp.AngleToNorth, new Vector(0, 0, 1));

            var camDir = matrix.Transform(new Point(camera.Direction.X, camera.Direction.Y, camera.Direction.Z));
            var camUp = matrix.Transform(new Point(camera.Up.X, camera.Up.Y, camera.Up.Z));
            return new Models.Camera
            {
                Direction = new Models.Vector3
                {
                    X = camDir.X,
                    Y = camDir.Y,
                    Z = camDir.Z,
                },
                Location = new Models.Vector3
                {
                    X = point.X,
                    Y = point.Y,
                    Z = point.Z,
                },
                ProjectionType = projectionType,
                Up = new Models.Vector3
                {
                    X = camUp.X,
                    Y = camUp.Y,
                    Z = camUp.Z,
                },
                ViewAngle = camera.ViewAngle,
                ViewScale = camera.ViewScale,
            };
        }

        /// <summary>
        /// Each plane's vectors are first copied into Models.Vector3. The direction is then only
        /// rotated back, while the location gets the full conversion from base point coordinates.
        /// Identifiers are kept so the planes can be matched later.
        /// </summary>
        private static List<ClipPlane> CreateConnectorClipPlanes(IList<JalvoVel.Data.Models.ClipPlane> clippingPlanes, global::WelsaRo.Interfaces.BasePoint settingsBasePoint)
        {
            var bp = Tekla.Structures.Model.ProjectInfo.GetBasePointByName(settingsBasePoint.Name);

            var connectorClipPlanes = new List<ClipPlane>();

            foreach (var plane in clippingPlanes)
            {
                var connectorClipPlane = new ClipPlane
                {
                    Direction = TcdDataConverter.TransformDirectionVectorFromBasePoint(TcdDataConverter.TcVector3ToTcModelsVector(plane.Direction), bp),
                    Identifier = plane.Identifier,
                    Location = TcdDataConverter.TransformLocationVectorFromBasePoint(TcdDataConverter.TcVector3ToTcModelsVector(plane.Location), bp),
                };

                connectorClipPlanes.Add(connectorClipPlane);
            }

            return connectorClipPlanes;
        }
    }
}
