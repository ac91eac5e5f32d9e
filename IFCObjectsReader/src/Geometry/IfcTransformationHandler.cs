using System.Collections.Generic;
using IFCObjectsReader.Data;
using Tekla.Structures.Geometry3d;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// This class handles location-, object-, position-, and mapping translations
    /// Gathers information from ifc data, to calculate transformation translations
    /// </summary>
    public class IfcTransformationHandler
    {
        //---------------------------------------------------
        #region Private fields
        //---------------------------------------------------
        private IfcTranslations globalTranslations = new IfcTranslations();
        /// <summary>
        /// Each translation set starts default-constructed and is replaced only when
        /// SetAllTransformations finds the matching placement.
        /// </summary>
        private IfcTranslations objectTranslations = new IfcTranslations();
        private IfcTranslations mappingTranslations = new IfcTranslations();
        private IfcTranslations profileTranslations = new IfcTranslations();
        private IfcTranslations positionTSTranslations = new IfcTranslations();
        public enum TransformationFlag
        {
            All,
            AllExceptProfile
        }

        #endregion

        /// <summary>
        /// The reference model position is used only by the cut-plane transforms.
        /// </summary>
        public void SetReferenceModelPosition(CoordinateSystem coordSys)
        {
            IfcPlacements.ReadTSPositionPlacement(coordSys, ref positionTSTranslations);
        }

        /// <summary>
        /// Transforms the point ts global.
        /// </summary>
        /// <param name="origPoint">The orig point.</param>
        /// <param name="flag">The flag.</param>
        /// <returns>Point calculated from orig point with transformation matrix</returns>
        public Point TransformPointTsGlobal(Point origPoint,TransformationFlag flag)
        {
            // Points go from the innermost placement to the outermost: profile, object, mapping,
            // then global. Changing this order changes the result.
            if (flag != TransformationFlag.AllExceptProfile)
                profileTranslations.CalcGlobalPoint(ref origPoint, origPoint);            
            objectTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            mappingTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            globalTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            
            return origPoint;
        }

        /// <summary>
        /// Gets the position translations.
        /// </summary>
        /// <returns>Translations.</returns>
        public IfcTranslations GetPositionTranslations()
        {
            return positionTSTranslations;
        }

        /// <summary>
        /// Sets all transformations
        /// </summary>
        /// <returns>Translations</returns>
        public bool SetAllTransformations(ExtrusionItemParameters extrusionItemParameters, uint recursionLevel, double lengthFactor)
        {
            // The object placement is read every time, and the cast assumes it is an
            // IfcLocalPlacement. The other placements are read only when present; otherwise their
            // earlier values remain.
            IfcPlacements.ReadGlobalPlacement((IIfcLocalPlacement)extrusionItemParameters.ObjectPlacement, ref globalTranslations, recursionLevel, lengthFactor);
            if (extrusionItemParameters.ProfilePosition != null || extrusionItemParameters.ProfileTransformationOperators != null)
                IfcPlacements.ReadAxis2Placement2D(extrusionItemParameters.ProfilePosition, extrusionItemParameters.ProfileTransformationOperators, ref profileTranslations, lengthFactor, extrusionItemParameters.IfcRepresentationItem.ifcType);
            
            if (extrusionItemParameters.Position != null)
                IfcPlacements.ReadAxis2Placement3D(extrusionItemParameters.Position, ref objectTranslations, lengthFactor);
            if (extrusionItemParameters.MappingTarget != null)
                IfcPlacements.ReadMappingPlacement(extrusionItemParameters.MappingTarget, ref mappingTranslations, lengthFactor);
            
            // This method always returns true.
            return true;
        }

        /// <summary>
        /// Transforms the point ts global.
        /// </summary>
        /// <param name="origPoint">The orig point.</param>
        /// <returns>Point calculated from orig point with transformation matrix</returns>
        public Point TransformPointTsGlobal(Point origPoint)
        {
            // This uses the same profile, object, mapping, global order as the flagged overload
            // with the All flag.
            profileTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            objectTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            mappingTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            globalTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            return origPoint;
        }

        /// <summary>
        /// Transforms the cut plane point ts global.
        /// </summary>
        /// <param name="origPoint">The orig point.</param>
        /// <returns></returns>
        public Point TransformCutPlanePointTsGlobal(Point origPoint)
        {
            // Cut-plane points skip the profile, object and mapping placements. They take the
            // global placement, then the reference model position.
            globalTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            positionTSTranslations.CalcGlobalPoint(ref origPoint, origPoint);
            return origPoint;
        }

        /// <summary>
        /// Transforms the vector ts global.
        /// </summary>
        /// <param name="origVector">The orig vector.</param>
        /// <returns>Vector calculated from orig vector with transformation matrix</returns>
        public Vector TransformVectorTsGlobal(Vector origVector)
        {
            // Vectors go through the same order as points. Whether translation parts are applied
            // depends on CalcGlobalVector.
            profileTranslations.CalcGlobalVector(ref origVector, origVector);
            objectTranslations.CalcGlobalVector(ref origVector, origVector);
            mappingTranslations.CalcGlobalVector(ref origVector, origVector);
            globalTranslations.CalcGlobalVector(ref origVector, origVector);
            return origVector;
        }

        /// <summary>
        /// Transforms the vector ts global.
        /// </summary>
        /// <param name="origVector">The orig vector.</param>
        /// <param name="flag">The flag.</param>
        /// <returns>Vector calculated from orig vector with transformation matrix</returns>
        public Vector TransformVectorTsGlobal(Vector origVector, TransformationFlag flag)
        {
            // With AllExceptProfile, the profile placement is skipped, for data that is already in
            // profile coordinates.
            if (flag != TransformationFlag.AllExceptProfile)
                profileTranslations.CalcGlobalVector(ref origVector, origVector);            
            objectTranslations.CalcGlobalVector(ref origVector, origVector);
            mappingTranslations.CalcGlobalVector(ref origVector, origVector);
            globalTranslations.CalcGlobalVector(ref origVector, origVector);
            return origVector;
        }

        /// <summary>
        /// Transforms the cut plane vector ts global.
        /// </summary>
        /// <param name="origVector">The orig vector.</param>
        /// <returns></returns>
        public Vector TransformCutPlaneVectorTsGlobal(Vector origVector)
        {
            // This follows the same order as the cut-plane points: global, then the reference
            // model position.
            globalTranslations.CalcGlobalVector(ref origVector, origVector);
            positionTSTranslations.CalcGlobalVector(ref origVector, origVector);
            return origVector;
        }

        /// <summary>
        /// Transforms the point list to ts.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns> List of TS points</returns>
        public List<Point> TransformPointListToTS(List<Point> points, double lengthFactor)
        {
            List<Point> calculatedPointList = null;
            // A null or empty input returns null, not an empty list.
            if (points != null && points.Count > 0)
            {
                calculatedPointList = new List<Point>();
                for (int i = 0; i < points.Count; i++)
                {
                    // Points are scaled to final units before transforming, and Z is always forced
                    // to 0 because input is treated as 2D profile points.
                    Point scaledPoint = new Point(points[i].X * lengthFactor, points[i].Y * lengthFactor, 0);
                    Point transformedPoint = TransformPointTsGlobal(scaledPoint);
                    calculatedPointList.Add(transformedPoint);
                }
            }
            return calculatedPointList;
        }

        /// <summary>
        /// Transforms the point list to ts points
        /// </summary>
        /// <param name="points">The points</param>
        /// <param name="lengthFactor">The length factor</param>
        /// <param name="flag">The flag</param>
        /// <param name="planeMask">The plane mask</param>
        /// <returns>List of TS points</returns>
        public List<Point> TransformPointListToTS(List<Point> points, double lengthFactor, TransformationFlag flag, Point planeMask)
        {
            List<Point> calculatedPointList = null;
            if (points != null && points.Count > 0)
            {
                calculatedPointList = new List<Point>();
                for (int i = 0; i < points.Count; i++)
                {
                    // Each component is multiplied by the mask, so a 0 in the mask flattens that
                    // axis. A mask of (1,1,0) keeps only the XY plane.
                    Point scaledPoint = new Point(points[i].X * lengthFactor * planeMask.X, points[i].Y * lengthFactor * planeMask.Y, points[i].Z * lengthFactor * planeMask.Z);
                    Point transformedPoint = TransformPointTsGlobal(scaledPoint,flag);
                    calculatedPointList.Add(transformedPoint);
                }
            }
            return calculatedPointList;
        }


    }
}
