/*
 * Project record with id, name and an initially empty site list; the internal setters let only
 * this assembly fill it.
 */
using System.Collections.Generic;

namespace IFCObjectsReader.Data
{
    public class IfcProject
    {
        public IfcProject()
        {
            Sites = new List<IfcSite>();
        }

        public string Guid { get; internal set; }

        public string Name { get; internal set; }

        public List<IfcSite> Sites { get; internal set; }
    }
}
