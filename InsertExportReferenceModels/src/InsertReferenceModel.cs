/*
 * Places, hides, finds and reads the project origin symbol, which is the reference model
 * ProjectOrigin.ifc in the model folder, and inserts other reference models at given locations.
 * Placement switches the Tekla work plane to a coordinate system built from an origin and a
 * rotation in degrees. The reference model is then inserted or modified at that plane's zero
 * point, and the previous plane is restored. SpatialRotation turns a rotation into a unit X axis,
 * and GetLocationFromSymbol turns the symbol's X axis back into degrees. All methods use the Model
 * connection opened by the constructor.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;

namespace InsertExportReferenceModels
{
    internal class InsertReferenceModel
    {
        /// <summary>
        /// Model connection used by every method; set once in the constructor.
        /// </summary>
        private readonly Model currentModel;
        /// <summary>
        /// File name of the symbol model. Lookups use it with a leading .\ as the reference model
        /// Filename, and CheckProjectOriginFile looks for it in the model folder.
        /// </summary>
        private const string ProjectOriginIfc = "ProjectOrigin.ifc";

        internal InsertReferenceModel()
        {
            // The readonly field is always null at this point, so each new instance opens its own
            // Model.
            if (currentModel == null)
            {
                currentModel = new Model();
            }
        }
        /// <summary>
        /// Method updates Project origin symbol or adds it if not exists
        /// </summary>
        /// <param name="oX">X-Coordinate</param>
        /// <param name="oY">Y-Coordinate</param>
        /// <param name="oZ">Z-Coordinate</param>
        /// <param name="r">Rotation</param>
        /// <returns>False if fails</returns>
        internal bool UpdateProjectOriginSymbol(double oX, double oY, double oZ, double r)
        {
            Location l = new Location();
            // currentPlane is kept only so it can be restored on every exit; matrix maps the given
            // coordinates into the plane the symbol is placed in.
            l.SetModelOrigin(out TransformationPlane currentPlane, out Matrix matrix);
            SpatialRotation(r, out double aX, out double aY);

            Point origin = matrix.Transform(new Point(oX, oY, oZ));
            Vector axisX = new Vector(aX, aY, 0);
            // axisY is axisX turned 90 degrees counterclockwise in the XY plane, e.g. r = 90 gives
            // axisX (0, 1) and axisY (-1, 0).
            Vector axisY = new Vector(-axisX.Y, axisX.X, 0);
            CoordinateSystem symbolCoordinates = new CoordinateSystem(origin, axisX, axisY);
            WorkPlaneHandler h = currentModel.GetWorkPlaneHandler();
            TransformationPlane plane = new TransformationPlane(symbolCoordinates);
            // The symbol is inserted at zero of this plane, so this plane alone gives its position
            // and rotation.
            _ = h.SetCurrentTransformationPlane(plane);
            if (!CheckProjectOriginFile())
            {
                // The previous plane is restored before returning false when the symbol file can
                // be neither found nor copied.
                _ = h.SetCurrentTransformationPlane(currentPlane);
                return false;
            }
            bool inserted = InsertRefModel(".\\" + ProjectOriginIfc);
            _ = h.SetCurrentTransformationPlane(currentPlane);
            // Changes are committed whether the insert or modify succeeded or not.
            currentModel.CommitChanges();
            return inserted;
        }
        /// <summary>
        /// Method hides Project origin
        /// </summary>
        internal void HideProjectOrigin()
        {
            // Nothing happens when no reference model has this filename.
            ReferenceModel existing = GetReferenceModel(".\\" + ProjectOriginIfc);
            if (existing != null)
            {
                existing.Visibility = ReferenceModel.VisibilityEnum.HIDDEN;
                _ = existing.Modify();
                currentModel.CommitChanges();
            }
        }
        /// <summary>
        /// Methos Zooms to Project origin symbol
        /// </summary>
        internal void ZoomToLocalSymbol()
        {
            ReferenceModel existing = GetReferenceModel(".\\" + ProjectOriginIfc);
            if (existing != null)
            {
                // Selecting the empty list first clears the current selection, so the zoom targets
                // just the symbol.
                ArrayList objectsToSelect = new ArrayList();
                Tekla.Structures.Model.UI.ModelObjectSelector modelObjectSelector = new Tekla.Structures.Model.UI.ModelObjectSelector();
                modelObjectSelector.Select(objectsToSelect);
                objectsToSelect.Add(existing);
                modelObjectSelector.Select(objectsToSelect);
                // Runs the ZoomToSelected command on the selection just made.
                Tekla.Structures.ModelInternal.Operation.dotStartAction("ZoomToSelected", String.Empty);
            }
        }
        /// <summary>
        /// Method insert the given reference model to local origin
        /// </summary>
        /// <param name="oX">X-Coordinate</param>
        /// <param name="oY">Y-Coordinate</param>
        /// <param name="oZ">Z-Coordinate</param>
        /// <param name="r">Rotation</param>
        /// <param name="insertoX">X-Coordinate</param>
        /// <param name="insertoY">Y-Coordinate</param>
        /// <param name="insertoZ">Z-Coordinate</param>
        /// <param name="insertaX">X-Axis</param>
        /// <param name="insertaY">Y-Axis</param>
        /// <param name="refModelPath">Path of the model file</param>
        /// <returns>False if insertion fails</returns>
        internal bool InsertRefModel(double oX, double oY, double oZ, double r, double insertoX, double insertoY, double insertoZ, double insertaX, double insertaY, string refModelPath)
        {
            // All points below are mapped with the matrix of the plane current on entry, taken
            // once here.
            WorkPlaneHandler h = currentModel.GetWorkPlaneHandler();
            TransformationPlane currentWorkPlane = h.GetCurrentTransformationPlane();
            Matrix localTransformationMatrix = currentWorkPlane.TransformationMatrixToLocal;

            Point o = localTransformationMatrix.Transform(new Point(0, 0, 0));
            Point xAxis = localTransformationMatrix.Transform(new Point(1, 0, 0));
            Point yAxis = localTransformationMatrix.Transform(new Point(0, 1, 0));
            // Subtracting the mapped origin from the mapped unit points leaves only the directions
            // of that plane's axes, without its offset.
            Vector aXx = new Vector(xAxis.X - o.X, xAxis.Y - o.Y, xAxis.Z - o.Z);
            Vector aYx = new Vector(yAxis.X - o.X, yAxis.Y - o.Y, yAxis.Z - o.Z);

            TransformationPlane defaultTransformationPlane = new TransformationPlane(new CoordinateSystem(o, aXx, aYx));
            _ = h.SetCurrentTransformationPlane(defaultTransformationPlane);

            SpatialRotation(r, out double aX, out double aY);
            o = localTransformationMatrix.Transform(new Point(oX, oY, oZ));
            Vector axisX = new Vector(aX, aY, 0);
            Vector axisY = new Vector(-axisX.Y, axisX.X, 0);
            TransformationPlane mainTransformationPlane = new TransformationPlane(new CoordinateSystem(o, axisX, axisY));
            // Each SetCurrentTransformationPlane call replaces the one before, so only
            // transformationPlane is active during the insert below.
            _ = h.SetCurrentTransformationPlane(mainTransformationPlane);

            o = localTransformationMatrix.Transform(new Point(insertoX, insertoY, insertoZ));
            // insertaX and insertaY are used as given and are not passed through the matrix,
            // unlike the insert point.
            axisX = new Vector(insertaX, insertaY, 0);
            axisY = new Vector(-axisX.Y, axisX.X, 0);
            TransformationPlane transformationPlane = new TransformationPlane(new CoordinateSystem(o, axisX, axisY));
            _ = h.SetCurrentTransformationPlane(transformationPlane);
            bool success = InsertRefModel(refModelPath);
            // The plane current on entry is restored whatever the insert returned.
            _ = h.SetCurrentTransformationPlane(currentWorkPlane);
            return success;
        }
        /// <summary>
        /// Method get locations values from given TextBox strings
        /// </summary>
        /// <param name="imp">True if impor origin</param>
        /// <param name="oXs">X-Coordinate as string</param>
        /// <param name="oYs">Y-Coordinate as string</param>
        /// <param name="oZs">Z-Coordinate as string</param>
        /// <param name="rs">Rotation as string</param>
        /// <param name="oX">X-Coordinate as output</param>
        /// <param name="oY">Y-Coordinate as output</param>
        /// <param name="oZ">Z-Coordinate as output</param>
        /// <param name="r">Rotation as output</param>
        /// <returns>False if something goes badly wrong</returns>
        internal bool GetUiLocationValues(bool imp, string oXs, string oYs, string oZs, string rs, out double oX, out double oY, out double oZ, out double r)
        {
            // Outputs start at zero; a parse error returns false and keeps any values already
            // parsed before the failure.
            oX = 0;
            oY = 0;
            oZ = 0;
            r = 0;
            try
            {
                if (imp)
                {
                    // For imported origins the texts are read in the current units and converted
                    // to millimetres.
                    ConversionTool.UnitConverter c = new ConversionTool.UnitConverter(true);
                    _ = c.TryConvertFromCurrentUnitsToMm(oXs, out oX);
                    _ = c.TryConvertFromCurrentUnitsToMm(oYs, out oY);
                    _ = c.TryConvertFromCurrentUnitsToMm(oZs, out oZ);
                    // The sign is taken from a leading minus in each text and applied after
                    // conversion.
                    if (oXs.StartsWith("-"))
                    {
                        oX = -oX;
                    }
                    if (oYs.StartsWith("-"))
                    {
                        oY = -oY;
                    }
                    if (oZs.StartsWith("-"))
                    {
                        oZ = -oZ;
                    }
                }
                else
                {
                    // Without imp the texts are parsed as plain numbers in the current culture,
                    // and any failure goes to the catch.
                    oX = double.Parse(oXs);
                    oY = double.Parse(oYs);
                    oZ = double.Parse(oZs);
                }
                // Rotation is always parsed as a plain number, for imported origins too.
                r = double.Parse(rs);
            }
            catch
            {
                return false;
            }
            // These loops bring r into range, e.g. 725 becomes 365 then 5, 360 becomes 0, and -400
            // becomes -40.
            while (r > 360)
            {
                r = r - 360;
            }
            while (r == 360 || r == -360)
            {
                r = 0;
            }
            while (r < -360)
            {
                r = r + 360;
            }
            return true;
        }
        /// <summary>
        /// Method get Coordinates and Rotation from Symbol
        /// </summary>
        /// <param name="oX">X-Coordinate as output</param>
        /// <param name="oY">Y-Coordinate as output</param>
        /// <param name="oZ">Z-Coordinate as output</param>
        /// <param name="r">Rotation as output</param>
        /// <returns>False if Symbol not found</returns>
        internal bool GetLocationFromSymbol(out double oX, out double oY, out double oZ, out double r)
        {
            oX = 0;
            oY = 0;
            oZ = 0;
            r = 0;

            ReferenceModel existing = GetReferenceModel(".\\" + ProjectOriginIfc);

            if (existing == null)
            {
                return false;
            }
            // Only the X and Y components of the symbol's X axis decide the rotation.
            CoordinateSystem coordinateSystem = existing.GetCoordinateSystem();
            oX = coordinateSystem.Origin.X;
            oY = coordinateSystem.Origin.Y;
            oZ = coordinateSystem.Origin.Z;
            double aX = coordinateSystem.AxisX.X;
            double aY = coordinateSystem.AxisX.Y;
            // Converts radians to degrees, about 57.2958 per radian.
            double multi = 360 / (2 * Math.PI);

            // Axis-aligned cases come first so the divisions below never divide by zero; when both
            // components are zero, the result is 180.
            if (aY == 0)
            {
                if (aX > 0)
                {
                    r = 0;
                }
                else
                {
                    r = 180;
                }
            }
            else if (aX == 0)
            {
                if (aY > 0)
                {
                    r = 90;
                }
                else
                {
                    r = -90;
                }
            }
            else if (aX > 0 && aY > 0)
            {
                // The quadrant branches give r between -90 and 270, e.g. axis (-1, 1) gives 180 -
                // 45 = 135 and axis (-1, -1) gives 45 + 180 = 225.
                r = Math.Atan(aY / aX) * multi;
            }
            else if (aX > 0 && aY < 0)
            {
                r = -Math.Atan(Math.Abs(aY) / aX) * multi;
            }
            else if (aX < 0 && aY > 0)
            {
                r = 180 - (Math.Atan(aY / Math.Abs(aX)) * multi);
            }

            else if (aX < 0 && aY < 0)
            {
                r = (Math.Atan(Math.Abs(aY) / Math.Abs(aX)) * multi) + 180;
            }

            return true;
        }
        /// <summary>
        /// Model get ReferenceModel by name
        /// </summary>
        /// <param name="name">Name of the reference model</param>
        /// <returns>Reference model if found, otherwise null</returns>
        private ReferenceModel GetReferenceModel(string name)
        {
            // Returns the first reference model whose Filename equals name exactly, compared case
            // sensitively, or null when none does.
            ReferenceModel objectToReturn = null;
            foreach (object currentObject in currentModel.GetModelObjectSelector().GetAllObjectsWithType(ModelObject.ModelObjectEnum.REFERENCE_MODEL))
            {
                if (currentObject is ReferenceModel model && model.Filename == name)
                {
                    objectToReturn = model;
                    break;
                }
            }
            return objectToReturn;
        }
        /// <summary>
        /// Method checks that Project Origin file exists and if not tries to copy
        /// </summary>
        /// <returns>False if file is missing</returns>
        private bool CheckProjectOriginFile()
        {
            // The model folder is ModelPath with every ".db1" removed, and the symbol file is
            // expected directly inside it.
            string projectOriginIfcFile = currentModel.GetInfo().ModelPath.Replace(".db1", string.Empty) + "\\" + ProjectOriginIfc;

            if (!File.Exists(projectOriginIfcFile))
            {
                // When the model folder lacks the file, the copy shipped next to the executing
                // assembly is copied in; a file already in the model folder is left as it is.
                string shippedProjectOriginFile = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + ProjectOriginIfc;
                if (!File.Exists(shippedProjectOriginFile))
                {
                    return false;
                }
                try
                {
                    // A copy failure, such as a folder that cannot be written, returns false
                    // rather than throwing.
                    File.Copy(shippedProjectOriginFile, projectOriginIfcFile);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Method insert reference model to zero in global system
        /// </summary>
        /// <param name="name">Name of the reference model</param>
        /// <returns>False if insertion fails</returns>
        private bool InsertRefModel(string name)
        {
            ReferenceModel existing = GetReferenceModel(name);
            double ox = 0;
            double oy = 0;
            double oz = 0;
            // Position is zero in the work plane current at the call, so the caller's plane
            // decides where the model lands.
            ReferenceModel refModel = new ReferenceModel();
            refModel.Filename = name;
            refModel.Position = new Point(ox, oy, oz);
            if (existing != null)
            {
                // An existing model with this filename is modified through its Identifier and made
                // visible again, so repeated calls reuse one reference model rather than inserting
                // another.
                refModel.Identifier = existing.Identifier;
                refModel.Visibility = ReferenceModel.VisibilityEnum.VISIBLE;
                return refModel.Modify();
            }
            return refModel.Insert();
        }
        /// <summary>
        /// Method computes coordinate system based on rotation
        /// </summary>
        /// <param name="r">Rotation as double</param>
        /// <param name="aX">X-axis</param>
        /// <param name="aY">Y-axis</param>
        private void SpatialRotation(double r, out double aX, out double aY)
        {
            // Builds the X axis as (±1, tan r), or an exact axis for multiples of 90, and
            // normalizes it. For example, r = 45 gives (1, 1), normalized to about (0.7071,
            // 0.7071).
            aX = 1;
            aY = 0;
            double radian = r / 180.0 * Math.PI;
            if (r == 0.0)
            {
                aX = 1;
                aY = 0;
            }
            else if (r < -270.0)
            {
                // Below -270 the direction equals r + 360, e.g. -300 gives (1, tan 60°) ≈ (1,
                // 1.732), pointing at 60 degrees.
                aX = 1;
                aY = Math.Tan(radian);
            }
            else if (r == -270.0)
            {
                aX = 0;
                aY = 1;
            }
            else if (r < -180.0 && r > -270.0)
            {
                aX = -1;
                aY = -Math.Tan(radian);
            }
            else if (r == -180.0)
            {
                aX = -1;
                aY = 0;
            }
            else if (r < -90.0 && r > -180.0)
            {
                // When the axis points into negative X, aX is -1 and tan is negated, because tan
                // repeats every 180 degrees; e.g. r = -135 gives (-1, -1).
                aX = -1;
                aY = -Math.Tan(radian);
            }
            else if (r == -90.0)
            {
                aX = 0;
                aY = -1;
            }
            else if (r < 0.0 && r > -90.0)
            {
                aX = 1;
                aY = Math.Tan(radian);
            }
            else if (r > 0.0 && r < 90.0)
            {
                aX = 1;
                aY = Math.Tan(radian);
            }
            else if (r == 90.0)
            {
                aX = 0;
                aY = 1;
            }
            // This chain and the next start fresh ifs, so angles above 90 are settled here after
            // the first chain matched nothing for them; r = 180 keeps aY = 0 from the start.
            if (r > 90.0 && r < 180.0)
            {
                aX = -1;
                aY = -Math.Tan(radian);
            }
            else if (r == 180.0)
            {
                aX = -1;
            }
            if (r > 180.0 && r < 270.0)
            {
                aX = -1;
                aY = -Math.Tan(radian);
            }
            else if (r == 270.0)
            {
                aX = 0;
                aY = -1;
            }
            else if (r > 270.0)
            {
                // Above 270 the direction equals r - 360, e.g. 300 gives (1, tan 300°) ≈ (1,
                // -1.732), pointing at -60 degrees.
                aX = 1;
                aY = Math.Tan(radian);
            }
            Vector v = new Vector(aX, aY, 0);
            // Normalizing makes the outputs a unit vector, so for r from -360 to 360 they equal
            // cos r and sin r, e.g. r = 180 gives (-1, 0).
            _ = v.Normalize();
            aX = v.X;
            aY = v.Y;
        }
    }
}
