using ShapeDetection;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Singleton instance that provides the ShapeDetector
    /// </summary>
    public sealed class ShapeDetectorLink
    {
        private static ShapeDetector shapeDetector;

        /// <summary>
        /// Gets the active singleton ShapeDetector instance. If no instance exists, a 
        /// new instance will be created and returned.
        /// </summary>
        public static ShapeDetector ShapeDetector
        {
            get
            {
                // Created on first access; every later access returns the same instance.
                if (shapeDetector == null)
                {
                    shapeDetector = new ShapeDetector();
                }
                return shapeDetector;
            }
        }
    }
}
