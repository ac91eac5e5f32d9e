// Stand-in for the CAD host's Tekla.Structures.Model.ModelObject: an object of the in-memory model.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public abstract class ModelObject
    {
        public enum ModelObjectEnum { UNKNOWN, BEAM, POLYBEAM, CONTOURPLATE, BOLT_ARRAY, BREP, REFERENCE_MODEL }

        public Identifier Identifier { get; set; } = new Identifier();

        internal abstract ModelObjectEnum ObjectType { get; }

        public bool Insert() => ModelState.Current.Insert(this);

        public bool Modify() => ModelState.Current.Modify(this);

        public bool Delete() => ModelState.Current.Delete(this);

        // The object's user-defined attributes; the copies of one model object share them.
        internal Dictionary<string, object> UserProperties = new Dictionary<string, object>();

        /// <summary>True when the object (by its ID) is in the model.</summary>
        public bool Select() => Identifier.IsValid() && ModelState.Current.Objects(o => o.Identifier.ID == Identifier.ID).Count > 0;

        public bool SetUserProperty(string name, string value) => SetUser(name, value);

        public bool SetUserProperty(string name, int value) => SetUser(name, value);

        public bool SetUserProperty(string name, double value) => SetUser(name, value);

        /// <summary>False, and value untouched, when the property is not set or has another type; so for the others.</summary>
        public bool GetUserProperty(string name, ref string value) => Read(User(name), ref value);

        public bool GetUserProperty(string name, ref int value) => Read(User(name), ref value);

        public bool GetUserProperty(string name, ref double value) => Read(User(name), ref value);

        public bool GetReportProperty(string name, ref string value) => Read(ReportProperty(name), ref value);

        public bool GetReportProperty(string name, ref int value) => Read(ReportProperty(name), ref value);

        public bool GetReportProperty(string name, ref double value) => Read(ReportProperty(name), ref value);

        /// <summary>The box the object takes, in global coordinates; null for an object with no shape.</summary>
        internal virtual AABB GlobalBox => null;

        /// <summary>
        /// A report property: "USERDEFINED.name" is the user property name, BOUNDING_BOX_MIN_X (and MAX, Y, Z) the
        /// object's box in the current work plane; null for any other.
        /// </summary>
        internal virtual object ReportProperty(string name)
        {
            const string userDefined = "USERDEFINED.", box = "BOUNDING_BOX_";
            if (name.StartsWith(userDefined)) return User(name.Substring(userDefined.Length));
            if (GlobalBox == null || !name.StartsWith(box) || name.Length != box.Length + 5) return null;
            var local = Boxes.ToLocal(ModelState.Current.Plane, GlobalBox);
            var corner = name.Substring(box.Length, 4) == "MIN_" ? local.MinPoint : name.Substring(box.Length, 4) == "MAX_" ? local.MaxPoint : null;
            switch (corner == null ? ' ' : name[name.Length - 1])
            {
                case 'X': return corner.X;
                case 'Y': return corner.Y;
                case 'Z': return corner.Z;
                default: return null;
            }
        }

        private bool SetUser(string name, object value)
        {
            lock (UserProperties) UserProperties[name] = value;
            return true;
        }

        private object User(string name)
        {
            lock (UserProperties) return UserProperties.TryGetValue(name, out var value) ? value : null;
        }

        private static bool Read<T>(object stored, ref T value)
        {
            if (!(stored is T typed)) return false;
            value = typed;
            return true;
        }

        internal virtual ModelObject Copy() => (ModelObject)MemberwiseClone();

        /// <summary>Brings this object from the current work plane into the model's global coordinates.</summary>
        internal virtual bool ToModel(ModelState model) => true;

        /// <summary>A copy of this stored object in the current work plane.</summary>
        internal virtual ModelObject FromModel(ModelState model) => Copy();
    }
}
