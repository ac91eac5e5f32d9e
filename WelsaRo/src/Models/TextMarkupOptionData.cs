/*
 * Plain data holders for text markup options: one selectable option with a check state and a name,
 * the attribute it refers to, and a translated option label paired with its type.
 */
using System;

namespace WelsaRo.Models
{
    public class TextMarkupOptionData
    {
        /// <summary>
        /// A public field rather than a property, unlike the other members.
        /// </summary>
        public AttributeClass AttributeOption;

        public bool Check { get; set; }

        public String Name { get; set; }
    }

    public class AttributeClass
    {
        public enum AttributeType
        {
            Double,
            Integer,
            String
        };

        /// <summary>
        /// Stores each argument in the matching property, with no checks.
        /// </summary>
        public AttributeClass(string level, string label, string name, AttributeType type, string unit, bool uda)
        {
            Level = level;
            Label = label;
            Name = name;
            Unit = unit;
            Type = type;
            Uda = uda;
        }

        public string Level { get; set; }

        public string Label { get; set; }

        public string Name { get; set; }

        public AttributeType Type { get; set; }

        public string Unit { get; set; }

        public bool Uda { get; set; }
    }

    public class AttributeOptionTypes
    {
        public string AttributeOptionTranslated { get; set; }

        public AttributeOptionType AttributeOptionType { get; set; }
    }
}
