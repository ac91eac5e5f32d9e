// Stand-in for the Fusion framework's PublishedMethodAttribute: marks a method that Host.Invoke reaches by name.
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PublishedMethodAttribute : Attribute
    {
        public PublishedMethodAttribute()
            : this(InvokeIn.UIThread)
        {
        }

        public PublishedMethodAttribute(InvokeIn invokeIn)
        {
            this.InvokeIn = invokeIn;
        }

        public InvokeIn InvokeIn { get; private set; }

        public string Documentation { get; set; }
    }
}
