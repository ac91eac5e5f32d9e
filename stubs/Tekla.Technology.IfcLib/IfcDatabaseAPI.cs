// Stand-in for the IFC model library (Tekla.Technology.IfcLib): opens an IFC file (STEP,
// ISO 10303-21) and hands out its instances. Every #n of the file is one shared object whose
// id.key is n.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tekla.Technology.IfcLib.Entities;
using Tekla.Technology.IfcLib.Step;

namespace Tekla.Technology.IfcLib
{
    public class IfcDatabaseAPI
    {
        // the interface that a request for these types hands out; other requests give IIfcEntity
        private static readonly Dictionary<IfcEntityType, Type> ContainerTypes = new Dictionary<IfcEntityType, Type>
        {
            [IfcEntityType.IfcElement] = typeof(IIfcElement),
            [IfcEntityType.IfcFastener] = typeof(IIfcElement),
            [IfcEntityType.IfcBuildingElement] = typeof(IIfcBuildingElement),
            [IfcEntityType.IfcElementAssembly] = typeof(IIfcElementAssembly),
            [IfcEntityType.IfcProxy] = typeof(IIfcProxy),
            [IfcEntityType.IfcProject] = typeof(IIfcProject),
            [IfcEntityType.IfcRelAggregates] = typeof(IIfcRelAggregatesIFC2X3),
            [IfcEntityType.IfcRelContainedInSpatialStructure] = typeof(IIfcRelContainedInSpatialStructure),
            [IfcEntityType.IfcRelVoidsElement] = typeof(IIfcRelVoidsElement),
            [IfcEntityType.IfcRelAssociatesMaterial] = typeof(IIfcRelAssociatesMaterial),
            [IfcEntityType.IfcRelDefinesByProperties] = typeof(IIfcRelDefinesByProperties),
            [IfcEntityType.IfcPresentationLayerAssignment] = typeof(IIfcPresentationLayerAssignmentIFC2X3),
        };

        private List<Entity> entities = new List<Entity>();

        /// <summary>Reads the file; false when it is missing or not a readable STEP file.</summary>
        public bool OpenModel(string path)
        {
            try
            {
                var all = new Dictionary<int, Entity>();
                foreach (StepRecord record in StepReader.Read(File.ReadAllText(path)))
                {
                    Entity entity = IfcSchema.Create(record.Name);
                    // This stub drops records for which IfcSchema creates no entity, so a request
                    // for those types comes back empty.
                    if (entity != null)
                    {
                        Enum.TryParse(record.Name, true, out IfcEntityType type);
                        entity.Init(record, type);
                        all[record.Id] = entity;
                    }
                }

                foreach (Entity entity in all.Values)
                {
                    entity.Bind(all);
                }

                entities = all.Values.OrderBy(e => e.id.key).ToList();
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is FormatException
                || e is ArgumentException || e is InvalidCastException || e is IndexOutOfRangeException)
            {
                entities = new List<Entity>();
                return false;
            }
        }

        public IIfcProject GetIfcProject()
        {
            return entities.OfType<IIfcProject>().FirstOrDefault();
        }

        public EntityContainer GetAllEntitiesByType(IfcEntityType type, bool includeSubtypes = false)
        {
            if (!ContainerTypes.TryGetValue(type, out Type itemType))
            {
                itemType = typeof(IIfcEntity);
            }

            var matches = entities.Where(e => IfcSchema.IsA(e.StepName, type, includeSubtypes)).Cast<IIfcEntity>().ToList();
            return (EntityContainer)Activator.CreateInstance(typeof(EntityContainer<>).MakeGenericType(itemType),
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { matches }, null);
        }
    }
}
