// Stand-in for the Fusion framework's command binding: the read-only property under which a command handler binds.
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Fusion
{
    internal sealed class CommandPropertyDescriptor : PropertyDescriptor
    {
        private readonly Type componentType;

        public CommandPropertyDescriptor(string name, Type componentType)
            : base(name, null)
        {
            this.componentType = componentType;
        }

        public override Type ComponentType => this.componentType;

        public override bool IsReadOnly => true;

        public override Type PropertyType => typeof(ICommand);

        public override bool CanResetValue(object component) => false;

        public override object GetValue(object component) => ((ViewModel)component).GetCommand(this.Name);

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            throw new NotSupportedException("A command handler property is read-only.");
        }

        public override bool ShouldSerializeValue(object component) => false;
    }
}
