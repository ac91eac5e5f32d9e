/*
 * Reads an IFC file through IfcDatabaseAPI and gathers its elements into IfcElementSet entries
 * keyed by GlobalId string. It then attaches each set's property-set definitions and phase name,
 * and later copies property values, quantities and phase onto IfcObject or IfcAssembly targets.
 * GetDataFromReferenceModel must run first, since it builds the dictionary that SetElementSetData
 * and GetParametricGeometryData look objects up in by SourceGuid. ParseProperty and
 * ParsePhysicalQuantity recurse through complex entries and store each leaf through the
 * AddPropertySetValueTo methods, which keep the first value stored under a name. The private
 * constructor leaves only static members in use.
 */
using IFCObjectsReader.Convert;
using IFCObjectsReader.Geometry;
using IFCObjectsReader.Tools;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class IfcObjectsData
    {
        /// <summary>
        /// Private, so no instances are created and every member is reached statically.
        /// </summary>
        private IfcObjectsData()
        {
        }

        /// <summary>
        /// Process-wide flag that starts false and can be set only from this assembly; the methods
        /// in this class do not read it.
        /// </summary>
        public static bool TeklaStructuresInUse
        {
            get;
            internal set;
        } = false;

        /// <summary>
        /// Returns false when SourceGuid has no element set, or when SetElementSetData on a fresh
        /// extractor fails or leaves ObjectDataList empty. If the first data entry is a
        /// bounding-box definition it returns true with no geometry extraction; otherwise the
        /// result is ExtractGeometry's. The out value is always the same instance that was passed
        /// in.
        /// </summary>
        public static bool GetParametricGeometryData(Dictionary<string, IfcElementSet> elementSetsByGuid, IfcObject ifcObjectIn, out IfcObject ifcObject)
        {
            var returnValue = false;
            // Assigned before the lookup because an out parameter must be set on every return
            // path, including the early false.
            ifcObject = ifcObjectIn;
            if (!elementSetsByGuid.TryGetValue(ifcObject.SourceGuid, out var ifcElementSet))
            {
                return false;
            }

            var geometryExtractor = new IfcGeometryExtractor();
            if (geometryExtractor.SetElementSetData(ifcElementSet, ifcObject) && ifcObject.ObjectDataList != null && ifcObject.ObjectDataList.Count > 0)
            {
                // Only the first entry of ObjectDataList decides whether geometry is extracted,
                // even when the list holds several.
                if (ifcObject.ObjectDataList[0].ProfileEntityType != IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef)
                {
                    returnValue = geometryExtractor.ExtractGeometry(ifcObject);
                }
                else
                {
                    return true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Copies every property and quantity from the object's element set into
        /// ifcObject.ObjectPropertySetValues, then copies the set's phase. It returns false when
        /// SourceGuid has no entry or the entry has no element. Name.value is read without a null
        /// check; GetPropertySetDataFromReferenceModel only adds definitions whose Name is not
        /// null.
        /// </summary>
        public static bool SetElementSetData(Dictionary<string, IfcElementSet> elementSetsByGuid, ref IfcObject ifcObject)
        {
            if (!elementSetsByGuid.TryGetValue(ifcObject.SourceGuid, out var ifcElementSet))
            {
                return false;
            }

            if (ifcElementSet == null || ifcElementSet.IfcElement == null)
            {
                return false;
            }

            foreach (var propertySetDefinition in ifcElementSet.RelatedPropertySetDefinitions)
            {
                // An InvalidCastException while walking a property set abandons the rest of that
                // definition and goes on to the next one. Values stored before the exception stay
                // on the object, and the quantity-set test is skipped for that definition.
                try
                {
                    // PropertySets
                    if (propertySetDefinition is IIfcPropertySet propertySet)
                    {
                        foreach (var property in propertySet.HasProperties)
                        {
                            // ParseProperty takes a ref object so one signature serves both
                            // objects and assemblies; a fresh object-typed local is made for each
                            // call.
                            object propertyTarget = ifcObject;
                            ParseProperty(propertySetDefinition.Name.value, property, ref propertyTarget);
                        }

                        // Stops a definition that was handled as a property set from also being
                        // tested as a quantity set.
                        continue;
                    }
                }
                catch (InvalidCastException)
                {
                    //Skipping invalid PropertySets and Properties
                    continue;
                }

                // Quantity Sets
                if (propertySetDefinition is IIfcElementQuantity physicalQuantity)
                {
                    // Unlike the property-set branch, quantity parsing sits outside the try, so an
                    // exception here leaves the method.
                    foreach (var quantity in physicalQuantity.Quantities)
                    {
                        object propertyTarget = ifcObject;
                        ParsePhysicalQuantity(propertySetDefinition.Name.value, quantity, ref propertyTarget);
                    }
                }
            }

            // A null phase on the set leaves any phase already on the object in place.
            if (ifcElementSet.Phase != null)
            {
                ifcObject.Phase = ifcElementSet.Phase;
            }

            return true;
        }

        /// <summary>
        /// Handles a single definition for an assembly, following the same rules as the object
        /// path. A definition with a null Name is stored under Constants.DefaultPropertysetName
        /// rather than being rejected.
        /// </summary>
        public static void SetAssemblyPropertySets(IIfcPropertySetDefinition propertySetDefinition, IfcAssembly ifcAssembly)
        {
            try
            {
                // PropertySets
                if (propertySetDefinition is IIfcPropertySet propertySet)
                {
                    foreach (var property in propertySet.HasProperties)
                    {
                        object propertyTarget = ifcAssembly;
                        ParseProperty(propertySetDefinition.Name == null ? Constants.DefaultPropertysetName : propertySetDefinition.Name.value, property, ref propertyTarget);
                    }

                    return;
                }
            }
            catch (InvalidCastException)
            {
                //Skipping invalid PropertySets and Properties
                return;
            }

            // Quantity Sets
            if (propertySetDefinition is IIfcElementQuantity physicalQuantity)
            {
                foreach (var quantity in physicalQuantity.Quantities)
                {
                    object propertyTarget = ifcAssembly;
                    ParsePhysicalQuantity(propertySetDefinition.Name == null ? Constants.DefaultPropertysetName : propertySetDefinition.Name.value, quantity, ref propertyTarget);
                }
            }
        }

        /// <summary>
        /// On open failure, returns false with the sets, containers and handler null, lengthFactor
        /// 0.0 and angleUnit RADIAN. On success it loads elements, proxies, fasteners, spatial
        /// containment, void and material relations. It builds the material handler and the
        /// element-set dictionary, then reads the length factor and angle unit from the project.
        /// Fasteners are returned as ifcAccessories and are also given element sets.
        /// </summary>
        public static bool GetDataFromReferenceModel(string fileFullPath, out RelAssociatesMaterialHandler materialHandler, out double lengthFactor, out IfcSIUnitName angleUnit, out Dictionary<string, IfcElementSet> elementSetsByGuid, out EntityContainer<IIfcElement> ifcElements, out EntityContainer<IIfcElement> ifcAccessories)
        {
            var returnValue = false;
            materialHandler = null;
            ifcElements = null;
            ifcAccessories = null;

            var api = new IfcDatabaseAPI();
            elementSetsByGuid = null;
            lengthFactor = 0.0;
            angleUnit = IfcSIUnitName.RADIAN;
            if (api.OpenModel(fileFullPath))
            {
                ifcElements = (EntityContainer<IIfcElement>)api.GetAllEntitiesByType(IfcEntityType.IfcElement, true);
                var ifcProxies = (EntityContainer<IIfcProxy>)api.GetAllEntitiesByType(IfcEntityType.IfcProxy, true);
                ifcAccessories = (EntityContainer<IIfcElement>)api.GetAllEntitiesByType(IfcEntityType.IfcFastener, true);
                var ifcRelContainedInSpatialStructures = (EntityContainer<IIfcRelContainedInSpatialStructure>)api.GetAllEntitiesByType(IfcEntityType.IfcRelContainedInSpatialStructure, true);
                var ifcRelVoidsElement = (EntityContainer<IIfcRelVoidsElement>)api.GetAllEntitiesByType(IfcEntityType.IfcRelVoidsElement, true);
                var relAssociatesMaterialList = (EntityContainer<IIfcRelAssociatesMaterial>)api.GetAllEntitiesByType(IfcEntityType.IfcRelAssociatesMaterial, true);
                materialHandler = new RelAssociatesMaterialHandler(relAssociatesMaterialList);
                // The dictionary must exist before the two calls below, because they only attach
                // data to GlobalIds that are already keys.
                elementSetsByGuid = GetElemetSetList(ifcRelVoidsElement, ifcElements, ifcProxies, ifcAccessories, ifcRelContainedInSpatialStructures);
                var unitCalc = new UnitCalculator(api.GetIfcProject());
                lengthFactor = unitCalc.UnitLengthFactor;
                angleUnit = unitCalc.AngleUnit;
                GetPropertySetDataFromReferenceModel(api, ref elementSetsByGuid);
                GetPhaseDataFromReferenceModel(api, ref elementSetsByGuid);
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// For each IfcRelDefinesByProperties, appends its relating definition to the element set
        /// of every related object whose GlobalId is a key; other objects are ignored. Relations
        /// whose definition has a null Name are skipped. If the model relates the same definition
        /// to an object twice, it is appended twice, and the first-value rule in
        /// AddPropertySetValueToObject makes the repeat harmless.
        /// </summary>
        public static void GetPropertySetDataFromReferenceModel(IfcDatabaseAPI api, ref Dictionary<string, IfcElementSet> elementSetsByGuid)
        {
            foreach (var relDefinesByPropertie in (EntityContainer<IIfcRelDefinesByProperties>)api.GetAllEntitiesByType(IfcEntityType.IfcRelDefinesByProperties, true))
            {
                var propertySetDefinition = relDefinesByPropertie.RelatingPropertyDefinition;
                if (propertySetDefinition.Name == null)
                {
                    continue;
                }

                // Go through RelatedObjects in IfcRelDefineByProperties
                foreach (var relatedObject in relDefinesByPropertie.RelatedObjects)
                {
                    // Check if found IfcObject is in IfcElementSet dictionary
                    if (elementSetsByGuid.TryGetValue(relatedObject.GlobalId.value, out var elemantSet))
                    {
                        elemantSet.RelatedPropertySetDefinitions.Add(propertySetDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves Phase Name from IfcPresentationLayerAssignment and assigns information to elements in IfcElementSet instance
        /// </summary>
        /// <param name="api">Reference to IfcAPI</param>
        /// <param name="elementSetsByGuid"></param>
        public static void GetPhaseDataFromReferenceModel(IfcDatabaseAPI api, ref Dictionary<string, IfcElementSet> elementSetsByGuid)
        {
            // Create dictionary for representation IDs
            var repItemPhases = new Dictionary<int, string>();

            // Go through IfcPresentationLayerAssignment instances from source model in order to collect phase names of representation items.
            var layerAssigments = (EntityContainer<IIfcPresentationLayerAssignmentIFC2X3>)api.GetAllEntitiesByType(IfcEntityType.IfcPresentationLayerAssignment, true);
            // First pass: maps representation-item id keys to layer names. A layer assigned to a
            // whole representation names each of its items, and a null layer name is stored as an
            // empty string.
            foreach (var layerAssignment in layerAssigments)
            {
                foreach (var layeredItem in layerAssignment.AssignedItems)
                {
                    // Items with neither a representation nor a representation item are skipped.
                    if (layeredItem.sIfcRepresentation == null && layeredItem.sIfcRepresentationItem == null)
                    {
                        continue;
                    }

                    // Other layered-item types fall to default and add nothing. Because
                    // AddPhaseName ignores keys it already has, the first layer met for an item
                    // decides its phase.
                    switch (layeredItem.type)
                    {
                        case IfcLayeredItemType.SelectType.IfcRepresentation:
                            {
                                foreach (var repItem in layeredItem.sIfcRepresentation.Items)
                                {
                                    AddPhaseName(repItem.id.key, layerAssignment.Name != null ? layerAssignment.Name.value : string.Empty, ref repItemPhases);
                                }
                            }

                            break;
                        case IfcLayeredItemType.SelectType.IfcRepresentationItem:
                            {
                                AddPhaseName(layeredItem.sIfcRepresentationItem.id.key, layerAssignment.Name != null ? layerAssignment.Name.value : string.Empty, ref repItemPhases);
                            }

                            break;

                        default:
                            break;
                    }
                }
            }

            // Go through IfcElementSet dictionary and check if it contains reference for phase name
            foreach (var ifcElementSet in elementSetsByGuid)
            {
                // Second pass: only sets that have no phase yet and whose element has a
                // representation are searched. Representations and items are walked in order, and
                // the first item found in the map gives the phase. For example, items 5 then 9
                // with only 9 mapped to "Erection" give Phase "Erection".
                if (ifcElementSet.Value.Phase == null && ifcElementSet.Value.IfcElement != null && ifcElementSet.Value.IfcElement.Representation != null)
                {
                    foreach (var representation in ifcElementSet.Value.IfcElement.Representation.Representations)
                    {
                        if (representation == null || representation.Items == null)
                        {
                            continue;
                        }

                        foreach (var representationItem in representation.Items)
                        {
                            if (representationItem == null)
                            {
                                continue;
                            }

                            var phaseName = string.Empty;
                            if (repItemPhases.TryGetValue(representationItem.id.key, out phaseName))
                            {
                                ifcElementSet.Value.Phase = phaseName;
                                break;
                            }
                        }

                        // Ends the search over the remaining representations once a phase is
                        // found; an empty-string phase also counts as found.
                        if (ifcElementSet.Value.Phase != null)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parse properties from IfcPropertySet
        /// </summary>
        /// <param name="propertySetName"></param>
        /// <param name="property">Tekla ifc property</param>
        /// <param name="propertyTarget">Target where values are to be stored (Assembly or Object)</param>
        private static void ParseProperty(string propertySetName, IIfcProperty property, ref object propertyTarget)
        {
            // The target must be an IfcObject or an IfcAssembly, or nothing is stored. Complex
            // properties are flattened: their children are parsed into the same property-set name
            // under their own names. Only single values with a non-null NominalValue are stored,
            // and any value type without a case below leaves propertySetValue null and is dropped.
            IfcObject ifcObject;
            IfcAssembly ifcAssembly;
            if (propertyTarget is IfcObject ifcObjectTemp)
            {
                ifcObject = ifcObjectTemp;
                ifcAssembly = null;
            }
            else if (propertyTarget is IfcAssembly ifcAssemblyTemp)
            {
                ifcAssembly = ifcAssemblyTemp;
                ifcObject = null;
            }
            else
            {
                return;
            }

            // Collection of properties
            if (property is IIfcComplexProperty ifcComplexProperty)
            {
                foreach (var complexProperty in ifcComplexProperty.HasProperties)
                {
                    ParseProperty(propertySetName, complexProperty, ref propertyTarget);
                }

                return;
            }

            // Single property
            if (property is IIfcSimpleProperty ifcSimpleProperty)
            {
                // Single value
                if (ifcSimpleProperty is IIfcPropertySingleValue ifcPropertySingleValue && ifcPropertySingleValue.NominalValue != null)
                {
                    IfcObjectPropertySetValue propertySetValue = null;
                    var valueName = ifcPropertySingleValue.Name.value;
                    var ifcValue = ifcPropertySingleValue.NominalValue;
                    switch (ifcValue.type)
                    {
                        // IfcDerivedMeasureValue - Date is the only one which doesn't have equivalent
                        // type as Tekla primitive
                        case IfcValueType.SelectType.IfcDerivedMeasureValue:
                            {
                                var ifcDerivedMeasure = ifcValue.sIfcDerivedMeasureValue;
                                switch (ifcDerivedMeasure.type)
                                {
                                    case IfcDerivedMeasureValueType.SelectType.IfcTimeStamp:
                                        {
                                            // The timestamp case and the IfcInteger case use the
                                            // two-argument constructor with true and false
                                            // respectively; every other case uses the one-argument
                                            // form.
                                            propertySetValue = new IfcObjectPropertySetValue(ifcDerivedMeasure.sIfcTimeStamp.value, true);
                                        }

                                        break;
                                    default:
                                        break;
                                }
                            }

                            break;
                        case IfcValueType.SelectType.IfcMeasureValue:
                            {
                                var ifcMeasure = ifcValue.sIfcMeasureValue;
                                switch (ifcMeasure.type)
                                {
                                    case IfcMeasureValueType.SelectType.IfcAreaMeasure:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcMeasure.sIfcAreaMeasure.value);
                                        }

                                        break;
                                    case IfcMeasureValueType.SelectType.IfcCountMeasure:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcMeasure.sIfcCountMeasure.value);
                                        }

                                        break;
                                    case IfcMeasureValueType.SelectType.IfcLengthMeasure:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcMeasure.sIfcLengthMeasure.value);
                                        }

                                        break;
                                    case IfcMeasureValueType.SelectType.IfcMassMeasure:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcMeasure.sIfcMassMeasure.value);
                                        }

                                        break;
                                    case IfcMeasureValueType.SelectType.IfcVolumeMeasure:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcMeasure.sIfcVolumeMeasure.value);
                                        }

                                        break;

                                    default:
                                        break;
                                }
                            }

                            break;
                        case IfcValueType.SelectType.IfcSimpleValue:
                            {
                                var ifcSimple = ifcValue.sIfcSimpleValue;
                                switch (ifcSimple.type)
                                {
                                    case IfcSimpleValueType.SelectType.IfcBoolean:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcSimple.sIfcBoolean.value);
                                        }

                                        break;
                                    case IfcSimpleValueType.SelectType.IfcIdentifier:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcSimple.sIfcIdentifier.value);
                                        }

                                        break;
                                    case IfcSimpleValueType.SelectType.IfcInteger:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcSimple.sIfcInteger.value, false);
                                        }

                                        break;
                                    case IfcSimpleValueType.SelectType.IfcLabel:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcSimple.sIfcLabel.value);
                                        }

                                        break;
                                    case IfcSimpleValueType.SelectType.IfcLogical:
                                        {
                                            // Passes the IfcLogical select itself rather than its
                                            // .value, unlike the neighbouring cases.
                                            propertySetValue = new IfcObjectPropertySetValue(ifcSimple.sIfcLogical);
                                        }

                                        break;
                                    case IfcSimpleValueType.SelectType.IfcReal:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcSimple.sIfcReal.value);
                                        }

                                        break;
                                    case IfcSimpleValueType.SelectType.IfcText:
                                        {
                                            propertySetValue = new IfcObjectPropertySetValue(ifcSimple.sIfcText.value);
                                        }

                                        break;

                                    default:
                                        break;
                                }
                            }

                            break;

                        default:
                            break;
                    }

                    // Null here means the value's type had no matching case, so the property is
                    // silently skipped.
                    if (propertySetValue != null)
                    {
                        if (ifcObject != null)
                        {
                            AddPropertySetValueToObject(propertySetName, valueName, propertySetValue, ref ifcObject);
                        }
                        else if (ifcAssembly != null)
                        {
                            AddPropertySetValueToAssembly(propertySetName, valueName, propertySetValue, ref ifcAssembly);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parse Physical quantity from IfcQuantityPropertySet
        /// </summary>
        /// <param name="propertySetName"></param>
        /// <param name="physicalQuantity"></param>
        /// <param name="propertyTarget"></param>
        private static void ParsePhysicalQuantity(string propertySetName, IIfcPhysicalQuantity physicalQuantity, ref object propertyTarget)
        {
            // Complex quantities recurse with the same set name, so nested quantities land in one
            // flat set. A simple quantity becomes a value only if it is area, count, length, time,
            // volume or weight; any other kind is dropped, as is a target that is neither
            // IfcObject nor IfcAssembly.
            if (physicalQuantity is IIfcPhysicalComplexQuantity complexQuantity)
            {
                foreach (var quantity in complexQuantity.HasQuantities)
                {
                    ParsePhysicalQuantity(propertySetName, quantity, ref propertyTarget);
                }

                return;
            }

            if (physicalQuantity is IIfcPhysicalSimpleQuantity simpleQuantity)
            {
                IfcObjectPropertySetValue propertySetValue = null;
                var valueName = simpleQuantity.Name.value;

                // Each as-cast yields null for a non-matching kind, so the if-chain below stores
                // the first kind in this order that the quantity implements.
                var areaQuantity = simpleQuantity as IIfcQuantityArea;
                var countQuantity = simpleQuantity as IIfcQuantityCount;
                var lengthQuantity = simpleQuantity as IIfcQuantityLength;
                var timeQuantity = simpleQuantity as IIfcQuantityTime;
                var volumeQuantity = simpleQuantity as IIfcQuantityVolume;
                var weightQuantity = simpleQuantity as IIfcQuantityWeight;

                if (areaQuantity != null)
                {
                    propertySetValue = new IfcObjectPropertySetValue(areaQuantity.AreaValue.value);
                }
                else if (countQuantity != null)
                {
                    propertySetValue = new IfcObjectPropertySetValue(countQuantity.CountValue.value);
                }
                else if (lengthQuantity != null)
                {
                    propertySetValue = new IfcObjectPropertySetValue(lengthQuantity.LengthValue.value);
                }
                else if (timeQuantity != null)
                {
                    propertySetValue = new IfcObjectPropertySetValue(timeQuantity.TimeValue.value);
                }
                else if (volumeQuantity != null)
                {
                    propertySetValue = new IfcObjectPropertySetValue(volumeQuantity.VolumeValue.value);
                }
                else if (weightQuantity != null)
                {
                    propertySetValue = new IfcObjectPropertySetValue(weightQuantity.WeightValue.value);
                }

                if (propertySetValue != null)
                {
                    if (propertyTarget is IfcObject)
                    {
                        var ifcObject = propertyTarget as IfcObject;
                        AddPropertySetValueToObject(propertySetName, valueName, propertySetValue, ref ifcObject);
                    }
                    else if (propertyTarget is IfcAssembly)
                    {
                        var ifcAssembly = propertyTarget as IfcAssembly;
                        AddPropertySetValueToAssembly(propertySetName, valueName, propertySetValue, ref ifcAssembly);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the inner dictionary on the first use of a property-set name, and ignores a
        /// value whose name already exists in that set. For example, if two definitions named
        /// "Pset_A" both carry "Weight", only the first one parsed is kept. ObjectPropertySetValues
        /// must already be non-null.
        /// </summary>
        private static void AddPropertySetValueToObject(string propertySetName, string valueName, IfcObjectPropertySetValue propertySetValue, ref IfcObject ifcObject)
        {
            Dictionary<string, IfcObjectPropertySetValue> createdPropertySet = null;
            if (!ifcObject.ObjectPropertySetValues.TryGetValue(propertySetName, out createdPropertySet))
            {
                createdPropertySet = new Dictionary<string, IfcObjectPropertySetValue>();
                ifcObject.ObjectPropertySetValues.Add(propertySetName, createdPropertySet);
            }

            if (!createdPropertySet.ContainsKey(valueName))
            {
                createdPropertySet.Add(valueName, propertySetValue);
            }
        }

        /// <summary>
        /// Same first-value-wins rule as the object version, applied to AssemblyPropertySets
        /// values.
        /// </summary>
        private static void AddPropertySetValueToAssembly(string propertySetName, string valueName, IfcObjectPropertySetValue propertySetValue, ref IfcAssembly ifcAssembly)
        {
            Dictionary<string, IfcObjectPropertySetValue> createdPropertySet = null;
            if (!ifcAssembly.AssemblyPropertySetValues.TryGetValue(propertySetName, out createdPropertySet))
            {
                createdPropertySet = new Dictionary<string, IfcObjectPropertySetValue>();
                ifcAssembly.AssemblyPropertySetValues.Add(propertySetName, createdPropertySet);
            }

            if (!createdPropertySet.ContainsKey(valueName))
            {
                createdPropertySet.Add(valueName, propertySetValue);
            }
        }

        /// <summary>
        /// Keeps the first phase name given for an item key. When the name has a space after its
        /// first character and more than two characters follow that space, only the text after the
        /// first space is kept. So "12 Erection" becomes "Erection", while "Phase 1" (one character
        /// after the space) and an empty name stay unchanged.
        /// </summary>
        private static void AddPhaseName(int repItemKey, string phaseName, ref Dictionary<int, string> repItemPhase)
        {
            if (repItemPhase.ContainsKey(repItemKey))
            {
                return;
            }

            var phaseNameModified = phaseName;
            var idx = phaseNameModified.IndexOf(" ");
            if (idx > 0 && phaseNameModified.Substring(idx + 1).Length > 2)
            {
                phaseNameModified = phaseNameModified.Substring(idx + 1);
            }

            repItemPhase.Add(repItemKey, phaseNameModified);
        }

        /// <summary>
        /// Builds one set per GlobalId, from four sources in a fixed order: void relations, then
        /// elements plus fasteners, then proxies with brep geometry, then spatially contained
        /// elements. A key is created once, and later sources skip keys already present.
        /// Reinforcing elements are skipped in the second and fourth sources but not when they host
        /// openings in the void relations.
        /// </summary>
        private static Dictionary<string, IfcElementSet> GetElemetSetList(EntityContainer<IIfcRelVoidsElement> relVoidsElements, EntityContainer<IIfcElement> ifcElements, EntityContainer<IIfcProxy> ifcProxies, EntityContainer<IIfcElement> ifcAccessories, EntityContainer<IIfcRelContainedInSpatialStructure> ifcRelContainedInSpatialStructure)
        {
            var elemetSetsByGuid = new Dictionary<string, IfcElementSet>();
            var totalElements = ifcElements.GetAllObjects();
            var ifcProxiesWithBrep = ifcProxies.GetAllObjects();
            // Appending the fasteners lets them get element sets in the same loop as ordinary
            // elements; a fastener also returned as an element is skipped by the key check.
            totalElements.AddRange(ifcAccessories.GetAllObjects());

            if (relVoidsElements != null)
            {
                foreach (var voidRelation in relVoidsElements)
                {
                    if (elemetSetsByGuid.ContainsKey(voidRelation.RelatingBuildingElement.GlobalId.value))
                    {
                        if (elemetSetsByGuid.TryGetValue(voidRelation.RelatingBuildingElement.GlobalId.value, out var elemetSet))
                        {
                            elemetSet.RelatedOpeningElements.Add(voidRelation.RelatedOpeningElement);
                        }
                    }
                    else
                    {
                        var newElementSet = new IfcElementSet()
                        {
                            IfcElement = voidRelation.RelatingBuildingElement,
                        };

                        // Each void relation adds one opening, so an element with three openings
                        // ends with three entries in RelatedOpeningElements.
                        newElementSet.RelatedOpeningElements.Add(voidRelation.RelatedOpeningElement);
                        elemetSetsByGuid.Add(voidRelation.RelatingBuildingElement.GlobalId.value, newElementSet);
                    }
                }
            }

            foreach (var ifcElement in totalElements)
            {
                if (ifcElement is IIfcReinforcingElement)
                {
                    // Ignore reinforcements
                    continue;
                }

                if (!elemetSetsByGuid.ContainsKey(ifcElement.GlobalId.value))
                {
                    var newElemetSet = new IfcElementSet()
                    {
                        IfcElement = ifcElement,
                    };

                    elemetSetsByGuid.Add(ifcElement.GlobalId.value, newElemetSet);
                }
            }

            foreach (var ifcProxy in ifcProxiesWithBrep)
            {
                // Add Proxy if it contains BREP geometry.
                if (ProxyContainsBrepData(ifcProxy) && !elemetSetsByGuid.ContainsKey(ifcProxy.GlobalId.value))
                {
                    // Create new element set
                    var newElemetSet = new IfcElementSet()
                    {
                        IfcElement = ifcProxy,
                    };

                    elemetSetsByGuid.Add(ifcProxy.GlobalId.value, newElemetSet);
                }
            }

            // Picks up spatially contained elements that earlier sources did not already add;
            // relations with no related elements are skipped.
            foreach (var relContainedInSpatialStructure in ifcRelContainedInSpatialStructure)
            {
                if (relContainedInSpatialStructure.RelatedElements == null)
                {
                    continue;
                }

                foreach (var relatedElement in relContainedInSpatialStructure.RelatedElements)
                {
                    if (relatedElement is IIfcReinforcingElement)
                    {
                        // Ignore reinforcements
                        continue;
                    }

                    if (elemetSetsByGuid.ContainsKey(relatedElement.GlobalId.value))
                    {
                        continue;
                    }

                    // Create new element set
                    var newElemetSet = new IfcElementSet()
                    {
                        IfcElement = relatedElement,
                    };

                    elemetSetsByGuid.Add(relatedElement.GlobalId.value, newElemetSet);
                }
            }

            return elemetSetsByGuid;
        }

        private static bool ProxyContainsBrepData(IIfcProxy ifcProxy)
        {
            // A proxy element whose first representation is of type "Brep" or starts with a faceted brep item
            // is considered to hold shape geometry.
            if (ifcProxy.Representation != null && ifcProxy.Representation.Representations.Count > 0)
            {
                var repr = ifcProxy.Representation.Representations.First();
                // The comparison is case-sensitive, so a type written "BREP" is not matched here
                // and falls through to the item check.
                if (repr.RepresentationType.value.Equals("Brep"))
                {
                    return true;
                }
                else if (repr.Items.Count > 0)
                {
                    var ifcEntity = repr.Items.First();
                    if (ifcEntity.ifcType == IfcEntityType.IfcFacetedBrep)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
