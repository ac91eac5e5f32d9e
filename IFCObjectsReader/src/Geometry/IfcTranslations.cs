using System;
using Tekla.Structures.Geometry3d;

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Class for creating transformed matrices
    /// </summary>
    public class IfcTranslations
    {
        #region DefaultFields

        /// <summary>
        /// The three axes are the columns of the linear part and origin is the translation;
        /// together they map local coordinates into the parent system.
        /// </summary>
        private Vector x;
        private Vector y;
        private Vector z;
        private Point origin;            

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public IfcTranslations()           
        {
            // Starts as the identity, so points and vectors pass through unchanged until Set or
            // Combine is called.
            x = new Vector(1, 0, 0);
            y = new Vector(0, 1, 0);
            z = new Vector(0, 0, 1);
            origin = new Point(0, 0, 0);
        }

        #endregion

        #region Methods 

        /// <summary>
        /// This function gets the points and vectors in a different system of coordinate from the scene
        /// and returns as out values the points and vectors in the scene coordinates
        /// </summary>
        /// <param name="pointGlobal"> returns a Point in the global coordinates</param>
        /// <param name="pointLocal"> the Point in the other system of coordinates</param>  
        public void CalcGlobalPoint(ref Point pointGlobal, Point pointLocal)
        {
            Point tmpPoint = new Point();
            // Global = x*px + y*py + z*pz + origin. Example: with x=(0,1,0), y=(-1,0,0), z=(0,0,1)
            // and origin (10,0,0), the local point (2,0,0) maps to (10,2,0).
            tmpPoint.X = this.x.X * pointLocal.X + this.y.X * pointLocal.Y + this.z.X * pointLocal.Z + this.origin.X;
            tmpPoint.Y = this.x.Y * pointLocal.X + this.y.Y * pointLocal.Y + this.z.Y * pointLocal.Z + this.origin.Y;
            tmpPoint.Z = this.x.Z * pointLocal.X + this.y.Z * pointLocal.Y + this.z.Z * pointLocal.Z + this.origin.Z;
            pointGlobal = tmpPoint;
        }

        /// <summary>
        /// This function gets the points and vectors in a different system of coordinate from the scene
        /// and returns as out values the points and vectors in the scene coordinates
        /// </summary>
        /// <param name="pointGlobal"> returns a Vector in the global coordinates</param>
        /// <param name="pointLocal"> the Vector in the other system of coordinates</param>   
        public void CalcGlobalVector(ref Vector pointGlobal, Vector pointLocal)
        {
            Vector tmpVector = new Vector();
            // Same mapping as for points but without the origin, so directions are rotated and
            // scaled and never shifted.
            tmpVector.X = this.x.X * pointLocal.X + this.y.X * pointLocal.Y + this.z.X * pointLocal.Z;
            tmpVector.Y = this.x.Y * pointLocal.X + this.y.Y * pointLocal.Y + this.z.Y * pointLocal.Z;
            tmpVector.Z = this.x.Z * pointLocal.X + this.y.Z * pointLocal.Y + this.z.Z * pointLocal.Z;
            pointGlobal = tmpVector;
        }


        /// <summary>
        /// Gets the x, y, z, origin and the scale for each x, y ,z axis 
        /// </summary>
        /// <param name="x"> x axis</param>
        /// <param name="y"> y axis</param>
        /// <param name="z"> z axis</param>
        /// <param name="offsSet"> the origin offset for the x, y, z axis system</param>
        /// <param name="scaleX"> the scale factor for x axis </param>
        /// <param name="scaleY"> the scale factor for y axis </param>
        /// <param name="scaleZ"> the scale factor for z axis </param>
        public void Set(Vector x, Vector y, Vector z, Point offsSet, double scaleX, double scaleY, double scaleZ)
        {
            // The scale is stored in the axes themselves, so after this call the axes are no
            // longer unit length; CalcToGlobal normalizes them again.
            this.x = x * scaleX;
            this.y = y * scaleY;
            this.z = z * scaleZ;
            this.origin = offsSet;
        }

        /// <summary>
        /// Combines the translation object given to the function in order to acqiure the transformed IfcTranslation
        /// </summary>
        /// <param name="offset">the IfcTranslation object type</param>
        public void Combine(IfcTranslations offset)
        {
            //the origin to 3d points
            double[,] org3d = new double[,] {{ this.x.X, this.y.X, this.z.X, this.origin.X},
                                             { this.x.Y, this.y.Y, this.z.Y, this.origin.Y },
                                             { this.x.Z, this.y.Z, this.z.Z, this.origin.Z},
                                             { 0, 0, 0, 1} };
            //the offset to 3d points                                
            double[,] offsetTran3d = new double[,] {{ offset.x.X, offset.y.X, offset.z.X, offset.origin.X},
                                             { offset.x.Y, offset.y.Y, offset.z.Y, offset.origin.Y },
                                             { offset.x.Z, offset.y.Z, offset.z.Z, offset.origin.Z},
                                             { 0, 0, 0, 1} };
                                     
            //the result matrix
            double[,] mult = new double[4, 4];
            //multiplying the org3d with offsetTran3d to get again a 4 x 4 matrix
            for (uint i = 0; i < 4; i++)
            {
                for (uint j = 0; j < 4; j++)
                {
                    for (uint k = 0; k < 4; k++)
                    {
                        // Computes offset * this, so this transform is applied first and offset
                        // second; swapping the operands gives a different result whenever the two
                        // transforms do not commute.
                        mult[i, j] += offsetTran3d[i, k] * org3d[k, j];
                    }
                }
            }

            //convert the mult matrix values to the lattice axis and origin values
            this.x.X = mult[0, 0];
            this.x.Y = mult[1, 0];
            this.x.Z = mult[2, 0];

            this.y.X = mult[0, 1];
            this.y.Y = mult[1, 1];
            this.y.Z = mult[2, 1];

            this.z.X = mult[0, 2];
            this.z.Y = mult[1, 2];
            this.z.Z = mult[2, 2];

            // Column 3 of the product is the new origin and columns 0 to 2 are the new axes; the
            // bottom row stays 0,0,0,1 and is not read back.
            this.origin.X = mult[0, 3];
            this.origin.Y = mult[1, 3];
            this.origin.Z = mult[2, 3];
        }

        /// <summary>
        /// Calculate the transformation matrix axis, origin to the global coordinate system
        /// </summary>
        /// <param name="sys">the coordinate system of the temporary transormation matrix</param>
        public void CalcToGlobal(IfcTranslations sys)
        {
            
            //the systems values to points and vectors 
            Point sysOrigin = new Point();
            Vector sysX = new Vector();
            Vector sysY = new Vector();
            Vector sysZ = new Vector();

            // sys is given in this transform's frame. Its origin and axes are mapped through the
            // current values before any field is overwritten, because both mapping methods read x,
            // y, z and origin.
            CalcGlobalPoint(ref sysOrigin, sys.origin);
            CalcGlobalVector(ref sysX, sys.x);
            CalcGlobalVector(ref sysY, sys.y);
            CalcGlobalVector(ref sysZ, sys.z);
            
            //set the system values to the transformation matrix values
            origin = sysOrigin;
            // The axes are normalized after assignment, which removes any scale that Set put into
            // them and leaves only rotation plus translation.
            x = sysX;
            y = sysY;
            z = sysZ;

            //normalize the axis
            x.Normalize(1);
            y.Normalize(1);
            z.Normalize(1);
        }

        /// <summary>
        /// Sets the axis and the origin of the tranlation matrix
        /// </summary>
        /// <param name="origin">the point that defines the Catesian point</param>
        /// <param name="z">the direction that defines the Z axis</param>
        /// <param name="x">the direction that defines the X axis</param>
        public void Set(Point origin, Vector z, Vector x)
        {
            this.origin = origin;
            this.z = z;
            this.x = x;
            // y is z cross x, which gives a right-handed frame. Example: z=(0,0,1) and x=(1,0,0)
            // give y=(0,1,0). y is unit length and perpendicular only if z and x already are,
            // because it is not normalized here.
            this.y = new Vector(this.z.Y * this.x.Z - this.z.Z * this.x.Y, this.z.Z * this.x.X - this.z.X * this.x.Z, this.z.X * this.x.Y - this.z.Y * this.x.X);
        }

        #endregion
    }
}
