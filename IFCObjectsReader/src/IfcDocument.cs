/*
 * Turns an IFC file, read through the Tekla IfcLib library, into the program's own element,
 * assembly and spatial-structure objects. The constructor keeps only a path it has checked, and
 * every public call passes that path to the readers again, so this class caches nothing between
 * calls. The full GetIfcObjectList runs each element through the IfcObjectsData helpers, then
 * fills material, profile and name and sorts guids into breps, cutOfCuts and brepCuts. The light
 * variant keeps only guids. GetModelHierarchy builds project, site, building, storey and assembly
 * nodes, asks one list variant for the elements, and then links everything through aggregation and
 * containment relations. Both list variants set the static IfcObjectsData.TeklaStructuresInUse
 * flag, and this class never resets it.
 */
using IFCObjectsReader.Convert;
using IFCObjectsReader.Data;
using IFCObjectsReader.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using IFCElementAssembly = Tekla.Technology.IfcLib.IIfcElementAssembly;

namespace IFCObjectsReader
{
    /// <summary>
    /// An instance holds nothing but the path, so one document can be queried repeatedly and each
    /// call works from the file again.
    /// </summary>
    public class IfcDocument
    {
        #region fields

        /// <summary>
        /// It is assigned only in the constructor and only after the existence check, so a
        /// constructed instance never holds a null or empty path here.
        /// </summary>
        private readonly string filePath;

        #endregion

        #region constructors

        /// <summary>
        /// Fails fast when the path does not exist, so later reads can assume the file is there.
        /// </summary>
        public IfcDocument(string filePath)
        {
            // File.Exists returns false for a null or empty path, a directory, or a path the
            // caller may not read. Each of these ends in FileNotFoundException rather than an
            // argument exception. The check covers only the moment of construction.
            if (System.IO.File.Exists(filePath))
            {
                this.filePath = filePath;
            }
            else
            {
                throw new System.IO.FileNotFoundException(
                    "Ifc file not found, invalid file path...");
            }
        }

        #endregion

        #region methods
        /// <summary>
        /// Returns elements and fasteners with full geometry. The out lists are always new instances,
        /// and the names in profiles and materials are unique and non-empty. An element that throws
        /// during processing appears only in breps and not in the result or in allGuids. Returns
        /// null when the model cannot be read.
        /// </summary>
        public List<IfcObject> GetIfcObjectList(out Dictionary<string, string> breps,
            out List<string> allGuids, out List<string> profiles, out List<string> materials,
            out List<string> cutOfCuts, out List<string> brepCuts, bool teklaStructuresUsedSoftware, bool brepCutsData = false)
        {
            // All six outputs are assigned before any work, so the early null return still hands
            // the caller empty, non-null collections.
            breps = new Dictionary<string, string>();
            allGuids = new List<string>();
            profiles = new List<string>();
            materials = new List<string>();
            cutOfCuts = new List<string>();
            brepCuts = new List<string>();

            // This static flag is set before the model is read because the data helpers read it
            // while parsing.
            IfcObjectsData.TeklaStructuresInUse = teklaStructuresUsedSoftware;

            List<IfcObject> ifcObjectList = new List<IfcObject>();

            // A failure to load the reference model yields null rather than an empty list.
            if (!IfcObjectsData.GetDataFromReferenceModel(filePath, out RelAssociatesMaterialHandler relAssociatesMaterialHandler,
                out double lengthFactor, out Tekla.Technology.IfcLib.IfcSIUnitName angleUnit,
                out Dictionary<string, IfcElementSet> relVoidsElementSetDict,
                out Tekla.Technology.IfcLib.EntityContainer<Tekla.Technology.IfcLib.IIfcElement> ifcElements,
                out Tekla.Technology.IfcLib.EntityContainer<Tekla.Technology.IfcLib.IIfcElement> ifcAccessories))
            {
                return null;
            }

            // Elements come first and fasteners follow, and the result keeps this order.
            List<Tekla.Technology.IfcLib.IIfcElement> elementsList = ifcElements.GetAllObjects();
            elementsList.AddRange(ifcAccessories.GetAllObjects());

            // guid and newGuid are declared outside the try so both catch blocks can record the
            // element. If the failure comes before they are assigned, the record uses their
            // initial values, and every later failure of that kind writes to the same key.
            foreach (var element in elementsList)
            {
                string guid = string.Empty;
                string newGuid = string.Empty;
                try
                {
                    // Every object gets the same model-wide length factor and angle unit returned
                    // by the reference-model load above.
                    IfcObject ifcObject = new IfcObject
                    {
                        CoordinateSystem = null,
                        LengthFactor = lengthFactor,
                        AngleUnit = angleUnit,
                        SourceGuid = element.GlobalId.value
                    };

                    guid = ifcObject.SourceGuid;

                    // breps maps the source GUID string to its converted system GUID in upper
                    // case, so both forms are available to callers.
                    newGuid = GuidChanger.ConvertIfcGuidToSystemGuid((Tekla.Technology.IfcLib.IfcGloballyUniqueId)guid).ToString().ToUpper();

                    // The indexer throws when the element has no entry in the voids dictionary,
                    // and the outer catch then records the element in breps and leaves it out of
                    // the returned list.
                    int numOfOpeningsForObject = relVoidsElementSetDict[ifcObject.SourceGuid].RelatedOpeningElements.Count;

                    // SetElementSetData takes the object by ref, so it can replace it. A false
                    // result skips the element with no record at all. Unlike an element that
                    // throws, it appears in neither the result, allGuids nor breps.
                    if (!IfcObjectsData.SetElementSetData(relVoidsElementSetDict, ref ifcObject))
                    {
                        continue;
                    }
                    try
                    {
                        // The geometry helper writes its result back into the same variable. A
                        // false result again drops the element silently, and continue inside this
                        // inner try still moves on to the next element.
                        if (!IfcObjectsData.GetParametricGeometryData(relVoidsElementSetDict, ifcObject, out ifcObject))
                        {
                            continue;
                        }

                        // A body whose profile resolved only to a bounding box has no usable
                        // parametric shape and is marked for solid-geometry import.
                        if (ifcObject.ObjectDataList[0].ProfileEntityType ==
                            IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef)
                        {
                            // The indexer is used rather than Add, so flagging the same guid again
                            // later in this iteration overwrites the same value instead of
                            // throwing.
                            breps[guid] = newGuid;
                        }

                        // Index 0 is the element body, so the loop starts at 1 and visits only the
                        // opening and cut entries.
                        for (int el = 1; el < ifcObject.ObjectDataList.Count; el++)
                        {
                            IfcObjectGeometryData cpElement = ifcObject.ObjectDataList[el];

                            // A guid goes into cutOfCuts at most once, as soon as any opening
                            // carries its own cut planes or points to a parent entry through
                            // FatherIndex.
                            if (!cutOfCuts.Contains(guid) && cpElement.IsOpeningElement)
                            {
                                // Only a positive FatherIndex counts. An opening whose index is 0
                                // or below and which has no cut planes does not put its host into
                                // cutOfCuts.
                                if (cpElement.CutPlanes.Count > 0 || cpElement.FatherIndex > 0)
                                {
                                    cutOfCuts.Add(guid);
                                }
                            }

                            // An opening with only bounding-box geometry cannot be cut
                            // parametrically, so its host guid goes into brepCuts once.
                            if (!brepCuts.Contains(guid) && cpElement.IsOpeningElement && cpElement.ProfileEntityType ==
                                IfcObject.EntityTypeEnum.IfcObjectBoundingBoxDef)
                            {
                                brepCuts.Add(guid);
                            }
                        }
                    }
                    catch
                    {
                        // Unlike the outer catch, this one carries on. A failure in parametric
                        // geometry or in the opening scan flags the element as solid, yet it still
                        // goes on to material, profile, name and cut planes, and it is returned if
                        // those steps succeed.
                        breps[guid] = newGuid;
                    }

                    ifcObject.ObjectPropertySetValues.TryGetValue("Tekla Common", out Dictionary<string, IfcObjectPropertySetValue> teklaTemaProperySetValues);

                    // GetMaterial adds the name to the shared materials list right away. An
                    // element dropped later by the outer catch may therefore still have
                    // contributed its material.
                    string material = GetMaterial(ifcObject, materials, relAssociatesMaterialHandler);
                    SetMaterial(ifcObject, material);

                    // SetProfile likewise adds to profiles before the thin check and the cut-plane
                    // step, so a later failure leaves the profile listed even though the element
                    // is not returned.
                    SetProfile(ifcObject, profiles);
                    SetName(ifcObject);

                    // Fewer geometry entries than one body plus one per opening means some
                    // openings could not be read parametrically. In that case, or when the
                    // arbitrary profile is too thin, the element is flagged for solid handling.
                    if (ifcObject.ObjectDataList.Count < 1 + numOfOpeningsForObject || IsProfileThin(ifcObject))
                    {
                        // The count check is evaluated first and || short-circuits, so
                        // IsProfileThin runs only when every opening was read. For example, an
                        // element with three openings needs four entries; with only three it is
                        // flagged here and the thin test is skipped. IsProfileThin reads
                        // ExtrusionItem, so it has to run in the condition before the extrusion
                        // data below is cleared.
                        breps[guid] = newGuid;
                        // Clearing the extrusion data keeps later consumers from building a
                        // parametric part for an element already flagged in breps.
                        ifcObject.ObjectDataList[0].ExtusionDirIfc = null;
                        ifcObject.ObjectDataList[0].ExtrusionItem = null;
                    }

                    // This runs after the solid-flag decision, so cut planes are resolved for
                    // every element that is returned.
                    SetCutPlanesGeomerty(ifcObject);

                    // The element and its guid are added together and only here, so ifcObjectList
                    // and allGuids stay the same length and in the same order.
                    ifcObjectList.Add(ifcObject);
                    allGuids.Add(guid);
                }
                catch
                {
                    // Exceptions from every step land here, including material, profile, name and
                    // cut-plane handling. The element is flagged in breps and left out of the
                    // result.
                    breps[guid] = newGuid;
                }
            }

            // The list holds only fully processed elements, and a guid flagged in breps may or may
            // not also be among them.
            return ifcObjectList;
        }

        /// <summary>
        /// Lightweight variant that fills only SourceGuid, with no geometry, material or profile
        /// data. Null elements and elements that throw are skipped.
        /// </summary>
        public List<IfcObject> GetIfcObjectList(out List<string> allGuids, bool teklaStructuresUsedSoftware)
        {
            // Only allGuids is an output here. The brep, profile, material and cut lists of the
            // full variant have no counterpart.
            allGuids = new List<string>();
            IfcObjectsData.TeklaStructuresInUse = teklaStructuresUsedSoftware;

            List<IfcObject> ifcObjectList = new List<IfcObject>();
            // The full reference-model load still runs even though only guids are used, so this
            // variant returns null under the same conditions as the full one.
            if (!IfcObjectsData.GetDataFromReferenceModel(filePath, out RelAssociatesMaterialHandler relAssociatesMaterialHandler,
                out double lengthFactor, out Tekla.Technology.IfcLib.IfcSIUnitName angleUnit,
                out Dictionary<string, IfcElementSet> relVoidsElementSetDict,
                out Tekla.Technology.IfcLib.EntityContainer<Tekla.Technology.IfcLib.IIfcElement> ifcElements,
                out Tekla.Technology.IfcLib.EntityContainer<Tekla.Technology.IfcLib.IIfcElement> ifcAccessories))
            {
                    return null;
            }

            List<Tekla.Technology.IfcLib.IIfcElement> elementsList = ifcElements.GetAllObjects();
            elementsList.AddRange(ifcAccessories.GetAllObjects());

            foreach (var element in elementsList)
            {
                try
                {
                    // A null entry is skipped silently, and one whose GlobalId read throws is
                    // skipped by the catch below, so the result can be shorter than the element
                    // count.
                    if (element != null)
                    {
                        string guid = element.GlobalId.value;
                        // Only SourceGuid is set here. Geometry, material and property data are
                        // not filled by this variant.
                        ifcObjectList.Add(new IfcObject
                        {
                            SourceGuid = guid
                        });
                        allGuids.Add(guid);
                    }
                }
                catch
                {
                    continue;
                }
            }

            // The result and allGuids are filled in step, so they match index for index.
            return ifcObjectList;
        }
        /// <summary>
        /// Builds the spatial and assembly tree in two passes. The first pass creates every
        /// project, site, building and storey node, and the second links them. Returns null when
        /// the file cannot be opened or no relation names a project as its parent.
        /// </summary>
        public IfcProject GetModelHierarchy(bool getOnlyGuids)
        {
            IfcProject ifcProject = null;
            List<IfcSite> sites = new List<IfcSite>();
            List<IfcBuilding> buildings = new List<IfcBuilding>();
            List<IfcStorey> storeys = new List<IfcStorey>();
            // GetIfcObjectList below is handed only the path and not this API instance, so it does
            // its own reading of the file.
            Tekla.Technology.IfcLib.IfcDatabaseAPI api = new Tekla.Technology.IfcLib.IfcDatabaseAPI();
            // A model that fails to open yields null, the same result as a file with no project.
            if (!api.OpenModel(filePath))
            {
                return null;
            }

            // ToList materialises the relations once, so the same list can be walked in both
            // passes below.
            var allRelAggregates = api.GetAllEntitiesByType(
                Tekla.Technology.IfcLib.IfcEntityType.IfcRelAggregates).ToList();

            foreach (var relAggregatesEntity in allRelAggregates)
            {
                // Only relations exposing the IFC2X3 aggregation interface are used, here and in
                // the second pass, and others are ignored.
                if (relAggregatesEntity is Tekla.Technology.IfcLib.IIfcRelAggregatesIFC2X3 aggregates)
                {
                    if (aggregates.RelatingObject is Tekla.Technology.IfcLib.IIfcProject)
                    {
                        // When several relations name a project, the last one read wins.
                        ifcProject = GetProjectFromIfc((Tekla.Technology.IfcLib.IIfcProject)aggregates.RelatingObject);
                    }

                    foreach (var relatedObject in aggregates.RelatedObjects)
                    {
                        // Each listing of a site, building or storey creates a new node. One that
                        // appears in two relations gets two nodes, and the lookups in the second
                        // pass always link through the first of them.
                        if (relatedObject is Tekla.Technology.IfcLib.IIfcSite)
                        {
                            sites.Add(GetSiteFromIfc((Tekla.Technology.IfcLib.IIfcSite)relatedObject));
                        }
                        else if (relatedObject is Tekla.Technology.IfcLib.IIfcBuilding)
                        {
                            buildings.Add(GetBuildingFromIfc((Tekla.Technology.IfcLib.IIfcBuilding)relatedObject));
                        }
                        else if (relatedObject is Tekla.Technology.IfcLib.IIfcBuildingStorey)
                        {
                            storeys.Add(GetStoreyFromIfc((Tekla.Technology.IfcLib.IIfcBuildingStorey)relatedObject));
                        }
                    }
                }

            }

            // With no project there is no root, so the sites, buildings and storeys collected
            // above are discarded.
            if (ifcProject == null)
            {
                return null;
            }
            // Every assembly in the file is collected, not only those reachable from the project.
            List<IfcAssembly> assemblies = api.GetAllEntitiesByType(Tekla.Technology.IfcLib.IfcEntityType.IfcElementAssembly).ToList().Select(
                    assemblyEntity => GetAssemblyFromIfc(assemblyEntity as IFCElementAssembly)).ToList();

            // Each call scans every property relation in the file, so the work grows with
            // assemblies times relations. For example, 100 assemblies and 2,000 relations mean
            // 200,000 relation visits.
            foreach (var ifcAssembly in assemblies)
            {
                GetAssemblyPropertySetValues(api, ifcAssembly);
            }

            // The element list is built with the flag false, regardless of what earlier calls set.
            List<IfcObject> ifcObjectList = getOnlyGuids ? GetIfcObjectList(out List<string> allGuids, false) :
                GetIfcObjectList(out Dictionary<string, string> breps, out allGuids, out List<string> profiles,
                out List<string> materials, out List<string> cutOfCuts, out List<string> brepCuts, false);

            // This second pass over the same relations links parents to children now that every
            // node exists. First throws when a guid has no matching node, and the exception leaves
            // this method.
            foreach (var relAggregatesEntity in allRelAggregates)
            {
                if (relAggregatesEntity is Tekla.Technology.IfcLib.IIfcRelAggregatesIFC2X3 aggregates)
                {
                    // A relating object of any other kind leaves parentEntity null, so the
                    // relation's children are visited but none are linked.
                    object parentEntity = null;

                    if (aggregates.RelatingObject is Tekla.Technology.IfcLib.IIfcProject)
                    {
                        parentEntity = ifcProject;
                    }
                    else if (aggregates.RelatingObject is Tekla.Technology.IfcLib.IIfcSite)
                    {
                        // Nodes exist only for objects met as children in the first pass. A site,
                        // building or storey that only ever appears as a parent therefore finds no
                        // match, and First throws.
                        parentEntity = sites.First(site => site.Guid == aggregates.RelatingObject.GlobalId.value);
                    }
                    else if (aggregates.RelatingObject is Tekla.Technology.IfcLib.IIfcBuilding)
                    {
                        parentEntity = buildings.First(building => building.Guid == aggregates.RelatingObject.GlobalId.value);
                    }
                    else if (aggregates.RelatingObject is Tekla.Technology.IfcLib.IIfcBuildingStorey)
                    {
                        parentEntity = storeys.First(storey => storey.Guid == aggregates.RelatingObject.GlobalId.value);
                    }
                    else if (aggregates.RelatingObject is Tekla.Technology.IfcLib.IIfcElementAssembly)
                    {
                        // Assemblies come from every IfcElementAssembly in the file, so an
                        // assembly parent does not depend on having been seen as a child.
                        parentEntity = assemblies.First(assem => assem.Guid == aggregates.RelatingObject.GlobalId.value);
                    }

                    object childEntity = null;

                    foreach (var entity in aggregates.RelatedObjects)
                    {
                        // An entity of none of the kinds below is no child, not the one before it.
                        childEntity = null;
                        // Child lookups use the same guid matching. Projects are never children,
                        // and building elements are accepted only as children.
                        if (entity is Tekla.Technology.IfcLib.IIfcSite)
                        {
                            childEntity = sites.First(site => site.Guid == entity.GlobalId.value);
                        }
                        else if (entity is Tekla.Technology.IfcLib.IIfcBuilding)
                        {
                            childEntity = buildings.First(building => building.Guid == entity.GlobalId.value);
                        }
                        else if (entity is Tekla.Technology.IfcLib.IIfcBuildingStorey)
                        {
                            childEntity = storeys.First(storey => storey.Guid == entity.GlobalId.value);
                        }
                        else if (entity is Tekla.Technology.IfcLib.IIfcElementAssembly)
                        {
                            childEntity = assemblies.First(assem => assem.Guid == entity.GlobalId.value);
                        }
                        else if (entity is Tekla.Technology.IfcLib.IIfcBuildingElement &&
                            ifcObjectList.Exists(p => p.SourceGuid == entity.GlobalId.value))
                        {
                            childEntity = ifcObjectList.First(p => p.SourceGuid == entity.GlobalId.value);
                        }

                        // Pairs not listed below, such as a storey holding an assembly through
                        // aggregation, are ignored here. Containment is handled further down.
                        if (parentEntity != null && childEntity != null)
                        {
                            // Each recognised pair appends to the parent's collection, so a child
                            // listed twice across relations is appended twice.
                            if (parentEntity is IfcProject && childEntity is IfcSite)
                            {
                                ((IfcProject)parentEntity).Sites.Add((IfcSite)childEntity);
                            }
                            else if (parentEntity is IfcSite && childEntity is IfcBuilding)
                            {
                                ((IfcSite)parentEntity).Buildings.Add((IfcBuilding)childEntity);
                            }
                            else if (parentEntity is IfcBuilding && childEntity is IfcBuilding)
                            {
                                ((IfcBuilding)parentEntity).PartialBuildings.Add((IfcBuilding)childEntity);
                            }
                            else if (parentEntity is IfcBuilding && childEntity is IfcStorey)
                            {
                                ((IfcBuilding)parentEntity).Storeys.Add((IfcStorey)childEntity);
                            }
                            else if (parentEntity is IfcAssembly && childEntity is IfcAssembly)
                            {
                                ((IfcAssembly)parentEntity).Assemblies.Add((IfcAssembly)childEntity);
                            }
                            else if (parentEntity is IfcAssembly && childEntity is IfcObject)
                            {
                                ((IfcAssembly)parentEntity).Parts.Add((IfcObject)childEntity);
                            }
                        }
                    }
                }
            }

            // Containment links assemblies and extracted elements to buildings and storeys.
            // Relations whose parent is neither a known building nor a known storey are skipped.
            foreach (var relContainedInSpatialStructureEntity in api.GetAllEntitiesByType(
                        Tekla.Technology.IfcLib.IfcEntityType.IfcRelContainedInSpatialStructure).ToList())
            {
                // Containment relations are read from the API here, and their parent must be a
                // building or storey built in the first pass.
                if (relContainedInSpatialStructureEntity is Tekla.Technology.IfcLib.IIfcRelContainedInSpatialStructure spatialStructure)
                {
                    IfcEntityBase parentEntity;
                    // Exists is checked before First here, so an unknown building or storey skips
                    // the relation instead of throwing as in the aggregation pass.
                    if (spatialStructure.RelatingStructure is Tekla.Technology.IfcLib.IIfcBuilding &&
                            buildings.Exists(building => building.Guid == spatialStructure.RelatingStructure.GlobalId.value))
                    {
                        parentEntity = buildings.First(building => building.Guid == spatialStructure.RelatingStructure.GlobalId.value);
                    }
                    else if (spatialStructure.RelatingStructure is Tekla.Technology.IfcLib.IIfcBuildingStorey &&
                            storeys.Exists(storey => storey.Guid == spatialStructure.RelatingStructure.GlobalId.value))
                    {
                        parentEntity = storeys.First(storey => storey.Guid == spatialStructure.RelatingStructure.GlobalId.value);
                    }
                    else
                    {
                        continue;
                    }

                    foreach (var relatedEntity in spatialStructure.RelatedElements)
                    {
                        // Assemblies are tested before building elements. Containment in a site
                        // never reaches this loop because of the continue above.
                        if (parentEntity is IfcBuilding && relatedEntity is IFCElementAssembly)
                        {
                            if (assemblies.Exists(assem => assem.Guid == relatedEntity.GlobalId.value))
                            {
                                IfcAssembly assembly = assemblies.First(assem => assem.Guid == relatedEntity.GlobalId.value);
                                ((IfcBuilding)parentEntity).Assemblies.Add(assembly);
                            }
                        }
                        else if (parentEntity is IfcBuilding && relatedEntity is Tekla.Technology.IfcLib.IIfcBuildingElement)
                        {
                            // Elements missing from ifcObjectList, such as those the list variant
                            // dropped, are skipped.
                            if (ifcObjectList.Exists(p => p.SourceGuid == relatedEntity.GlobalId.value))
                            {
                                IfcObject ifcObject = ifcObjectList.First(p => p.SourceGuid == relatedEntity.GlobalId.value);
                                ((IfcBuilding)parentEntity).Parts.Add(ifcObject);
                            }
                        }
                        else if (parentEntity is IfcStorey && relatedEntity is IFCElementAssembly)
                        {
                            if (assemblies.Exists(assem => assem.Guid == relatedEntity.GlobalId.value))
                            {
                                IfcAssembly assembly = assemblies.First(assem => assem.Guid == relatedEntity.GlobalId.value);
                                ((IfcStorey)parentEntity).Assemblies.Add(assembly);
                            }
                        }
                        else if (parentEntity is IfcStorey &&
                                relatedEntity is Tekla.Technology.IfcLib.IIfcBuildingElement &&
                                ifcObjectList.Exists(p => p.SourceGuid == relatedEntity.GlobalId.value))
                        {
                            IfcObject ifcObject = ifcObjectList.First(p => p.SourceGuid == relatedEntity.GlobalId.value);
                            ((IfcStorey)parentEntity).Parts.Add(ifcObject);
                        }
                    }
                }
            }

            return ifcProject;
        }
        /// <summary>
        /// The material comes from the material associations first, and from the "Material" value
        /// of the "Tekla Common" property set only when that is empty. A non-empty result is added
        /// once to the shared list.
        /// </summary>
        private string GetMaterial(IfcObject ifcObject, List<string> materials, RelAssociatesMaterialHandler materialHandler)
        {
            ifcObject.ObjectPropertySetValues.TryGetValue("Tekla Common", out Dictionary<string, IfcObjectPropertySetValue> teklaTemaProperySetValues);
            // For example, if the association gives null and the property set holds "S355", the
            // result is "S355" and it is added to the list unless already present. If neither
            // source has a value, that value is returned and nothing is added.
            string material = materialHandler.GetMaterial(ifcObject.SourceGuid);
            if (string.IsNullOrEmpty(material) && teklaTemaProperySetValues != null)
            {
                teklaTemaProperySetValues.TryGetValue("Material", out IfcObjectPropertySetValue propertySetValue);
                if (propertySetValue != null && !string.IsNullOrEmpty(propertySetValue.StringValue))
                {
                    material = propertySetValue.StringValue;
                }
            }
            // Contains is a linear, case-sensitive scan. The list keeps first-seen order and
            // treats names that differ only in case as distinct.
            if (!materials.Contains(material) && !string.IsNullOrEmpty(material))
            {
                materials.Add(material);
            }

            return material;
        }
        private void SetMaterial(IfcObject ifcObject, string material)
        {
            // The source and the working material get the same value, which can be null or empty
            // when neither source had one.
            ifcObject.ObjectDataList[0].SourceMaterial = material;
            ifcObject.ObjectDataList[0].Material = material;
        }
        /// <summary>
        /// Geometry gives the profile name first, with the "Profile" property as a fallback. The
        /// fallback overwrites both the source and the display profile name.
        /// </summary>
        private void SetProfile(IfcObject ifcObject, List<string> profiles)
        {
            string profileName = ifcObject.ObjectDataList[0].SourceProfile;
            ifcObject.ObjectPropertySetValues.TryGetValue("Tekla Common", out Dictionary<string, IfcObjectPropertySetValue> teklaTemaProperySetValues);
            if (string.IsNullOrEmpty(profileName) && teklaTemaProperySetValues != null)
            {
                teklaTemaProperySetValues.TryGetValue("Profile", out IfcObjectPropertySetValue propertySetValue);

                // A property that is present but has an empty value still overwrites both names,
                // yet that empty name is not added to the list.
                if (propertySetValue != null)
                {
                    profileName = propertySetValue.StringValue;
                    ifcObject.ObjectDataList[0].SourceProfile = profileName;
                    ifcObject.ObjectDataList[0].ProfileName = profileName;
                }
            }
            // The same first-seen, case-sensitive uniqueness as the materials list applies here.
            if (!profiles.Contains(profileName) && !string.IsNullOrEmpty(profileName))
            {
                profiles.Add(profileName);
            }
        }
        /// <summary>
        /// Only "arbitrary" profiles are tested, and a failing test counts as not thin, so the
        /// element stays parametric.
        /// </summary>
        private bool IsProfileThin(IfcObject ifcObject)
        {
            bool isProfileThin = false;
            // The match on "arbitrary" is exact and case-sensitive, and every other object type is
            // reported as not thin.
            if (ifcObject.ObjectDataList[0].ObjectType == "arbitrary")
            {
                // The cast and the ExtrusionItem read sit outside the try. An exception there
                // propagates to the caller, whose outer catch then drops the element.
                var arbitraryProfile = (Tekla.Technology.IfcLib.IIfcArbitraryClosedProfileDef)
                    ifcObject.ObjectDataList[0].ExtrusionItem.Profile;
                try
                {
                    isProfileThin = Tools.Tools.IsProfileTooThin(arbitraryProfile);
                }
                catch
                {
                    isProfileThin = false;
                }
            }
            return isProfileThin;
        }
        /// <summary>
        /// When the geometry conversion returns null, the cut plane keeps the values it already
        /// had.
        /// </summary>
        private void SetCutPlanesGeomerty(IfcObject ifcObject)
        {
            // Every entry is visited, the body at index 0 as well as the openings, and each cut
            // plane is converted with the owning object's transformation handler.
            foreach (var element in ifcObject.ObjectDataList)
            {
                foreach (var cp in element.CutPlanes)
                {
                    IfcCutPlane cutPlaneWithValues = Tools.Tools.GetCutPlaneGeometryFromIfc(cp.Source, ifcObject.TransformationHandler);
                    if (cutPlaneWithValues != null)
                    {
                        // Only the origin and the two axes are copied from the converted plane,
                        // and the other members of cp are left untouched.
                        cp.Origin = cutPlaneWithValues.Origin;
                        cp.AxisX = cutPlaneWithValues.AxisX;
                        cp.AxisY = cutPlaneWithValues.AxisY;
                    }
                }
            }
        }
        /// <summary>
        /// The name is filled from the "Name" property only when the geometry data has none.
        /// </summary>
        private void SetName(IfcObject ifcObject)
        {
            ifcObject.ObjectPropertySetValues.TryGetValue("Tekla Common", out Dictionary<string, IfcObjectPropertySetValue> teklaTemaProperySetValues);

            // A property that is present but has a null value sets the name to null, so the name
            // stays empty.
            if (string.IsNullOrEmpty(ifcObject.ObjectDataList[0].Name))
            {
                if (teklaTemaProperySetValues != null)
                {
                    teklaTemaProperySetValues.TryGetValue("Name", out IfcObjectPropertySetValue propertySetValue);
                    if (propertySetValue != null)
                    {
                        ifcObject.ObjectDataList[0].Name = propertySetValue.StringValue;
                    }
                }
            }
        }

        private IfcProject GetProjectFromIfc(Tekla.Technology.IfcLib.IIfcProject ifcProject)
        {
            // Name stays null when the IFC entity has none, and no placement is read for the
            // project.
            IfcProject project = new IfcProject
            {
                Guid = ifcProject.GlobalId.value,
                Name = ifcProject.Name == null ? null : ifcProject.Name.value
            };

            return project;
        }
        /// <summary>
        /// Returns null when the placement is not a local placement. Without a 3D placement only
        /// the origin is set, taken from the 2D location.
        /// </summary>
        private IfcSite GetSiteFromIfc(Tekla.Technology.IfcLib.IIfcSite ifcSite)
        {
            // site stays null when the placement is not local, and that null is still added to the
            // caller's sites list.
            IfcSite site = null;
            var productPlacement = ifcSite.ObjectPlacement as Tekla.Technology.IfcLib.IIfcLocalPlacement;
            if (productPlacement != null)
            {
                // The location comes from the 3D placement when it is present and otherwise from
                // the 2D one.
                var point = productPlacement.RelativePlacement.sIfcAxis2Placement3D == null ?
                            productPlacement.RelativePlacement.sIfcAxis2Placement2D.Location :
                            productPlacement.RelativePlacement.sIfcAxis2Placement3D.Location;

                if (productPlacement.RelativePlacement.sIfcAxis2Placement3D != null)
                {
                    var axis2Placement3D = productPlacement.RelativePlacement.sIfcAxis2Placement3D;
                    // These global axes are the defaults and are kept when Axis or RefDirection is
                    // missing.
                    Vector xVector = new Vector(1, 0, 0);
                    Vector yVector = new Vector(0, 1, 0);
                    Vector zVector = new Vector(0, 0, 1);
                    // Default axes are kept unless both Axis and RefDirection are given.
                    if (axis2Placement3D.Axis != null && axis2Placement3D.RefDirection != null)
                    {
                        zVector = new Vector(
                            axis2Placement3D.Axis.DirectionRatios[0],
                            axis2Placement3D.Axis.DirectionRatios[1],
                            axis2Placement3D.Axis.DirectionRatios[2]);
                        xVector = new Vector(
                            axis2Placement3D.RefDirection.DirectionRatios[0],
                            axis2Placement3D.RefDirection.DirectionRatios[1],
                            axis2Placement3D.RefDirection.DirectionRatios[2]);
                        // Y completes a right-handed system. For example, z (0,0,1) and x (1,0,0)
                        // give y (0,1,0).
                        yVector = zVector.Cross(xVector);
                    }

                    // CoordSpaceZrotation is the angle between the local x axis and global X. For
                    // example, an x axis of (0,1,0) gives a quarter turn, and the default axes
                    // give zero.
                    site = new IfcSite
                    {
                        Guid = ifcSite.GlobalId.value,
                        Name = ifcSite.Name == null ? null : ifcSite.Name.value,
                        Latitude = ifcSite.RefLatitude,
                        Longitude = ifcSite.RefLongitude,
                        Elevation = ifcSite.RefElevation == null ? 0 : ifcSite.RefElevation.value,
                        Address = ifcSite.SiteAddress,
                        Origin = point,
                        AxisX = xVector,
                        AxisY = yVector,
                        AxisZ = zVector,
                        CoordSpaceZrotation = xVector.GetAngleBetween(new Vector(1, 0, 0))
                    };
                }
                else
                {
                    // Only the origin and the descriptive values are set here, and the axes and
                    // rotation keep whatever IfcSite starts with.
                    site = new IfcSite
                    {
                        Guid = ifcSite.GlobalId.value,
                        Name = ifcSite.Name == null ? null : ifcSite.Name.value,
                        Latitude = ifcSite.RefLatitude,
                        Longitude = ifcSite.RefLongitude,
                        Elevation = ifcSite.RefElevation == null ? 0 : ifcSite.RefElevation.value,
                        Address = ifcSite.SiteAddress,
                        Origin = point
                    };
                }
            }

            return site;
        }
        /// <summary>
        /// Same placement rules as the site: null when the placement is not local, and axes only
        /// for a 3D placement.
        /// </summary>
        private IfcBuilding GetBuildingFromIfc(Tekla.Technology.IfcLib.IIfcBuilding ifcBuilding)
        {
            // This mirrors the site conversion with the building address, but it carries no
            // latitude, longitude or elevation.
            IfcBuilding building = null;
            var productPlacement = ifcBuilding.ObjectPlacement as Tekla.Technology.IfcLib.IIfcLocalPlacement;
            if (productPlacement != null)
            {
                var point = productPlacement.RelativePlacement.sIfcAxis2Placement3D == null ?
                            productPlacement.RelativePlacement.sIfcAxis2Placement2D.Location :
                            productPlacement.RelativePlacement.sIfcAxis2Placement3D.Location;

                if (productPlacement.RelativePlacement.sIfcAxis2Placement3D != null)
                {
                    var axis2Placement3D = productPlacement.RelativePlacement.sIfcAxis2Placement3D;
                    Vector xVector = new Vector(1, 0, 0);
                    Vector yVector = new Vector(0, 1, 0);
                    Vector zVector = new Vector(0, 0, 1);
                    if (axis2Placement3D.Axis != null && axis2Placement3D.RefDirection != null)
                    {
                        zVector = new Vector(
                            axis2Placement3D.Axis.DirectionRatios[0],
                            axis2Placement3D.Axis.DirectionRatios[1],
                            axis2Placement3D.Axis.DirectionRatios[2]);
                        xVector = new Vector(
                            axis2Placement3D.RefDirection.DirectionRatios[0],
                            axis2Placement3D.RefDirection.DirectionRatios[1],
                            axis2Placement3D.RefDirection.DirectionRatios[2]);
                        yVector = zVector.Cross(xVector);
                    }

                    building = new IfcBuilding
                    {
                        Guid = ifcBuilding.GlobalId.value,
                        Name = ifcBuilding.Name == null ? null : ifcBuilding.Name.value,
                        Address = ifcBuilding.BuildingAddress,
                        Origin = point,
                        AxisX = xVector,
                        AxisY = yVector,
                        AxisZ = zVector,
                        CoordSpaceZrotation = xVector.GetAngleBetween(new Vector(1, 0, 0))
                    };
                }
                else
                {
                    // As for the site, only the origin is set from a 2D placement, and the axes
                    // and rotation are left unset.
                    building = new IfcBuilding
                    {
                        Guid = ifcBuilding.GlobalId.value,
                        Name = ifcBuilding.Name == null ? null : ifcBuilding.Name.value,
                        Address = ifcBuilding.BuildingAddress,
                        Origin = point
                    };
                }
            }

            return building;
        }
        /// <summary>
        /// Placement is handled as for the site, with the storey elevation in place of site
        /// coordinates. A missing elevation becomes 0.
        /// </summary>
        private IfcStorey GetStoreyFromIfc(Tekla.Technology.IfcLib.IIfcBuildingStorey ifcStorey)
        {
            IfcStorey storey = null;
            var productPlacement = ifcStorey.ObjectPlacement as Tekla.Technology.IfcLib.IIfcLocalPlacement;
            if (productPlacement != null)
            {
                var point = productPlacement.RelativePlacement.sIfcAxis2Placement3D == null ?
                            productPlacement.RelativePlacement.sIfcAxis2Placement2D.Location :
                            productPlacement.RelativePlacement.sIfcAxis2Placement3D.Location;

                if (productPlacement.RelativePlacement.sIfcAxis2Placement3D != null)
                {
                    var axis2Placement3D = productPlacement.RelativePlacement.sIfcAxis2Placement3D;
                    Vector xVector = new Vector(1, 0, 0);
                    Vector yVector = new Vector(0, 1, 0);
                    Vector zVector = new Vector(0, 0, 1);
                    if (axis2Placement3D.Axis != null && axis2Placement3D.RefDirection != null)
                    {
                        zVector = new Vector(
                            axis2Placement3D.Axis.DirectionRatios[0],
                            axis2Placement3D.Axis.DirectionRatios[1],
                            axis2Placement3D.Axis.DirectionRatios[2]);
                        xVector = new Vector(
                            axis2Placement3D.RefDirection.DirectionRatios[0],
                            axis2Placement3D.RefDirection.DirectionRatios[1],
                            axis2Placement3D.RefDirection.DirectionRatios[2]);
                        yVector = zVector.Cross(xVector);
                    }

                    storey = new IfcStorey()
                    {
                        Guid = ifcStorey.GlobalId.value,
                        Name = ifcStorey.Name == null ? null : ifcStorey.Name.value,
                        Elevation = ifcStorey.Elevation == null ? 0 : ifcStorey.Elevation.value,
                        Origin = point,
                        AxisX = xVector,
                        AxisY = yVector,
                        AxisZ = zVector,
                        CoordSpaceZrotation = xVector.GetAngleBetween(new Vector(1, 0, 0))
                    };
                }
                else
                {
                    storey = new IfcStorey()
                    {
                        Guid = ifcStorey.GlobalId.value,
                        Name = ifcStorey.Name == null ? null : ifcStorey.Name.value,
                        Elevation = ifcStorey.Elevation == null ? 0 : ifcStorey.Elevation.value,
                        Origin = point
                    };
                }
            }

            return storey;
        }
        /// <summary>
        /// Same placement rules as the site. A null result ends up in the assembly list.
        /// </summary>
        private IfcAssembly GetAssemblyFromIfc(IFCElementAssembly ifcAssembly)
        {
            IfcAssembly assembly = null;
            var productPlacement = ifcAssembly.ObjectPlacement as Tekla.Technology.IfcLib.IIfcLocalPlacement;
            if (productPlacement != null)
            {
                var point = productPlacement.RelativePlacement.sIfcAxis2Placement3D == null ?
                            productPlacement.RelativePlacement.sIfcAxis2Placement2D.Location :
                            productPlacement.RelativePlacement.sIfcAxis2Placement3D.Location;

                if (productPlacement.RelativePlacement.sIfcAxis2Placement3D != null)
                {
                    var axis2Placement3D = productPlacement.RelativePlacement.sIfcAxis2Placement3D;
                    Vector xVector = new Vector(1, 0, 0);
                    Vector yVector = new Vector(0, 1, 0);
                    Vector zVector = new Vector(0, 0, 1);
                    if (axis2Placement3D.Axis != null && axis2Placement3D.RefDirection != null)
                    {
                        zVector = new Vector(
                            axis2Placement3D.Axis.DirectionRatios[0],
                            axis2Placement3D.Axis.DirectionRatios[1],
                            axis2Placement3D.Axis.DirectionRatios[2]);
                        xVector = new Vector(
                            axis2Placement3D.RefDirection.DirectionRatios[0],
                            axis2Placement3D.RefDirection.DirectionRatios[1],
                            axis2Placement3D.RefDirection.DirectionRatios[2]);
                        yVector = zVector.Cross(xVector);
                    }

                    // Assemblies carry only guid, name and placement here. Their parts and
                    // sub-assemblies are attached later by GetModelHierarchy.
                    assembly = new IfcAssembly
                    {
                        Guid = ifcAssembly.GlobalId.value,
                        Name = ifcAssembly.Name == null ? null : ifcAssembly.Name.value,
                        Origin = point,
                        AxisX = xVector,
                        AxisY = yVector,
                        AxisZ = zVector,
                        CoordSpaceZrotation = xVector.GetAngleBetween(new Vector(1, 0, 0))
                    };
                }
                else
                {
                    assembly = new IfcAssembly
                    {
                        Guid = ifcAssembly.GlobalId.value,
                        Name = ifcAssembly.Name == null ? null : ifcAssembly.Name.value,
                        Origin = point
                    };
                }
            }

            return assembly;
        }
        /// <summary>
        /// Scans every property relation once per assembly and applies each property set that names
        /// this assembly.
        /// </summary>
        private void GetAssemblyPropertySetValues(Tekla.Technology.IfcLib.IfcDatabaseAPI api, IfcAssembly ifcAssembly)
        {
            // The foreach declares the interface type, so each entity is converted to it as it is
            // read.
            foreach (Tekla.Technology.IfcLib.IIfcRelDefinesByProperties relDefinesByPropertiesEntity in api.GetAllEntitiesByType(
                        Tekla.Technology.IfcLib.IfcEntityType.IfcRelDefinesByProperties))
            {
                foreach (var objectRelatedObject in relDefinesByPropertiesEntity.RelatedObjects)
                {
                    Tekla.Technology.IfcLib.IIfcElementAssembly relatedElementObject = objectRelatedObject as Tekla.Technology.IfcLib.IIfcElementAssembly;

                    // Non-assembly related objects and other assemblies are skipped. A relation
                    // that names this assembly more than once applies its property set once per
                    // listing.
                    if (relatedElementObject == null || relatedElementObject.GlobalId.value != ifcAssembly.Guid)
                    {
                        continue;
                    }

                    // Property sets are applied in the order the relations come from the API.
                    IfcObjectsData.SetAssemblyPropertySets(relDefinesByPropertiesEntity.RelatingPropertyDefinition, ifcAssembly);
                }
            }
        }
        #endregion
    }
}
