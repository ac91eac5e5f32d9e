using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Class for a arbitrary profile 
    /// </summary>
    public class ArbitraryProfileData
    {
        /// <summary>
        /// Constructor of the arbiturary profile
        /// </summary>
        /// <param name="profileName">string for a profile name (should be unique)</param>
        /// <param name="polygonPoints">List of polygon points</param>
        /// <param name="polygonChamfers">List of polygon chamfers</param>
        public ArbitraryProfileData(string profileName, List<Point> polygonPoints, List<double> polygonChamfers)
        {
            // Set assigns all three properties straight away, so this null does not last.
            PolygonPoints = null;
            Set(profileName, polygonPoints, polygonChamfers);
        }

        #region properties

        /// <summary>
        /// Profile name
        /// </summary>
        public string ProfileName { get; set; }
        /// <summary>
        /// Polygon points
        /// </summary>
        public List<Point> PolygonPoints { get; private set; }

        /// <summary>
        /// Polygon chamfers
        /// </summary>
        public  List<double> PolygonChamfers { get; private set; }           

        #endregion

        #region Methods

        /// <summary>
        /// Set functions for each parameter in the arbitrary profile
        /// </summary>
        /// <param name="profileName">string for a profile name (should be unique)</param>
        /// <param name="polygonPoints">List of polygon points</param>
        /// <param name="polygonChamfers">List of polygon chamfers</param>
        public void Set(string profileName, List<Point> polygonPoints, List<double> polygonChamfers)
        {
            ProfileName = profileName;
            // The lists are stored by reference, so later changes the caller makes to them show
            // through this object.
            PolygonPoints = polygonPoints;
            PolygonChamfers = polygonChamfers;
        }

        #endregion
    }
}
