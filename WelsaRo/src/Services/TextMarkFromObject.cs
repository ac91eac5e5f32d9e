/*
 * Builds a dictionary of attributes that can be shown as text marks, keyed by a display name, and
 * turns a chosen attribute into formatted text. The constructor prepares the unit converter, the
 * imperial conversion map and the localization. GetAttributes fills the dictionary with catalog
 * user-defined attributes and then report fields. GetStoredAttributes parses saved option strings
 * into the same dictionary and records which names were stored. It must run after GetAttributes
 * and before GetAllAttributes, which reads that record. GetString, GetText and
 * GetReferenceObjectText read a value from a model object, and CreateTextFromDouble formats it
 * with its unit, metric or imperial.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using ConversionTool;

using Tekla.Structures;
using Tekla.Structures.Dialog;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Catalogs;
using Tekla.Technology.Tkit;

using WelsaRo.Interfaces;
using WelsaRo.Models;

namespace WelsaRo.Services
{
    public partial class TextMarkFromObject : ITextMarkFromObject
    {
        /// <summary>
        /// These unit strings are what GetUnit returns for a field type, and most of them are also
        /// keys of the imperial conversion map.
        /// </summary>
        const string Degrees = "Degrees";
        const string kg = "kg";
        const string kg_m = "kg/m";
        const string kg_m3 = "kg/m3";
        const string kN = "kN";
        const string kNm = "kNm";
        const string kN_m = "kN/m";
        const string kN_m2 = "kN/m2";
        const string N_mm2 = "N/mm2";
        const string m = "m";
        const string m2 = "m2";
        const string m2_m = "m2/m";
        const string m3 = "m3";
        const string mm = "mm";
        const string mm2 = "mm2";
        const string mm3 = "mm3";
        const string mm4 = "mm4";

        /// <summary>
        /// This date pattern is used as a unit key like the others, so a date field flows through
        /// the same formatting path as a number.
        /// </summary>
        const string ddmmyyyy = "dd.mm.yyyy";

        const string AssemblyConst = "Assembly";
        /// <summary>
        /// This is used both as a content-attributes group name and as a substring searched for in
        /// catalog object type names.
        /// </summary>
        public const string ASSEMBLY="ASSEMBLY";
        /// <summary>
        /// Assembly-level report fields are kept only when their name contains this prefix.
        /// </summary>
        public const string AssemblyDot = "ASSEMBLY.";
        /// <summary>
        /// Any attribute name containing this or DRAWING is skipped when building the dictionary.
        /// </summary>
        const string DR_Const = "DR_";
        const string DRAWING = "DRAWING";
        const string EXTERNALdot = "EXTERNAL.";
        const string FALSEconst = "false";
        const string PartConst = "Part";
        public const string PART = "PART";
        /// <summary>
        /// This prefix goes before a user-defined attribute name when it is read as a string report
        /// property.
        /// </summary>
        public const string UserdefinedDot = "USERDEFINED.";

        /// <summary>
        /// These hold the localized words for report fields and user-defined attributes, and they
        /// lead every display name.
        /// </summary>
        string Report;
        string UDA;

        UnitConverter unitConverter;
        /// <summary>
        /// Keys are display names from GetVisibleName. Every adder checks the key first, so the
        /// first entry added under a name is the one kept.
        /// </summary>
        Dictionary<string, AttributeClass> attributesDictionary;
        /// <summary>
        /// Maps a metric unit string to a multiplier and the imperial unit name shown after
        /// conversion.
        /// </summary>
        Dictionary<string, Tuple<double, string>> map;
        /// <summary>
        /// Lists the display names restored from stored options. It is reset by each
        /// GetStoredAttributes call and may hold the same name twice.
        /// </summary>
        List<string> storedOptionNames;
        Localization localize;

        public object AttributeType { get; private set; }

        /// <summary>
        /// The language is set before the two lookups, so the Report and UDA words, and later the
        /// labels, come in that language.
        /// </summary>
        public TextMarkFromObject(string lang)
        {
            if (unitConverter == null)
            {
                unitConverter = new UnitConverter(true);
            }

            if (map == null)
            {
                map = CreateMap();
            }

            localize = new Localization();
            localize.Language = lang;

            Report = localize.GetText("Report");
            UDA = localize.GetText("UDA");
        }

        /// <summary>
        /// Returns two choices in a fixed order, UDA first and then Report, each carrying its
        /// localized text.
        /// </summary>
        public ObservableCollection<AttributeOptionTypes> GetAttributeOptionTypes()
        {
            var optionTypes = new ObservableCollection<AttributeOptionTypes>();

            var optionType = new AttributeOptionTypes() { AttributeOptionTranslated = UDA, AttributeOptionType = AttributeOptionType.UDA };
            optionTypes.Add(optionType);

            optionType = new AttributeOptionTypes() { AttributeOptionTranslated = Report, AttributeOptionType = AttributeOptionType.Report };
            optionTypes.Add(optionType);

            return optionTypes;
        }

        public List<AttributeClass.AttributeType> GetAttributeTypes()
        {
            return new List<AttributeClass.AttributeType>()
            {
                AttributeClass.AttributeType.Double,
                AttributeClass.AttributeType.Integer,
                AttributeClass.AttributeType.String
            };
        }

        /// <summary>
        /// Returns an empty string when the attribute is unknown, when picking throws (for example
        /// on cancel) or when the pick does not yield exactly two points. Only the first point is
        /// used to build the text, but the caller receives both points through points.
        /// </summary>
        public string GetString(string attribute, bool isImperial, out ArrayList points)
        {
            points = new ArrayList();
            if (!attributesDictionary.ContainsKey(attribute))
            {
                return string.Empty;
            }

            var picker = new Picker();
            try
            {
                points = picker.PickPoints(Picker.PickPointEnum.PICK_TWO_POINTS);
            }
            catch
            {
                // points still holds the empty list assigned above, so the caller never gets a
                // null list.
                return string.Empty;
            }

            if (points.Count != 2)
            {
                return string.Empty;
            }

            Point point = (Point)points[0];
            return CreateText(point, attributesDictionary[attribute], isImperial);
        }

        /// <summary>
        /// Each call discards the previous dictionary. Catalog user-defined attributes go in first,
        /// so on a display-name clash they win over report fields.
        /// </summary>
        public void GetAttributes()
        {
            attributesDictionary = new Dictionary<string, AttributeClass>();
            ListAttributes(ref attributesDictionary);
            ReportFields(ref attributesDictionary);
        }

        /// <summary>
        /// Each dictionary entry becomes one row, ticked when its name was among the stored
        /// options. storedOptionNames must already be set by GetStoredAttributes, or the Contains
        /// call fails on null.
        /// </summary>
        public ObservableCollection<TextMarkupOptionData> GetAllAttributes()
        {
            var attributesCollection = new ObservableCollection<TextMarkupOptionData>();

            foreach (var item in attributesDictionary.Keys)
            {
                bool check = false;
                if (storedOptionNames.Contains(item))
                {
                    check = true;
                }

                var data = new TextMarkupOptionData();
                data.Check = check;
                data.Name = item;
                data.AttributeOption = attributesDictionary[item];

                attributesCollection.Add(data);
            }

            return attributesCollection;
        }

        /// <summary>
        /// The attribute is built with an empty label, so its display name falls back to the
        /// attribute name. For example, assembly=true with a UDA named WEIGHT gives the UDA word +
        /// " : Assembly-WEIGHT [WEIGHT]". The method returns false, leaving newTextMarkupOptionData
        /// as an empty default, when that name already exists.
        /// </summary>
        public bool SetObjectAttributeOption( bool assembly, string attribute,  AttributeOptionTypes attributeOptionType, AttributeClass.AttributeType attributeType, out TextMarkupOptionData newTextMarkupOptionData)
        {
            newTextMarkupOptionData = new TextMarkupOptionData(); 
            string assemOrPart = assembly ? AssemblyConst : PartConst;
            bool attributeUda = attributeOptionType.AttributeOptionType == AttributeOptionType.UDA ? true : false;

            var attributeClass = new AttributeClass(assemOrPart, String.Empty, attribute, attributeType, String.Empty, attributeUda);
            // For report fields the level only changes the name when it starts with "EXTERNAL.",
            // so a part and an assembly report attribute of the same name share one key and the
            // second is refused.
            string visibleName = GetVisibleName(assemOrPart, String.Empty, attribute, attributeUda);

            // New attribute to Dictionary
            if (!attributesDictionary.ContainsKey(visibleName))
            {
                attributesDictionary.Add(visibleName, attributeClass);

                newTextMarkupOptionData.Name = visibleName;
                newTextMarkupOptionData.Check = true;
                newTextMarkupOptionData.AttributeOption = attributeClass;

                return true;
            }
            return false;
        }

       /// <summary>
       /// Writes the six fields in the order GetStoredAttributes splits them back: level, label,
       /// name, type name, unit and UDA flag. For example, "Assembly;;WEIGHT;Double;kg;True".
       /// </summary>
       public string TextMarkupOptionToString(TextMarkupOptionData attributeOption)
       {
            return attributeOption.AttributeOption.Level + ";"
                + attributeOption.AttributeOption.Label + ";"
                + attributeOption.AttributeOption.Name + ";"
                + attributeOption.AttributeOption.Type.ToString() + ";"
                + attributeOption.AttributeOption.Unit + ";"
                + attributeOption.AttributeOption.Uda.ToString();
       }
        
        /// <summary>
        /// Rebuilds the stored-name record from strings produced by TextMarkupOptionToString. The
        /// returned list starts with an empty entry whenever the input is non-empty, and it holds
        /// each display name once.
        /// </summary>
        public ObservableCollection<string> GetStoredAttributes(List<string> storedOptions)
        {
            var storedAttributes = new ObservableCollection<string>();
            storedOptionNames = new List<string>();

            if (storedOptions != null)
            {
                if (storedOptions.Count > 0)
                {
                    storedAttributes.Add(string.Empty);
                }

                foreach (var stored in storedOptions)
                {
                    var split = stored.Split(';');
                    // Entries that do not split into exactly six fields are ignored, so a field
                    // that itself contains ';' drops the whole entry.
                    if (split.Length == 6)
                    {
                        string visibleName = string.Empty;

                        AttributeClass.AttributeType type = AttributeClass.AttributeType.String;
                        // Only the text "false", in any letter case, clears the flag. Anything
                        // else, including an empty field, counts as a user-defined attribute.
                        string udaString = split[5].ToLower();
                        bool uda = true;
                        if (udaString == FALSEconst)
                        {
                            uda = false;
                        }

                        // An empty or unrecognised type name leaves the attribute typed as String.
                        if (!string.IsNullOrEmpty(split[3]))
                        {
                            var typeString = split[3];
                            if (typeString == AttributeClass.AttributeType.Double.ToString())
                            {
                                type = AttributeClass.AttributeType.Double;
                            }
                            else if (typeString == AttributeClass.AttributeType.Integer.ToString())
                            {
                                type = AttributeClass.AttributeType.Integer;
                            }
                        }

                        visibleName = GetVisibleName(split[0], split[1], split[2], uda);
                        
                        // An existing entry, for example one loaded from the catalog, is kept as
                        // is, so the stored type and unit do not replace it.
                        if (!attributesDictionary.ContainsKey(visibleName))
                        {
                            attributesDictionary.Add(visibleName, new AttributeClass(split[0], split[1], split[2], type, split[4], uda));
                        }

                        if (!attributesDictionary.ContainsKey(visibleName))
                        {
                            visibleName = string.Empty;
                        }

                        // The returned collection skips duplicates, while storedOptionNames
                        // records every occurrence.
                        if (!string.IsNullOrEmpty(visibleName) && !storedAttributes.Contains(visibleName))
                        {
                            storedAttributes.Add(visibleName);
                        }
                        
                        if (!string.IsNullOrEmpty(visibleName))
                        {
                            storedOptionNames.Add(visibleName);
                        }
                    }
                }
            }

            return storedAttributes;
        }
        
        /// <summary>
        /// Each factor multiplies the metric value. Volume and inertia reuse the length factors
        /// raised to the third and fourth power, so 1 m3 becomes about 35.32 ft3. The date entry
        /// has factor 1 and an empty unit name.
        /// </summary>
        private Dictionary<string, Tuple<double, string>> CreateMap()
        {
            return new Dictionary<string, Tuple<double, string>>

            {
                { kg, new Tuple<double, string>(2.205, "lbf") },
                { kg_m3, new Tuple<double, string>(0.06243, "lb/ft3") },
                { kN, new Tuple<double, string>(0.2248, "kipf") },
                { kN_m2, new Tuple<double, string>(0.145, "psi") },
                { N_mm2, new Tuple<double, string>(0.145, "ksi") },
                { m, new Tuple<double, string>(3.281, "ft") },
                { m2, new Tuple<double, string>(10.76, "ft2") },
                { m3, new Tuple<double, string>(Math.Pow(3.281, 3), "ft3") },
                { mm, new Tuple<double, string>(0.03937, "in") },
                { mm2, new Tuple<double, string>(0.00155, "in2") },
                { mm3, new Tuple<double, string>(Math.Pow(0.03937, 3), "in3") },
                { mm4, new Tuple<double, string>(Math.Pow(0.03937, 4), "in4") },
                { ddmmyyyy, new Tuple<double, string>(1, "") },
            };
        }
        /// <summary>
        /// Selects objects in an axis-aligned cube of half-size offset around the point. For
        /// example, point (100,0,0) with offset 50 spans (50,-50,-50) to (150,50,50).
        /// </summary>
        private ModelObjectEnumerator GetObjectsByBoundingBox(Point point, double offset)
        {
            Model model = new Model();
            Point minPoint = new Point(point.X - offset, point.Y - offset, point.Z - offset);
            Point maxPoint = new Point(point.X + offset, point.Y + offset, point.Z + offset);
            return model.GetModelObjectSelector().GetObjectsByBoundingBox(minPoint, maxPoint);
        }
        /// <summary>
        /// Reads one attribute from a model object as a user property or a report property,
        /// according to the Uda flag.
        /// </summary>
        private string GetText(ModelObject modelObject, AttributeClass attribute, bool isImperial)
        {
            string text = string.Empty;
            string textFromString = string.Empty;

            double doubleValue = 0;
            int integerValue = 0;
            bool uda = attribute.Uda;

            if (attribute.Type == AttributeClass.AttributeType.Double)
            {
                if (uda)
                {
                    modelObject.GetUserProperty(attribute.Name, ref doubleValue);
                }
                else
                {
                    modelObject.GetReportProperty(attribute.Name, ref doubleValue);
                }
                // A missing double property leaves the value at 0, so a missing value and a real
                // zero both yield an empty string.
                if (doubleValue != 0)
                {
                    text = CreateTextFromDouble(doubleValue, attribute.Unit, isImperial);
                }
            }
            else if (attribute.Type == AttributeClass.AttributeType.Integer)
            {
                if (uda)
                {
                    modelObject.GetUserProperty(attribute.Name, ref integerValue);
                }
                else
                {
                    modelObject.GetReportProperty(attribute.Name, ref integerValue);
                }

                // Unlike the double case, an integer is always printed, so a missing integer shows
                // as "0".
                text = integerValue.ToString();
            }
            else
            {
                // Strings are read as report properties; a user-defined one takes the
                // "USERDEFINED." prefix.
                modelObject.GetReportProperty((uda ? UserdefinedDot : string.Empty) + attribute.Name, ref textFromString);
                text = textFromString;
            }

            return text;
        }
        /// <summary>
        /// modelObject must be a ReferenceModelObject, or the cast throws. The value is tried as a
        /// double, then as an integer, then as a string, and the first one found is returned.
        /// </summary>
        private string GetReferenceObjectText(ModelObject modelObject, AttributeClass attribute, bool isImperial)
        {
            ReferenceModelObject referenceObject = (ReferenceModelObject)modelObject;
            if (attribute.Level == AssemblyConst)
            {
                // For assembly-level attributes the property is read from the father object
                // instead of the picked one.
                referenceObject = referenceObject.GetFather();
            }

            string textFromString = string.Empty;
            // These start values are never expected from a real property, so an unchanged value
            // means the lookup did not fill it.
            double doubleFromObject = -213456789.0;
            int intFromObject = -213456789;

            referenceObject.GetReportProperty(attribute.Name, ref doubleFromObject);
            if (doubleFromObject != -213456789.0 && doubleFromObject != 0)
            {
                // Doubles are formatted and carry their unit just as in GetText.
                return CreateTextFromDouble(doubleFromObject, attribute.Unit, isImperial);
            }

            referenceObject.GetReportProperty(attribute.Name, ref intFromObject);
            // As for the double, an integer that reads as zero is treated as absent, and the
            // string lookup runs instead.
            if (intFromObject != -213456789 && intFromObject != 0)
            {
                return intFromObject.ToString();
            }

            referenceObject.GetReportProperty(attribute.Name, ref textFromString);
            return textFromString;
        }
        /// <summary>
        /// Formats with two decimals, invariant culture and a bracketed unit. For example, 1234.5
        /// with "kg" gives "1,234.50 [kg]" in metric. In imperial it becomes 1234.5 × 2.205 =
        /// 2722.07, shown as "2,722.07 [lbf]".
        /// </summary>
        private string CreateTextFromDouble(double doubleValue, string unit, bool isImperial)
        {
            string textFromObject = string.Empty;
            if (isImperial && !string.IsNullOrEmpty(unit))
            {
                // ConvertToImp rewrites unit to the imperial unit name, so everything below sees
                // the converted unit. A unit with no map entry, such as "Degrees" or "m2/m", keeps
                // its number unconverted and its metric unit.
                textFromObject = ConvertToImp(doubleValue, ref unit);
            }
            else
            {
                textFromObject = doubleValue.ToString("N2", CultureInfo.InvariantCulture);
            }

            // Inch and foot values are returned without a unit suffix. In metric a millimetre
            // value still gets "[mm]", because only the imperial names match here.
            if (unit == "in" || unit == "ft")
            {
                return textFromObject;
            }

            if (!string.IsNullOrEmpty(unit))
            {
                return AddBrackets(textFromObject, unit);
            }

            return textFromObject;
        }
        /// <summary>
        /// Converts a metric value and, on success, sets unit to the imperial name. For example,
        /// 2.5 with "m" gives 2.5 × 3.281 = 8.2025, shown as "8.20", and unit becomes "ft".
        /// </summary>
        private string ConvertToImp(double doubleValue, ref string unit)
        {
            string Formatted = string.Empty;
            Tuple<double, string> impUnit = null;
            // When the unit has no entry, impUnit stays null and unit is left unchanged, so the
            // caller brackets the metric unit.
            map.TryGetValue(unit, out impUnit);

            if (impUnit == null)
            {
                return doubleValue.ToString("N2", CultureInfo.InvariantCulture);
            }

            if (unit == mm)
            {
                // Millimetres are not multiplied here. The unit converter builds the text, so its
                // format follows the converter's current units rather than the map factor.
                Formatted = unitConverter.ConvertFromMmToCurrentUnits(doubleValue);
            }
            else if (unit == ddmmyyyy)
            {
                Formatted = AddDate(Formatted, ddmmyyyy);
            }
            else
            {
                Formatted = (doubleValue * impUnit.Item1).ToString("N2", CultureInfo.InvariantCulture); ;
            }

            unit = impUnit.Item2;

            return Formatted;
        }
        /// <summary>
        /// For example, "12.00" and "kN" give "12.00 [kN]".
        /// </summary>
        private string AddBrackets(string text, string unit)
        {
            return text + " [" + unit + "]";
        }
        private string AddDate(string text, string ddmmyyyy)
        {
            return text;
        }
        /// <summary>
        /// Loads report fields from the content attributes list under the folder named by the
        /// XS_DIR advanced option. If that file is missing or fails to load, no report fields are
        /// added.
        /// </summary>
        private void ReportFields(ref Dictionary<string, AttributeClass> attributeDic)
        {
            string xsDir = string.Empty;
            TeklaStructuresSettings.GetAdvancedOption("XS_DIR", ref xsDir);
            string contentAttributesFile = Path.Combine(xsDir, "nt\\TplEd\\settings\\contentattributes_global.lst");

            if (!File.Exists(contentAttributesFile))
            {
                return;
            }

            var contentAttributes = new ContentAttributes();
            if (contentAttributes.Load(contentAttributesFile))
            {
                // The ASSEMBLY and CAST_UNIT groups are added at assembly level and every other
                // group at part level. Display names ignore the level here, so a name already
                // added from an earlier group keeps that group's entry.
                var attributes = contentAttributes.GetAttributes(ASSEMBLY);
                AddAttributes(AssemblyConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("CAST_UNIT");
                AddAttributes(AssemblyConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes(PART);
                AddAttributes(PartConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("BOLT");
                AddAttributes(PartConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("POUR_BREAK");
                AddAttributes(PartConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("POUR_OBJECT");
                AddAttributes(PartConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("REBAR");
                AddAttributes(PartConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("SURFACING");
                AddAttributes(PartConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("SURFACE");
                AddAttributes(PartConst, attributes, ref attributeDic);

                attributes = contentAttributes.GetAttributes("WELD");
                AddAttributes(PartConst, attributes, ref attributeDic);
            }
        }
        /// <summary>
        /// Turns each content attribute into a non-UDA entry whose label and name are both the
        /// attribute key. A null enumerator adds nothing.
        /// </summary>
        private void AddAttributes(string level, IEnumerator<KeyValuePair<string, ContentAttribute>> attributes, ref Dictionary<string, AttributeClass> attributeDic)
        {
            if (attributes == null)
            {
                return;
            }

            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                AttributeClass.AttributeType type = AttributeClass.AttributeType.String;
                string typeName = attribute.Value.Type.FullName;
                string name = attribute.Key;

                // At assembly level only names containing "ASSEMBLY." are kept, so plain part
                // fields listed in the assembly groups are dropped.
                if (level == AssemblyConst && !name.Contains(AssemblyDot))
                {
                    continue;
                }

                // The type comes from the CLR type name of the attribute. Any type other than
                // double or int stays String.
                switch (typeName)
                {
                    case "System.Double":
                        {
                            type = AttributeClass.AttributeType.Double;
                            break;
                        }
                    case "System.Int32":
                        {
                            type = AttributeClass.AttributeType.Integer;
                            break;
                        }
                    case "System.String":
                        {
                            type = AttributeClass.AttributeType.String;
                            break;
                        }
                }

                if (name.Contains(DRAWING) || name.Contains(DR_Const))
                {
                    continue;
                }

                string unit = string.Empty;
                string attributeUnit = attribute.Value.Unit;
                // A missing unit becomes an empty string, which later means no conversion and no
                // brackets.
                if (attributeUnit != null)
                {
                    unit = attributeUnit;
                }

                var attributeClass = new AttributeClass(level, name, name, type, unit, false);
                // The level is not passed here, so every report field is keyed as the Report word
                // + " : " + name.
                string visibleName = GetVisibleName(string.Empty, string.Empty, name, false);
                if (!attributeDic.ContainsKey(visibleName))
                {
                    attributeDic.Add(visibleName, attributeClass);
                }
            }
        }
        /// <summary>
        /// Collects catalog user-defined attributes into a local dictionary, then adds them to
        /// attributes in key order. If the catalog is not connected, nothing is added. Add throws
        /// on a key that already exists, so attributes must not already hold these names.
        /// </summary>
        public void ListAttributes(ref Dictionary<string, AttributeClass> attributes)
        {
            var result = new Dictionary<string, AttributeClass>();

            var catalog = new CatalogHandler();
            if (catalog.GetConnectionStatus())
            {
                UserPropertyItemEnumerator items = catalog.GetUserPropertyItems();
                while (items.MoveNext())
                {
                    UserPropertyItem item = items.Current;
                    if (item != null)
                    {
                        List<CatalogObjectTypeEnum> types = new List<CatalogObjectTypeEnum>();
                        item.GetObjectTypes(ref types);

                        bool isAssembly = false;
                        bool isPart = false;
                        // Every item that has at least one object type gets a part entry. It also
                        // gets an assembly entry when any type name contains ASSEMBLY or
                        // REFERENCE_MODEL_OBJECT. Repeated AddAttribute calls for the same key are
                        // skipped, so the loop never makes duplicates.
                        foreach (var type in types)
                        {
                            // Once both entries exist, the remaining types cannot add anything.
                            if (isPart && isAssembly)
                            {
                                break;
                            }
                            if (!isAssembly && type.ToString().Contains(ASSEMBLY))
                            {
                                AddAttribute(true, item, ref result);
                                isAssembly = true;
                            }

                            AddAttribute(false, item, ref result);
                            isPart = true;
                            if (type.ToString().Contains("REFERENCE_MODEL_OBJECT"))
                            {
                                if (!isAssembly)
                                {
                                    AddAttribute(true, item, ref result);
                                    isAssembly = true;
                                }
                            }
                        }
                    }
                }
            }

            var keys = result.Keys.ToList();
            // Sort uses the default comparison of the current culture, so the order of the added
            // entries follows the culture's alphabetical order.
            keys.Sort();
            foreach (var key in keys)
            {
                attributes.Add(key, result[key]);
            }
        }
        /// <summary>
        /// Returns true only when isPartUda is false and the type name contains PART or one of the
        /// listed steel or concrete member names.
        /// </summary>
        private bool CheckPartUdaType(bool isPartUda, CatalogObjectTypeEnum type)
        {
            if (!isPartUda)
            {
                //Part
                if (type.ToString().Contains(PART) ||
                    type.ToString().Contains("STEEL_BEAM") ||
                    type.ToString().Contains("STEEL_COLUMN") ||
                    type.ToString().Contains("STEEL_ORTHOGONAL_BEAM") ||
                    type.ToString().Contains("STEEL_TWIN_PROFILE_BEAM") ||
                    type.ToString().Contains("STEEL_TWIN_PROFILE_BEAM") ||
                    type.ToString().Contains("STEEL_CONTOUR_PLATE") ||
                    type.ToString().Contains("STEEL_FOLDED_PLATE") ||
                    type.ToString().Contains("CONCRETE_BEAM") ||
                    type.ToString().Contains("CONCRETE_COLUMN") ||
                    type.ToString().Contains("CONCRETE_PAD_FOOTING") ||
                    type.ToString().Contains("CONCRETE_STRIP_FOOTING") ||
                    type.ToString().Contains("CONCRETE_PANEL") ||
                    type.ToString().Contains("CONCRETE_SLAB"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one user-defined attribute, at assembly level when isAssemblyUda is true and with
        /// an empty level otherwise. Its unit comes from the property's field type.
        /// </summary>
        private void AddAttribute(bool isAssemblyUda, UserPropertyItem property, ref Dictionary<string, AttributeClass> attributes)
        {
            var label = property.GetLabel();
            var name = property.Name;

            string unit = string.Empty;
            // Names containing DRAWING or DR_ are left out, the same rule used for report fields.
            if(name.Contains(DRAWING) || name.Contains(DR_Const))
            {
                return;
            }

            AttributeClass.AttributeType type = AttributeClass.AttributeType.String;
            switch (property.Type)
            {
                case PropertyTypeEnum.TYPE_DOUBLE:
                    {
                        type = AttributeClass.AttributeType.Double;
                        break;
                    }
                case PropertyTypeEnum.TYPE_INT:
                    {
                        type = AttributeClass.AttributeType.Integer;

                        List<KeyValuePair<int, string>> listString = null;
                        // An integer property that has an option list is stored as String, so
                        // GetText reads it as a string report property rather than as a number.
                        property.GetOptions(ref listString);
                        if (listString != null)
                        {
                            type = AttributeClass.AttributeType.String;
                        }
                        break;
                    }
                case PropertyTypeEnum.TYPE_STRING:
                    {
                        type = AttributeClass.AttributeType.String;
                        break;
                    }
            }

            string level = string.Empty;
            if (isAssemblyUda)
            {
                level = AssemblyConst;
            }

            unit = GetUnit(property.FieldType);
            string visibleName = GetVisibleName(level, label, name, true);
            if (!attributes.ContainsKey(visibleName))
            {
                attributes.Add(visibleName, new AttributeClass(level, label, name, type, unit, true));
            }
        }

        /// <summary>
        /// Builds the key used everywhere in the dictionary. Report fields use the Report word + "
        /// : " + name. User-defined ones use the UDA word + " : " + label + " [" + name + "]", with
        /// "Assembly-" before an assembly-level label.
        /// </summary>
        private string GetVisibleName(string level, string label, string name, bool uda)
        {
            if (!uda)
            {
                string visibleNameReport = Report + " : " + name;
                if (level == AssemblyConst && name.StartsWith(EXTERNALdot))
                {
                    visibleNameReport = Report + " : Assembly-" + name;
                }

                return visibleNameReport;
            }

            if (!string.IsNullOrEmpty(label))
            {
                // The label is translated. If it comes back unchanged and starts with "j_", a
                // second lookup is tried with "j_d_" added in front. A failing lookup is traced
                // and the label keeps whatever value it had reached.
                try
                {
                    var checkLabel = label;
                    label = localize.GetText(label);
                    if (label == checkLabel && label.StartsWith("j_"))
                    {
                        label = localize.GetText("j_d_" + label);
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e);
                }
            }
            // An empty or missing label falls back to the attribute name, so the name then appears
            // twice, as in "Assembly-WEIGHT [WEIGHT]".
            if (string.IsNullOrEmpty(label))
            {
                label = name;
            }

            string visibleNameUDA = string.Empty;
            var cleanLabel = label;
            if (level == AssemblyConst)
            {
                cleanLabel = "Assembly-" + cleanLabel;
            }

            if (uda)
            {
                visibleNameUDA += UDA + " : " + cleanLabel + " [" + name + "]";
            }
            else
            {
                visibleNameUDA += Report + " : " + cleanLabel + " [" + name + "]";
            }

            return visibleNameUDA;
        }

        /// <summary>
        /// Maps a field type to a metric unit string. Angles give Degrees and area per length gives
        /// m2/m, and neither has a conversion entry. Distances, lengths, dimensions, positions and
        /// coordinates all map to mm. Any other field type gives an empty unit, so its values get
        /// no conversion and no brackets.
        /// </summary>
        private string GetUnit(UserPropertyFieldTypeEnum fieldType)
        {
            switch (fieldType)
            {
                case UserPropertyFieldTypeEnum.ANGLE:
                    {
                        return Degrees;
                    }
                case UserPropertyFieldTypeEnum.AREA:
                    {
                        return m2;
                    }
                case UserPropertyFieldTypeEnum.AREA_PER_LENGTH:
                    {
                        return m2_m;
                    }
                case UserPropertyFieldTypeEnum.DATE:
                    {
                        return ddmmyyyy;
                    }
                case UserPropertyFieldTypeEnum.DISTANCE:
                    {
                        return mm;
                    }
                case UserPropertyFieldTypeEnum.DENSITY:
                    {
                        return kg_m3;
                    }
                case UserPropertyFieldTypeEnum.DIMENSION:
                    {
                        return mm;
                    }
                case UserPropertyFieldTypeEnum.LENGTH:
                    {
                        return mm;
                    }
                case UserPropertyFieldTypeEnum.FORCE:
                    {
                        return kN;
                    }
                case UserPropertyFieldTypeEnum.INERTIA:
                    {
                        return mm4;
                    }
                case UserPropertyFieldTypeEnum.POSITION:
                    {
                        return mm;
                    }
                case UserPropertyFieldTypeEnum.REAL_ANGLE:
                    {
                        return Degrees;
                    }
                case UserPropertyFieldTypeEnum.COORD_LENGTH:
                    {
                        return mm;
                    }
                case UserPropertyFieldTypeEnum.COORD_DISTANCE:
                    {
                        return mm;
                    }
                case UserPropertyFieldTypeEnum.COORD_DIMENSION:
                    {
                        return mm;
                    }
                case UserPropertyFieldTypeEnum.PRESSURE_OR_STRESS:
                    {
                        return kN_m2;
                    }
                case UserPropertyFieldTypeEnum.VOLUME:
                    {
                        return m3;
                    }
                case UserPropertyFieldTypeEnum.WEIGHT:
                    {
                        return kg;
                    }
            }

            return string.Empty;
        }
    }
}
