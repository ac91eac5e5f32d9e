// Stand-in for the CAD host's UI Picker: asks the user to pick points in a view. Here the user's picks are
// queued beforehand in Picks (points in global coordinates; null for a pick the user interrupts); each
// PickPoints call takes the next one, and throws when the user interrupts or nothing is queued.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    public class Picker
    {
        public enum PickPointEnum
        {
            PICK_ONE_POINT,
            PICK_TWO_POINTS
        }

        /// <summary>The user's coming picks, in order.</summary>
        public static readonly Queue<Point[]> Picks = new Queue<Point[]>();

        /// <summary>The picked points in the current work plane: at most one or two, as asked.</summary>
        public ArrayList PickPoints(PickPointEnum pickType)
        {
            Point[] points;
            lock (Picks)
            {
                points = Picks.Count > 0 ? Picks.Dequeue() : null;
            }

            if (points == null)
            {
                throw new ApplicationException("User interrupt");
            }

            var wanted = pickType == PickPointEnum.PICK_ONE_POINT ? 1 : 2;
            return new ArrayList(points.Take(wanted).Select(ModelState.Current.Plane.ToLocal).ToArray());
        }
    }
}
