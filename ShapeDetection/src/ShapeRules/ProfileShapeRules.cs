/*
 * Gathers shape templates into one ProfileShapeTable. It builds each rule family and appends that
 * family's list, so entries appear in the order I, L, U, T, rectangle.
 */
using ShapeDetection.Data;
using System.Collections.Generic;

namespace ShapeDetection.ShapeRules
{
    public sealed class ProfileShapeRules
    {
        public static ProfileShapeTable GetAllProfileShapeRules()
        {
            var iRules = new IshapeRules();
            var lRules = new LshapeRules();
            var uRules = new UshapeRules();
            var tRules = new TshapeRules();
            var rectRules = new RectangleRules();

            var profileShapeTable = new ProfileShapeTable {ProfileShapeList = new List<ProfileShapeData>()};
            // The four families that take a slope argument all get the same value, 1. The
            // rectangle set takes none.
            profileShapeTable.ProfileShapeList.AddRange(iRules.GetShapeRules(1));
            profileShapeTable.ProfileShapeList.AddRange(lRules.GetShapeRules(1));
            profileShapeTable.ProfileShapeList.AddRange(uRules.GetShapeRules(1));
            profileShapeTable.ProfileShapeList.AddRange(tRules.GetShapeRules(1));
            profileShapeTable.ProfileShapeList.AddRange(rectRules.GetShapeRules());

            return profileShapeTable;
        }
    }
}
