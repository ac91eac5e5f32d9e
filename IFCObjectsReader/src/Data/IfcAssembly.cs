using System.Collections.Generic;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Assembly data structure.
    /// </summary>
    public class IfcAssembly : IfcEntityBase
    {
        /// <summary>
        /// Creates data structure.
        /// </summary>
        public IfcAssembly()
        {
            // Every collection is created empty, so none of them is null after construction.
            // Assemblies can nest other assemblies to any depth.
            Assemblies = new List<IfcAssembly>();
            Parts = new List<IfcObject>();
            AssemblyPropertySetValues = new Dictionary<string, Dictionary<string, IfcObjectPropertySetValue>>();
        }

        /// <summary>
        /// Gets subassemblies.
        /// </summary>
        public List<IfcAssembly> Assemblies { get; internal set; }

        /// <summary>
        /// Gets objects/parts.
        /// </summary>
        public List<IfcObject> Parts { get; internal set; }

        /// <summary>
        /// Gets assembly's property set values, a dictionary (HashMap) object that a key and value pair. 
        /// The value is also another dictionary structure containing the property key name -keys and the property values -values
        /// 
        /// keys: {"propertySetName1"}, values : {"propertyName", "propertyValue"}
        ///                                      {"propertyName", "propertyValue"} 
        ///
        /// keys: {"propertySetName2"}, values : {"propertyName", "propertyValue"}
        ///                                      {"propertyName", "propertyValue"}
        /// </summary>
        public Dictionary<string, Dictionary<string, IfcObjectPropertySetValue>> AssemblyPropertySetValues { get; internal set; }
    }
}
