// Stand-in for the CAD host's temporary graphics GraphicsRenderer: what is drawn is kept in memory, in drawing
// order, until removed by container name; Drawn is the host's screen content that a caller can read.
using System.Collections.Generic;

namespace Tekla.Structures.ModelInternal
{
    public class GraphicsRenderer
    {
        private static readonly List<GraphicObjectContainer> drawn = new List<GraphicObjectContainer>();

        /// <summary>The containers on screen, oldest first.</summary>
        public static IReadOnlyList<GraphicObjectContainer> Drawn
        {
            get
            {
                lock (drawn)
                {
                    return drawn.ToArray();
                }
            }
        }

        public bool Draw(GraphicObjectContainer container)
        {
            if (container == null)
            {
                return false;
            }

            lock (drawn)
            {
                drawn.Add(container);
            }

            return true;
        }

        /// <summary>True when containers of that name were on screen.</summary>
        public bool RemoveAllGraphicObjectContainers(string name)
        {
            lock (drawn)
            {
                return drawn.RemoveAll(c => c.Name == name) > 0;
            }
        }
    }
}
