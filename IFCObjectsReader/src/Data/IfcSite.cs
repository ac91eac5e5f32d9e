/*
 * Site record holding an address, latitude and longitude as IFC compound angles, an elevation and
 * a building list created empty, all set only within this assembly.
 */
using System.Collections.Generic;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    public class IfcSite : IfcEntityBase
    {
        public IfcSite()
        {
            Buildings = new List<IfcBuilding>();
        }

        public IIfcPostalAddress Address { get; internal set; }

        public IfcCompoundPlaneAngleMeasure Latitude { get; internal set; }

        public IfcCompoundPlaneAngleMeasure Longitude { get; internal set; }

        public double Elevation { get; internal set; }

        public List<IfcBuilding> Buildings { get; internal set; }
    }
}
