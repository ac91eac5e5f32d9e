// Stand-in for the IFC export settings library's ExportContentOptions: what an export takes from the model.
namespace IfcModelCollaboration
{
    public enum ExportContentOptions { AllObjects, AllObjectsExceptFromSelected, Selected, Filtered, ModelAndDrawings }
}
