// Stand-in for the CAD host's Tekla.Structures.Model.ReferenceModel: a file shown in the model at a position.
// A relative file name (".\name") is found in the model folder; the file must exist when it is set. The placement follows the work
// plane that is current when the object is inserted or modified; its box is the point where it stands (its content is not read).
using System;
using System.Collections.Generic;
using System.IO;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class ReferenceModel : ModelObject
    {
        public enum VisibilityEnum { VISIBLE, HIDDEN }

        public string Filename { get; set; } = string.Empty;

        /// <summary>In the current work plane.</summary>
        public Point Position { get; set; } = new Point();

        public VisibilityEnum Visibility { get; set; } = VisibilityEnum.VISIBLE;

        // The axes in the work plane the object was made or read in, and the placement in global coordinates.
        private Vector axisX = new Vector(1, 0, 0);
        private Vector axisY = new Vector(0, 1, 0);
        private CoordinateSystem global;

        internal override ModelObjectEnum ObjectType => ModelObjectEnum.REFERENCE_MODEL;

        internal override AABB GlobalBox => global == null ? null : Boxes.Around(global.Origin);

        /// <summary>A version of the file, kept in the model folder under the hash of its content.</summary>
        public class Revision
        {
            public string Hash { get; internal set; }

            internal string RelativePath;
        }

        // Inserting, or modifying with another file name, keeps the file as a revision and makes it the current one.
        private const string RevisionFolder = "ReferenceModels";
        private List<Revision> revisions = new List<Revision>();
        private Revision current;
        private string revisedFilename;

        public double Scale { get; set; } = 1;

        public Guid BasePointGuid { get; set; }

        /// <summary>The current revision's file, relative to the model folder (".\ReferenceModels\hash.ext"); empty before insertion.</summary>
        public string ActiveFilePath => current?.RelativePath ?? string.Empty;

        public Revision GetCurrentRevision() => current;

        public List<Revision> GetRevisions() => new List<Revision>(revisions);

        /// <summary>Makes the revision with that hash the current one (kept by Modify); false when there is none.</summary>
        public bool SetAsCurrentRevision(Revision revision)
        {
            var found = revisions.Find(r => r.Hash == revision?.Hash);
            if (found == null) return false;
            current = found;
            return true;
        }

        private void KeepRevision(ModelState model, string file)
        {
            string hash;
            using (var sha = System.Security.Cryptography.SHA1.Create())
                hash = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(file))).Replace("-", string.Empty).ToLowerInvariant();
            current = revisions.Find(r => r.Hash == hash);
            if (current == null)
            {
                var name = hash + Path.GetExtension(file);
                var target = Path.Combine(model.ModelPath, RevisionFolder, name);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (!File.Exists(target)) File.Copy(file, target);
                current = new Revision { Hash = hash, RelativePath = Path.Combine(".", RevisionFolder, name) };
                revisions = new List<Revision>(revisions) { current };
            }
            revisedFilename = Filename;
        }

        /// <summary>The placement in the current work plane.</summary>
        public CoordinateSystem GetCoordinateSystem()
        {
            var plane = ModelState.Current.Plane;
            var placement = global ?? new CoordinateSystem(plane.ToGlobal(Position), plane.DirectionToGlobal(axisX), plane.DirectionToGlobal(axisY));
            return new CoordinateSystem(plane.ToLocal(placement.Origin), plane.DirectionToLocal(placement.AxisX), plane.DirectionToLocal(placement.AxisY));
        }

        internal override ModelObject Copy()
        {
            var copy = (ReferenceModel)base.Copy();
            copy.Position = new Point(Position);
            return copy;
        }

        internal override bool ToModel(ModelState model)
        {
            var name = Filename.Replace('\\', Path.DirectorySeparatorChar);
            if (name.StartsWith("." + Path.DirectorySeparatorChar)) name = Path.Combine(model.ModelPath, name.Substring(2));
            // The file is read only to keep a new revision; a current revision is kept in the model folder.
            if (current == null || Filename != revisedFilename)
            {
                if (!File.Exists(name)) return false;
                KeepRevision(model, name);
            }
            var plane = model.Plane;
            global = new CoordinateSystem(plane.ToGlobal(Position), plane.DirectionToGlobal(axisX), plane.DirectionToGlobal(axisY));
            return true;
        }

        internal override ModelObject FromModel(ModelState model)
        {
            var copy = (ReferenceModel)Copy();
            copy.Position = model.Plane.ToLocal(global.Origin);
            copy.axisX = model.Plane.DirectionToLocal(global.AxisX);
            copy.axisY = model.Plane.DirectionToLocal(global.AxisY);
            return copy;
        }
    }
}
