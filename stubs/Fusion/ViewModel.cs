// Stand-in for the Fusion framework's ViewModel: a binding source whose [CommandHandler] methods bind as commands named after them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Fusion
{
    public abstract class ViewModel : BindingSource, ICustomTypeDescriptor
    {
        private readonly Dictionary<string, ICommand> commands = new Dictionary<string, ICommand>();

        public IHost Host { get; set; }

        protected virtual void Initialize()
        {
        }

        internal void RunInitialize()
        {
            this.Initialize();
        }

        internal ICommand GetCommand(string name)
        {
            ICommand command;
            if (!this.commands.TryGetValue(name, out command))
            {
                MethodInfo method = GetCommandHandlers(this.GetType()).First(m => m.Name == name);
                command = new HandlerCommand(this, method);
                this.commands[name] = command;
            }

            return command;
        }

        private static IEnumerable<MethodInfo> GetCommandHandlers(Type type)
        {
            return type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.IsDefined(typeof(CommandHandlerAttribute), true));
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> properties = TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>().ToList();
            foreach (string name in GetCommandHandlers(this.GetType()).Select(m => m.Name).Distinct())
            {
                if (properties.All(p => p.Name != name))
                {
                    properties.Add(new CommandPropertyDescriptor(name, this.GetType()));
                }
            }

            return new PropertyDescriptorCollection(properties.ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);

        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);

        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);

        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;
    }
}
