// Stand-in for the CAD host's catalog CatalogObjectTypeEnum: the object types a user property applies to.
namespace Tekla.Structures.Catalogs
{
    public enum CatalogObjectTypeEnum
    {
        PART,
        STEEL_BEAM,
        STEEL_COLUMN,
        STEEL_ORTHOGONAL_BEAM,
        STEEL_TWIN_PROFILE_BEAM,
        STEEL_CONTOUR_PLATE,
        STEEL_FOLDED_PLATE,
        CONCRETE_BEAM,
        CONCRETE_COLUMN,
        CONCRETE_PAD_FOOTING,
        CONCRETE_STRIP_FOOTING,
        CONCRETE_PANEL,
        CONCRETE_SLAB,
        ASSEMBLY,
        REFERENCE_MODEL_OBJECT
    }
}
