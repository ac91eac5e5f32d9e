// Stand-in for the IFC model library (Tekla.Technology.IfcLib): a small reader of the STEP
// physical file format (ISO 10303-21) that turns the DATA section into raw instance records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Tekla.Technology.IfcLib.Step
{
    /// <summary>A reference to another instance, written #n.</summary>
    internal sealed class StepRef
    {
        public StepRef(int id) { Id = id; }

        public int Id { get; }
    }

    /// <summary>An enumeration value, written .NAME.</summary>
    internal sealed class StepEnum
    {
        public StepEnum(string name) { Name = name; }

        public string Name { get; }
    }

    /// <summary>A typed value such as IFCLABEL('x').</summary>
    internal sealed class StepTyped
    {
        public StepTyped(string type, object value) { Type = type; Value = value; }

        public string Type { get; }

        public object Value { get; }
    }

    /// <summary>The derived-attribute marker *.</summary>
    internal sealed class StepDerived
    {
        public static readonly StepDerived Instance = new StepDerived();
    }

    /// <summary>One instance of the DATA section: its number, entity name and attributes.</summary>
    internal sealed class StepRecord
    {
        public int Id;
        public string Name;
        public List<object> Args;
    }

    /// <summary>
    /// Reads the instances of a STEP file. Attribute values become null ($), StepDerived (*),
    /// string, double, StepEnum, StepRef, StepTyped or List&lt;object&gt;. Complex instances
    /// (several entity names in one instance) are skipped.
    /// </summary>
    internal sealed class StepReader
    {
        private readonly string text;
        private int pos;

        private StepReader(string text)
        {
            this.text = text;
        }

        public static List<StepRecord> Read(string text)
        {
            return new StepReader(text).ReadData();
        }

        private List<StepRecord> ReadData()
        {
            var records = new List<StepRecord>();
            int data = FindKeyword("DATA;");
            if (data < 0)
            {
                throw new FormatException("No DATA section");
            }

            pos = data + 5;
            while (true)
            {
                SkipBlanks();
                if (pos >= text.Length || string.CompareOrdinal(text, pos, "ENDSEC", 0, 6) == 0)
                {
                    return records;
                }

                Expect('#');
                int id = (int)ReadNumber();
                SkipBlanks();
                Expect('=');
                SkipBlanks();
                if (text[pos] == '(')
                {
                    SkipComplexInstance();
                }
                else
                {
                    string name = ReadName();
                    SkipBlanks();
                    records.Add(new StepRecord { Id = id, Name = name, Args = (List<object>)ReadValue() });
                }

                SkipBlanks();
                Expect(';');
            }
        }

        private int FindKeyword(string keyword)
        {
            // the keyword must start a statement, not sit inside a string or a comment of the header
            char last = ';';
            pos = 0;
            while (pos < text.Length)
            {
                SkipBlanks();
                if (pos >= text.Length)
                {
                    break;
                }

                if (last == ';' && string.CompareOrdinal(text, pos, keyword, 0, keyword.Length) == 0)
                {
                    return pos;
                }

                last = text[pos];
                if (last == '\'')
                {
                    ReadString();
                }
                else
                {
                    pos++;
                }
            }

            return -1;
        }

        private object ReadValue()
        {
            SkipBlanks();
            char c = text[pos];
            switch (c)
            {
                case '$':
                    pos++;
                    return null;
                case '*':
                    pos++;
                    return StepDerived.Instance;
                case '#':
                    pos++;
                    return new StepRef((int)ReadNumber());
                case '\'':
                    return ReadString();
                case '"':
                    int end = text.IndexOf('"', pos + 1);
                    string binary = text.Substring(pos + 1, end - pos - 1);
                    pos = end + 1;
                    return binary;
                case '.':
                    int dot = text.IndexOf('.', pos + 1);
                    string enumName = text.Substring(pos + 1, dot - pos - 1);
                    pos = dot + 1;
                    return new StepEnum(enumName);
                case '(':
                    var list = new List<object>();
                    pos++;
                    SkipBlanks();
                    if (text[pos] == ')')
                    {
                        pos++;
                        return list;
                    }

                    while (true)
                    {
                        list.Add(ReadValue());
                        SkipBlanks();
                        if (text[pos] == ',')
                        {
                            pos++;
                            continue;
                        }

                        Expect(')');
                        return list;
                    }
            }

            if (char.IsLetter(c))
            {
                string type = ReadName();
                SkipBlanks();
                Expect('(');
                object value = ReadValue();
                SkipBlanks();
                Expect(')');
                return new StepTyped(type, value);
            }

            return ReadNumber();
        }

        private double ReadNumber()
        {
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || "+-.Ee".IndexOf(text[pos]) >= 0))
            {
                pos++;
            }

            string number = text.Substring(start, pos - start);
            // "1." and "1.E-05" are valid STEP reals
            return double.Parse(number.Replace(".E", ".0E").Replace(".e", ".0e"), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private string ReadName()
        {
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
            {
                pos++;
            }

            return text.Substring(start, pos - start).ToUpperInvariant();
        }

        private string ReadString()
        {
            var sb = new StringBuilder();
            pos++;
            while (true)
            {
                char c = text[pos++];
                if (c == '\'')
                {
                    if (pos < text.Length && text[pos] == '\'')
                    {
                        sb.Append('\'');
                        pos++;
                        continue;
                    }

                    return sb.ToString();
                }

                if (c == '\\' && pos < text.Length)
                {
                    if (string.CompareOrdinal(text, pos, "X2\\", 0, 3) == 0)
                    {
                        // \X2\hhhh...\X0\ : UTF-16 code units in hex
                        pos += 3;
                        while (string.CompareOrdinal(text, pos, "\\X0\\", 0, 4) != 0)
                        {
                            sb.Append((char)Convert.ToInt32(text.Substring(pos, 4), 16));
                            pos += 4;
                        }

                        pos += 4;
                        continue;
                    }

                    if (string.CompareOrdinal(text, pos, "X\\", 0, 2) == 0)
                    {
                        sb.Append((char)Convert.ToInt32(text.Substring(pos + 2, 2), 16));
                        pos += 4;
                        continue;
                    }

                    if (text[pos] == '\\')
                    {
                        pos++;
                    }
                }

                sb.Append(c);
            }
        }

        private void SkipComplexInstance()
        {
            // (NAME1(...) NAME2(...)): skip to the closing parenthesis, stepping over strings
            int depth = 0;
            do
            {
                char c = text[pos];
                if (c == '\'')
                {
                    ReadString();
                    continue;
                }

                depth += c == '(' ? 1 : c == ')' ? -1 : 0;
                pos++;
            }
            while (depth > 0);
        }

        private void SkipBlanks()
        {
            while (pos < text.Length)
            {
                if (char.IsWhiteSpace(text[pos]))
                {
                    pos++;
                }
                else if (string.CompareOrdinal(text, pos, "/*", 0, 2) == 0)
                {
                    int end = text.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                    pos = end < 0 ? text.Length : end + 2;
                }
                else
                {
                    return;
                }
            }
        }

        private void Expect(char c)
        {
            if (pos >= text.Length || text[pos] != c)
            {
                throw new FormatException("Expected '" + c + "' at offset " + pos);
            }

            pos++;
        }
    }
}
