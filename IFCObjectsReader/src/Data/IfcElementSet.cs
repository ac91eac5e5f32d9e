using System.Collections.Generic;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Data
{
    /// <summary>
    /// Aggregation data structure. Aggregates IFC element with its related information.
    /// </summary>
    public class IfcElementSet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcElementSet"/> class.
        /// </summary>
        public IfcElementSet()
        {
            // Both lists start empty. IfcElement and Phase stay null until assigned.
            RelatedOpeningElements = new List<IIfcFeatureElementSubtraction>();
            RelatedPropertySetDefinitions = new List<IIfcPropertySetDefinition>();
        }

        /// <summary>
        /// Gets IFC element.
        /// </summary>
        public IIfcProduct IfcElement { get; set; }

        /// <summary>
        /// Gets IFC element phase.
        /// </summary>
        public string Phase { get; set; }

        /// <summary>
        /// Gets opening element list.
        /// </summary>
        public List<IIfcFeatureElementSubtraction> RelatedOpeningElements { get; set; }

        /// <summary>
        /// Gets the related property sets of IFC element.
        /// </summary>
        public List<IIfcPropertySetDefinition> RelatedPropertySetDefinitions { get; set; }
    }

}
