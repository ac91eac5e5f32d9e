using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using WelsaRo.Models;

namespace WelsaRo.Services
{
    public partial class TextMarkFromObject
    {
        /// <summary>
        /// Half the size of the box around the picked point in which the picked object is looked
        /// for; a picked point lies on the surface of its object.
        /// </summary>
        private const double PickTolerance = 1.0;

        /// <summary>
        /// Reads the attribute of the object at the picked point: of a reference model object as
        /// its report property, otherwise of the part, or of its assembly for assembly-level
        /// attributes. The first such object found gives the text; with none the text is empty.
        /// </summary>
        private string CreateText(Point point, AttributeClass attribute, bool isImperial)
        {
            ModelObjectEnumerator objects = GetObjectsByBoundingBox(point, PickTolerance);
            while (objects.MoveNext())
            {
                ModelObject modelObject = objects.Current;
                if (modelObject is ReferenceModelObject)
                {
                    return GetReferenceObjectText(modelObject, attribute, isImperial);
                }

                if (modelObject is Part part)
                {
                    ModelObject source = attribute.Level == AssemblyConst ? part.GetAssembly() : part;
                    return GetText(source, attribute, isImperial);
                }
            }

            return string.Empty;
        }
    }
}
