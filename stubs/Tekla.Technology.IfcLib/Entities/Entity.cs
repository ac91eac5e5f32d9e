// Stand-in for the IFC model library (Tekla.Technology.IfcLib): the base of every instance read
// from a file, and the helpers that turn its attribute list, by position, into typed members.
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Technology.IfcLib.Step;

namespace Tekla.Technology.IfcLib.Entities
{
    internal abstract class Entity : IIfcEntity
    {
        private List<object> args;
        private IReadOnlyDictionary<int, Entity> instances;

        public EntityId id { get; private set; }

        public IfcEntityType ifcType { get; private set; }

        /// <summary>The upper-case entity name as written in the file.</summary>
        internal string StepName { get; private set; }

        internal void Init(StepRecord record, IfcEntityType type)
        {
            id = new EntityId(record.Id);
            ifcType = type;
            StepName = record.Name;
            args = record.Args;
        }

        /// <summary>Fills the members once every instance of the file exists.</summary>
        internal void Bind(IReadOnlyDictionary<int, Entity> all)
        {
            instances = all;
            Bind();
            args = null;
        }

        protected abstract void Bind();

        private object Arg(int i)
        {
            return i < args.Count ? args[i] : null;
        }

        protected T Resolve<T>(object raw) where T : class
        {
            return raw is StepRef r && instances.TryGetValue(r.Id, out Entity e) ? e as T : null;
        }

        protected T Ref<T>(int i) where T : class
        {
            return Resolve<T>(Arg(i));
        }

        /// <summary>The instances of a list attribute; members of another type are left out.</summary>
        protected List<T> Refs<T>(int i) where T : class
        {
            return Arg(i) is List<object> list ? list.Select(Resolve<T>).Where(e => e != null).ToList() : null;
        }

        protected List<TSelect> Selects<TSelect>(int i, Func<IIfcEntity, TSelect> select)
        {
            return Refs<IIfcEntity>(i)?.Select(select).ToList();
        }

        protected string Str(int i)
        {
            object raw = Arg(i);
            return raw is StepTyped typed ? typed.Value as string : raw as string;
        }

        protected double? Real(int i)
        {
            object raw = Arg(i);
            return raw is StepTyped typed ? typed.Value as double? : raw as double?;
        }

        protected bool? Bool(int i)
        {
            string value = (Arg(i) as StepEnum)?.Name;
            return value == "T" ? true : value == "F" ? false : (bool?)null;
        }

        protected TEnum? Enum<TEnum>(int i, string prefix = "") where TEnum : struct
        {
            string value = (Arg(i) as StepEnum)?.Name;
            return value != null && System.Enum.TryParse(prefix + value, true, out TEnum result) ? result : (TEnum?)null;
        }

        protected List<double> Reals(int i)
        {
            return (Arg(i) as List<object>)?.Select(v => v is StepTyped t ? (double)t.Value : (double)v).ToList();
        }

        protected object Raw(int i)
        {
            return Arg(i);
        }

        protected IfcLabel Label(int i)
        {
            string value = Str(i);
            return value == null ? null : new IfcLabel(value);
        }

        protected IfcLengthMeasure Length(int i)
        {
            double? value = Real(i);
            return value == null ? null : new IfcLengthMeasure(value.Value);
        }

        protected IfcPositiveLengthMeasure PositiveLength(int i)
        {
            double? value = Real(i);
            return value == null ? null : new IfcPositiveLengthMeasure(value.Value);
        }
    }
}
