// Stand-in for the CAD host's Tekla.Structures.ModelInternal.Operation: runs a named action of the program. With no
// view to act on, the action is written to the trace with the number of selected objects it applies to.
using System.Diagnostics;
using Tekla.Structures.Model;

namespace Tekla.Structures.ModelInternal
{
    public static class Operation
    {
        public static bool dotStartAction(string action, string parameters)
        {
            var model = ModelState.Current;
            if (!model.IsOpen || string.IsNullOrEmpty(action)) return false;
            Trace.WriteLine(action + "(" + parameters + "): " + model.Selected().Count + " selected");
            return true;
        }
    }
}
