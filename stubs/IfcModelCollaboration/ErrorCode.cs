// Stand-in for the IFC export settings library's ErrorCode. OK is SUCCESS, and STANDARD_FILE_MISSING is
// FAIL_IFC_STANDARD_FILE: callers set one name and test the other.
namespace IfcModelCollaboration
{
    public enum ErrorCode
    {
        SUCCESS = 0,
        OK = SUCCESS,
        FAIL_NO_TEMPFOLDER,
        FAIL_EXPORT_IFC_SETTINGS,
        TEKLA_MODEL_LIVE_IN_EXPORT,
        NO_IFC,
        FAIL_IFC_STANDARD_FILE,
        STANDARD_FILE_MISSING = FAIL_IFC_STANDARD_FILE,
        ERROR_IN_EXPORT_IFC,
        FILTER_MISSING
    }
}
