// Stand-in for the CAD host's Tekla.Structures.Identifier: the ID and GUID of a model object, compared by value.
using System;

namespace Tekla.Structures
{
    public class Identifier
    {
        public int ID { get; set; }

        public Guid GUID { get; set; }

        public Identifier() { }

        internal Identifier(int id, Guid guid) { ID = id; GUID = guid; }

        public bool IsValid() => ID != 0;

        public override bool Equals(object obj) => obj is Identifier other && other.ID == ID && other.GUID == GUID;

        public override int GetHashCode() => ID;

        public override string ToString() => ID + " " + GUID;
    }
}
