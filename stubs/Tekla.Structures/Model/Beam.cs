// Stand-in for the CAD host's Tekla.Structures.Model.Beam: a part with a name, profile and material.
namespace Tekla.Structures.Model
{
    public class Beam : Part
    {
        public string Name { get; set; } = string.Empty;

        public Profile Profile { get; set; } = new Profile();

        public Material Material { get; set; } = new Material();

        internal override ModelObjectEnum ObjectType => ModelObjectEnum.BEAM;

        /// <summary>In the current work plane.</summary>
        public Geometry3d.Point StartPoint { get; set; } = new Geometry3d.Point();

        /// <summary>In the current work plane.</summary>
        public Geometry3d.Point EndPoint { get; set; } = new Geometry3d.Point();

        // The ends in global coordinates, as inserted or modified.
        private Geometry3d.Point globalStart = new Geometry3d.Point(), globalEnd = new Geometry3d.Point();

        internal override Geometry3d.AABB GlobalBox => Boxes.Around(globalStart, globalEnd);

        /// <summary>LENGTH is the distance between the ends, NAME the name.</summary>
        internal override object ReportProperty(string name) =>
            name == "LENGTH" ? Geometry3d.Distance.PointToPoint(globalStart, globalEnd) : name == "NAME" ? Name : base.ReportProperty(name);

        internal override bool ToModel(ModelState model)
        {
            globalStart = model.Plane.ToGlobal(StartPoint);
            globalEnd = model.Plane.ToGlobal(EndPoint);
            return true;
        }

        internal override ModelObject FromModel(ModelState model)
        {
            var copy = (Beam)Copy();
            copy.StartPoint = model.Plane.ToLocal(globalStart);
            copy.EndPoint = model.Plane.ToLocal(globalEnd);
            return copy;
        }

        internal override ModelObject Copy()
        {
            var copy = (Beam)base.Copy();
            copy.Profile = new Profile { ProfileString = Profile.ProfileString };
            copy.Material = new Material { MaterialString = Material.MaterialString };
            return copy;
        }
    }
}
