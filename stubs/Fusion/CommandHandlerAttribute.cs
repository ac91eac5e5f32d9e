// Stand-in for the Fusion framework's CommandHandlerAttribute: exposes a view model method as a bindable command of the same name.
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandHandlerAttribute : Attribute
    {
        public bool MeasurePerformance { get; set; }
    }
}
