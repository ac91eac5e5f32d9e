/*
 * Storey record with an elevation and separate lists of assemblies and parts, both created empty
 * so callers can add to them without null checks.
 */
using System.Collections.Generic;

namespace IFCObjectsReader.Data
{
    public class IfcStorey : IfcEntityBase
    {
        public IfcStorey()
        {
            Assemblies = new List<IfcAssembly>();
            Parts = new List<IfcObject>();
        }

        public double Elevation { get; internal set; }

        public List<IfcAssembly> Assemblies { get; internal set; }

        public List<IfcObject> Parts { get; internal set; }
    }
}
