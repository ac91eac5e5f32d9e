// Stand-in for the CAD host's Tekla.Structures.Model.ProjectInfo: the project's user-defined attributes.
namespace Tekla.Structures.Model
{
    public class ProjectInfo
    {
        private readonly ModelState model;

        internal ProjectInfo(ModelState model) { this.model = model; }

        /// <summary>The model's GUID, made from its folder, so it stays the same for one model.</summary>
        public string GUID
        {
            get
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    return new System.Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(model.ModelPath))).ToString();
            }
        }

        public bool SetUserProperty(string name, string value)
        {
            lock (model.UserProperties) model.UserProperties[name] = value;
            return true;
        }

        /// <summary>False, and value untouched, when the property is not set or is not a text.</summary>
        public bool GetUserProperty(string name, ref string value)
        {
            lock (model.UserProperties)
            {
                if (!model.UserProperties.TryGetValue(name, out var stored) || !(stored is string text)) return false;
                value = text;
                return true;
            }
        }

        /// <summary>The open model's base points.</summary>
        public static System.Collections.Generic.List<BasePoint> GetBasePoints()
        {
            var basePoints = ModelState.Current.BasePoints;
            lock (basePoints) return basePoints.ConvertAll(b => b.Copy());
        }

        /// <summary>An empty base point (no GUID, no name, no offset or turn) when none has the name.</summary>
        public static BasePoint GetBasePointByName(string name) => GetBasePoints().Find(b => b.Name == name) ?? new BasePoint();

        /// <summary>An empty base point when none has the GUID.</summary>
        public static BasePoint GetBasePointByGuid(System.Guid guid) => GetBasePoints().Find(b => b.Guid == guid) ?? new BasePoint();

        /// <summary>The base point whose coordinate system is the current work plane; null when there is none.</summary>
        public static BasePoint GetCurrentCoordsysBasePoint()
        {
            var plane = ModelState.Current.Plane;
            return GetBasePoints().Find(b =>
            {
                var system = b.GetCoordinateSystem();
                return Geometry3d.Point.AreEqual(plane.ToLocal(system.Origin), new Geometry3d.Point())
                    && Geometry3d.Point.AreEqual(plane.DirectionToLocal(system.AxisX), new Geometry3d.Vector(1, 0, 0))
                    && Geometry3d.Point.AreEqual(plane.DirectionToLocal(system.AxisY), new Geometry3d.Vector(0, 1, 0));
            });
        }

        public bool SetUserProperty(string name, double value)
        {
            lock (model.UserProperties) model.UserProperties[name] = value;
            return true;
        }

        /// <summary>False, and value untouched, when the property is not set or is not a number.</summary>
        public bool GetUserProperty(string name, ref double value)
        {
            lock (model.UserProperties)
            {
                if (!model.UserProperties.TryGetValue(name, out var stored) || !(stored is double number)) return false;
                value = number;
                return true;
            }
        }
    }
}
