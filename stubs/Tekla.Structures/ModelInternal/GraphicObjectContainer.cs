// Stand-in for the CAD host's temporary graphics GraphicObjectContainer: a named group of lines, polylines,
// faces and texts that the renderer draws into the model views.
using System.Collections.Generic;

namespace Tekla.Structures.ModelInternal
{
    public class GraphicObjectContainer
    {
        public enum LineWidth
        {
            Normal,
            LineWidth1
        }

        public GraphicObjectContainer(string name) : this(name, null) { }

        public GraphicObjectContainer(string name, object owner)
        {
            Name = name;
            Owner = owner;
        }

        /// <summary>Containers are removed by this name.</summary>
        public string Name { get; }

        public object Owner { get; }

        public List<GraphicPolyLine> PolyLines { get; } = new List<GraphicPolyLine>();

        public List<GraphicLine> Lines { get; } = new List<GraphicLine>();

        public List<GraphicFace> Surfaces { get; } = new List<GraphicFace>();

        public List<GraphicText> Texts { get; } = new List<GraphicText>();
    }
}
