using System.Collections.Generic;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Data structure containing IfcBuilding objctes and assembly information
    /// </summary>
    public class IfcBuilding : IfcEntityBase
    {
        /// <summary>
        /// Creates data structure.
        /// </summary>
        public IfcBuilding()
        {
            // Storeys, partial buildings, assemblies and parts start as empty lists. Address is
            // not set here and stays null until assigned.
            Storeys = new List<IfcStorey>();
            PartialBuildings = new List<IfcBuilding>();
            Assemblies = new List<IfcAssembly>();
            Parts = new List<IfcObject>();
        }

        /// <summary>
        /// Gets the Ifc postal address
        /// </summary>
        public IIfcPostalAddress Address { get; internal set; }

        /// <summary>
        /// Gets the storey objects
        /// </summary>
        public List<IfcStorey> Storeys { get; internal set; }

        /// <summary>
        /// Gets partial Building objects
        /// </summary>
        public List<IfcBuilding> PartialBuildings { get; internal set; }

        /// <summary>
        /// Gets assemblies
        /// </summary>
        public List<IfcAssembly> Assemblies { get; internal set; }

        /// <summary>
        /// Gets Building parts (IfcBuildingPart)
        /// </summary>
        public List<IfcObject> Parts { get; internal set; }
    }
}
