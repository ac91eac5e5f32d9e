/*
 * Builds, once at construction, a map from each related object's GlobalId to one material name
 * taken from IFC material-association relationships, then answers lookups from that map.
 * SearchMaterial reduces each relationship's material selection to one name.
 * SetSourceMaterialCollection spreads that name over every related object. GetMaterial only reads
 * the finished map, so associations passed to the constructor are the only source of data.
 */
using System.Collections.Generic;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Convert
{
    public class RelAssociatesMaterialHandler
    {
        /// <summary>
        /// Keyed by GlobalId value. Each object keeps the first non-empty material name found for
        /// it, in the order the associations are enumerated.
        /// </summary>
        private readonly Dictionary<string, string> sourceMaterialCollection = new Dictionary<string, string>();

        public RelAssociatesMaterialHandler(EntityContainer<IIfcRelAssociatesMaterial> associatesMaterials)
        {
            SetSourceMaterialCollection(associatesMaterials);
        }
        
        /// <summary>
        /// An empty or null guid gives an empty string. A guid with no recorded material gives
        /// null, because TryGetValue leaves the out value at its default when the key is missing.
        /// </summary>
        public string GetMaterial(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return string.Empty;
            }

            string material;
            sourceMaterialCollection.TryGetValue(guid, out material);

            return material;
        }

        private void SetSourceMaterialCollection(EntityContainer<IIfcRelAssociatesMaterial> associatesMaterials)
        {
            // The map is filled only once, from the constructor, so it is still empty when it is
            // cleared here.
            sourceMaterialCollection.Clear();

            if (associatesMaterials == null)
            {
                return;
            }

            foreach (var relAssociatesMaterial in associatesMaterials)
            {
                // Relationships whose material resolves to no name, or that list no related
                // objects, add nothing to the map.
                var material = SearchMaterial(relAssociatesMaterial.RelatingMaterial);
                if (string.IsNullOrEmpty(material) ||
                    relAssociatesMaterial.RelatedObjects == null)
                {
                    continue; // skip
                }

                foreach (IIfcRoot relatedObject in relAssociatesMaterial.RelatedObjects)
                {
                    // When two associations name the same object, the first one enumerated wins
                    // and later ones are ignored rather than overwriting it or throwing on Add.
                    if (!sourceMaterialCollection.ContainsKey(relatedObject.GlobalId.value))
                    {
                        sourceMaterialCollection.Add(relatedObject.GlobalId.value, material);
                    }
                }
            }
        }

        /// <summary>
        /// Tries the selection variants in a fixed order: single material, single layer, layer set,
        /// layer set usage, then material list. The first name found is returned, so for a layer
        /// set only its first named layer counts. Empty means no variant yields a name.
        /// </summary>
        private string SearchMaterial(IfcMaterialSelect materialSelect)
        {
            if (materialSelect == null)
            {
                return string.Empty; // skip
            }

            if (materialSelect.sIfcMaterial != null &&
                materialSelect.sIfcMaterial.Name != null)
            {
                return materialSelect.sIfcMaterial.Name.value;
            }

            if (materialSelect.sIfcMaterialLayer != null &&
                materialSelect.sIfcMaterialLayer.Material != null &&
                materialSelect.sIfcMaterialLayer.Material.Name != null)
            {
                return materialSelect.sIfcMaterialLayer.Material.Name.value;
            }

            if (materialSelect.sIfcMaterialLayerSet != null)
            {
                foreach (var materialLayer in materialSelect.sIfcMaterialLayerSet.MaterialLayers)
                {
                    if (materialLayer.Material != null && materialLayer.Material.Name != null)
                    {
                        return materialLayer.Material.Name.value;
                    }
                }
            }

            if (materialSelect.sIfcMaterialLayerSetUsage != null &&
                materialSelect.sIfcMaterialLayerSetUsage.ForLayerSet != null &&
                materialSelect.sIfcMaterialLayerSetUsage.ForLayerSet.MaterialLayers != null)
            {
                foreach (var materialLayer in materialSelect.sIfcMaterialLayerSetUsage.ForLayerSet.MaterialLayers)
                {
                    if (materialLayer.Material != null && materialLayer.Material.Name != null)
                    {
                        return materialLayer.Material.Name.value;
                    }
                }
            }

            if (materialSelect.sIfcMaterialList != null && materialSelect.sIfcMaterialList.Materials != null)
            {
                foreach (var material in materialSelect.sIfcMaterialList.Materials)
                {
                    if (material.Name != null)
                    {
                        return material.Name.value;
                    }
                }
            }

            return string.Empty;
        }
    }
}
