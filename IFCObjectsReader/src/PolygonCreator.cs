using System.Collections.Generic;
using IFCObjectsReader.Data;
using Tekla.Structures.Geometry3d;
using IFCObjectsReader.Geometry;

namespace IFCObjectsReader
{
	public class PolygonCreator
	{
		/// <summary>
		/// One geometry tool per creator, shared by both methods.
		/// </summary>
		IfcObjectReaderGeometryTool ifcGeometryTool;

		public PolygonCreator()
		{
			this.ifcGeometryTool = new IfcObjectReaderGeometryTool();
		}

		/// <summary>
		/// Calculates a polygon for the given IfcObjectGeometryData that is in Local Coordinate System
		/// Points are Arc Middele Points
		/// </summary>
		/// <param name="objectGeometryData"></param>
		/// <param name="points"></param>
		/// <param name="chamfers"></param>
		public void GetPolygonPointsArcMiddelePoint( IfcObjectGeometryData objectGeometryData, out List<Point> points, out List<double> chamfers )
		{
			List<Point> p2DPoints = null;
			CoordinateSystem outputCoordSys;
			// The bool is the only difference from GetPolyBeamPointsArcMiddelePoint; false here,
			// true there for parametric profiles and polybeams with chamfers.
			this.ifcGeometryTool.GetPolygonInLocalCoordsys(objectGeometryData, out outputCoordSys, false, out p2DPoints, out chamfers);
			// Points come back in the work plane of outputCoordSys and are mapped out of it, so
			// the caller must not transform them again; chamfers are passed through untouched.
			points = IfcObjectReaderGeometryTool.TransformPointsFromWorkPlane(outputCoordSys, p2DPoints);
		}

		/// <summary>
		/// Calculates a polygon for the IfcObjectGeometryData that is parametric profile or a polybeam with chamfers and is in Local Coordinate System
		/// Points are Arc Middele Points
		/// </summary>
		/// <param name="objectGeometryData"></param>
		/// <param name="points"></param>
		/// <param name="chamfers"></param>
		public void GetPolyBeamPointsArcMiddelePoint( IfcObjectGeometryData objectGeometryData, out List<Point> points, out List<double> chamfers )
		{
			List<Point> p2DPoints = null;
			CoordinateSystem outputCoordSys;
			// True selects the polybeam path; results otherwise follow the same steps as the
			// polygon method.
			this.ifcGeometryTool.GetPolygonInLocalCoordsys(objectGeometryData, out outputCoordSys, true, out p2DPoints, out chamfers);
			points = IfcObjectReaderGeometryTool.TransformPointsFromWorkPlane(outputCoordSys, p2DPoints);
		}
	}
}
