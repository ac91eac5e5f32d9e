// Stand-in for the IFC export settings library's Errors: the outcome of an export and its detail.
namespace IfcModelCollaboration
{
    public class Errors
    {
        public ErrorCode ErrorCode { get; set; } = ErrorCode.SUCCESS;

        public string ErrorInfo { get; set; } = string.Empty;
    }
}
