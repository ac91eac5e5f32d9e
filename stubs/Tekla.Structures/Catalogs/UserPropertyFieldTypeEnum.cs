// Stand-in for the CAD host's catalog UserPropertyFieldTypeEnum: what a user property's value measures
// (NONE: a plain value with no unit).
namespace Tekla.Structures.Catalogs
{
    public enum UserPropertyFieldTypeEnum
    {
        NONE,
        ANGLE,
        AREA,
        AREA_PER_LENGTH,
        DATE,
        DISTANCE,
        DENSITY,
        DIMENSION,
        LENGTH,
        FORCE,
        INERTIA,
        POSITION,
        REAL_ANGLE,
        COORD_LENGTH,
        COORD_DISTANCE,
        COORD_DIMENSION,
        PRESSURE_OR_STRESS,
        VOLUME,
        WEIGHT
    }
}
