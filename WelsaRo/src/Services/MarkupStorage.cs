/*
 * Collects markups in memory. Each one is converted from Tekla geometry into the JalvoVel data
 * model and stored under a newly generated GUID string key. The Store methods each build one
 * markup from a Tekla object and add it at once. Freehand strokes are different: they arrive point
 * by point in PencilPoints and become one polyline only when PencilToPolyLine is called.
 * ClearAllMarkups empties both collections.
 */
using System;
using System.Collections.Generic;
using WelsaRo.Models;
using WelsaRo.Utils;
using JalvoVel.Data.Models;
using Tekla.Structures.Geometry3d;
using Plane = Tekla.Structures.Geometry3d.Plane;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = System.Windows.Vector;
using Vector3 = JalvoVel.Data.Models.Vector3;

namespace WelsaRo.Services
{
    public class MarkupStorage
    {
        /// <summary>
        /// Values are the markup objects built below (SegmentsMarkup, CloudMarkup, Measurement,
        /// SegmentMarkup, TextMarkup), so a reader must check each value's runtime type. Keys are
        /// random GUID strings and carry no meaning of their own.
        /// </summary>
        public Dictionary<string, object> Markups { get; private set; }
        /// <summary>
        /// Pending freehand points in drawing order; each consecutive pair becomes one segment.
        /// PencilToPolyLine replaces this list instead of clearing it, so callers must read the
        /// property again rather than keep the old list.
        /// </summary>
        public List<Point> PencilPoints { get; private set; }

        public MarkupStorage()
        {
            Markups = new Dictionary<string, object>();
            PencilPoints = new List<Point>();
        }

        public void ClearAllMarkups()
        {
            Markups.Clear();
            PencilPoints.Clear();
        }

        /// <summary>
        /// Joins each point to the next one, so n points give n-1 segments: points A, B, C give A
        /// to B and B to C, each with NegativeEnd at the earlier point. With zero or one point the
        /// loop does not run, and an empty polyline is still stored.
        /// </summary>
        public void PencilToPolyLine()
        {

            // Alpha and red are set to 255 and the other channels keep their defaults; every Store
            // method below uses this same colour.
            SegmentsMarkup polyline = new SegmentsMarkup

            {

                Color = new Color
                {
                    A = 255,
                    R = 255,
                }

            };

            for (int i = 0; i < PencilPoints.Count-1; i++)

            {

                Vector3 penStart = new Vector3(PencilPoints[i].X, PencilPoints[i].Y, PencilPoints[i].Z);
                Vector3 penEnd = new Vector3(PencilPoints[i+1].X, PencilPoints[i+1].Y, PencilPoints[i+1].Z);
                polyline.Segments.Add(new Segment3
                {

                    NegativeEnd = penStart,
                    PositiveEnd = penEnd,

                });

            }

            // The finished stroke is stored and a fresh list is started, so the next stroke begins
            // empty.
            Markups.Add(Guid.NewGuid().ToString(), polyline);
            PencilPoints = new List<Point>();

           

        }
        /// <summary>
        /// The cloud origin serves both as the markup position and as the point on its plane, with
        /// the plane normal taken from the cloud's normal. Width and height are copied unchanged.
        /// </summary>
        public void StoreCloudMarkup(MarkupCloud cloudMarkup)
        {
            CloudMarkup cm = new CloudMarkup
            {
                Color = new Color
                {
                    A = 255,
                    R = 255,
                },

                Position = TcdDataConverter.TsPointToTcVector3(cloudMarkup.Origin),

                Plane = new Plane3
                {
                    Normal = TcdDataConverter.TsVectorToTcVector3(cloudMarkup.Normal),
                    Point = TcdDataConverter.TsPointToTcVector3(cloudMarkup.Origin)
                },
                Height = cloudMarkup.Height,
                Width = cloudMarkup.Width,

            };

            Markups.Add(Guid.NewGuid().ToString(), cm);
        }

        /// <summary>
        /// Builds a measurement from two picks, each pairing a measured point with the edge it was
        /// taken on; both picks are typed ArbitraryEdge.
        /// </summary>
        public void StoreMeasurementMarkup(MarkupMeasurement measurementMarkup)
        {
            var measureStart = measurementMarkup.MeasureStart;
            var measureStartLinesegment = measurementMarkup.StartLineSegment;
            var measureEnd = measurementMarkup.MeasureEnd;
            var measureEndLinesegment = measurementMarkup.EndLineSegment;

            var tcdStart = TcdDataConverter.TsPointToTcVector3(measureStart);

            // Point1 becomes PositiveEnd and Point2 becomes NegativeEnd, the reverse of the
            // start-to-end order used for pencil segments.
            var tcdStartLine = new Segment3()
            {
                PositiveEnd = TcdDataConverter.TsPointToTcVector3(measureStartLinesegment.Point1),
                NegativeEnd = TcdDataConverter.TsPointToTcVector3(measureStartLinesegment.Point2),
            };

            var tcdEnd = TcdDataConverter.TsPointToTcVector3(measureEnd);

            var tcdEndLine = new Segment3()
            {
                PositiveEnd = TcdDataConverter.TsPointToTcVector3(measureEndLinesegment.Point1),
                NegativeEnd = TcdDataConverter.TsPointToTcVector3(measureEndLinesegment.Point2),
            };

            // The start pick holds the start point and edge, the end pick the end ones.
            var tcdStartPick = new MeasurementPick
            {
                LineSegment = tcdStartLine,
                Point = tcdStart,
                Type = MeasurementPickType.ArbitraryEdge
            };

            var tcdEndPick = new MeasurementPick
            {
                LineSegment = tcdEndLine,
                Point = tcdEnd,
                Type = MeasurementPickType.ArbitraryEdge

            };
       

        

            Measurement ms = new Measurement
            {
                Color = new Color
                {
                    A = 255,
                    R = 255,
                },
                Start = tcdStartPick,
                End = tcdEndPick,
                
                
            };

            Markups.Add(Guid.NewGuid().ToString(), ms);
        }

        /// <summary>
        /// A single straight segment: Position receives the start point and Position2 the end
        /// point.
        /// </summary>
        public void StoreSegmentMarkup(MarkupSegment segmentMarkup)
        {
            var startPoint = segmentMarkup.StartPoint;
            var endPoint = segmentMarkup.EndPoint;

            var tcdStartPoint = TcdDataConverter.TsPointToTcVector3(startPoint);
            var tcdEndPoint = TcdDataConverter.TsPointToTcVector3(endPoint);


            SegmentMarkup lm = new SegmentMarkup
            {
                Color = new Color
                {
                    A = 255,
                    R = 255,
                },
                Position = tcdStartPoint,
                Position2 = tcdEndPoint
                
            };

            Markups.Add(Guid.NewGuid().ToString(), lm);
        }

        /// <summary>
        /// The markup's Position receives the lead point, while TextPosition receives the text
        /// position; the text string is copied as given.
        /// </summary>
        public void StoreTextMarkup(MarkupText textMarkup)
        {
            var leadPoint = textMarkup.LeadPoint;
            var textPosition = textMarkup.TextPosition;

            var tcdLeadPoint = TcdDataConverter.TsPointToTcVector3(leadPoint);
            var tcdTextPosition = TcdDataConverter.TsPointToTcVector3(textPosition);


            var text = textMarkup.Text;

            TextMarkup tm = new TextMarkup
            {
                
                Color = new Color
                {
                    A = 255,
                    R = 255,
                },
                TextPosition= tcdTextPosition,
                Position = tcdLeadPoint,
                Text = text,
            };

            Markups.Add(Guid.NewGuid().ToString(), tm);
        }
    }
}
