using System;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Xunit;

namespace Tests.InsertExportReferenceModels
{
    public class LocationTests : CadModelTest
    {
        /// <summary>
        /// Starts at NaN, so a value that is never written is not read as zero.
        /// </summary>
        private static double Uda(string name)
        {
            var value = double.NaN;
            new Model().GetProjectInfo().GetUserProperty(name, ref value);
            return value;
        }

        private static ReferenceModel[] Symbols() =>
            new Model().GetModelObjectSelector().GetAllObjectsWithType(ModelObject.ModelObjectEnum.REFERENCE_MODEL).OfType<ReferenceModel>().ToArray();

        [Fact]
        public void SetLocationValuesToUdas_InImperialUnits_StoresMillimetresWithTheirSign()
        {
            // Worked example: −(3 ft 3 3/8 in) = −39.375 in × 25.4 = −1000.125 mm, and 1 ft =
            // 304.8 mm. The sign covers the whole value, and 1' reads back as 1'-0".
            Api.SetLocationValuesToUdas(true, "-3'-3 3/8\"", "1'", "0", "0", false);

            Assert.Equal(-1000.125, Uda("P_COORD_SPACE_X"), 6);
            Assert.Equal(304.8, Uda("P_COORD_SPACE_Y"), 6);
            Api.GetStoredLocationInformation(true, out var x, out var y, out _, out _, false);
            Assert.Equal("-3'-3 3/8\"", x);
            Assert.Equal("1'-0\"", y);
        }

        [Theory]
        [InlineData("725", 5)]
        [InlineData("360", 0)]
        [InlineData("-725", -5)]
        public void SetLocationValuesToUdas_FoldsTheRotationIntoOneTurn(string rotation, double stored)
        {
            Api.SetLocationValuesToUdas(false, "1", "2", "3", rotation, true);

            Assert.Equal(stored, Uda("P_COORD_SPACE_Z_R"), 6);
            Assert.Equal(1, Uda("L_COORD_SPACE_X"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SetLocationValuesToUdas_WithTextThatIsNoNumber_KeepsTheStoredValues(bool imp)
        {
            // One unparsable text rejects the whole call, so even the valid x and z texts are not
            // stored.
            Api.SetLocationValuesToUdas(imp, "100", "200", "300", "30", true);
            var stored = new[] { Uda("L_COORD_SPACE_X"), Uda("L_COORD_SPACE_Y"), Uda("L_COORD_SPACE_Z"), Uda("P_COORD_SPACE_Z_R") };

            Api.SetLocationValuesToUdas(imp, "1", "abc", "3", "0", true);

            Assert.Equal(stored, new[] { Uda("L_COORD_SPACE_X"), Uda("L_COORD_SPACE_Y"), Uda("L_COORD_SPACE_Z"), Uda("P_COORD_SPACE_Z_R") });
        }

        [Fact]
        public void GetOffsetInformation_GivesLocalAndProjectOffsetsWithTheRotationNegated()
        {
            Api.SetLocationValuesToUdas(false, "100", "200", "300", "30", true);
            // The row lists local x, y, z, then the negated rotation (30 becomes −30), then
            // project x, y, z. Here 0.001 comes back as 0.0.
            Api.SetLocationValuesToUdas(false, "1", "2", "0.001", "0", false);

            var row = Api.GetOffsetInformation().Rows.Cast<System.Data.DataRow>().Single();

            Assert.Equal(new object[] { 100.0, 200.0, 300.0, -30.0, 1.0, 2.0, 0.0 }, row.ItemArray);
        }

        [Fact]
        public void TranslateLocationDoublesToStrings_ShowsUnsetValuesAsZero()
        {
            // −1E17 is treated as unset and shown as "0".
            Api.TranslateLocationDoublesToStrings(false, 1.5, -1E17, 3, 45, out var x, out var y, out var z, out var r);

            Assert.Equal(new[] { "1.5", "0", "3", "45" }, new[] { x, y, z, r });
        }

        [Theory]
        [InlineData("450", 90)]
        [InlineData("720", 0)]
        [InlineData("-400", -40)]
        public void GetUiLocationValues_BringsTheRotationWithinOneTurn(string rotation, double expected)
        {
            Assert.True(Api.GetUiLocationValues(true, "-1'", "0", "0", rotation, out var x, out _, out _, out var r));

            Assert.Equal(-304.8, x, 6);
            Assert.Equal(expected, r);
        }

        [Fact]
        public void SetProjectWorkPlane_MovesThePlaneToTheOffsets_AndChangeWorkPlaneRestoresIt()
        {
            Api.SetLocationValuesToUdas(false, "100", "200", "5000", "0", true);
            Api.SetLocationValuesToUdas(false, "0", "0", "1200", "0", false);
            var handler = new Model().GetWorkPlaneHandler();

            Assert.True(Api.SetProjectWorkPlane(out var previous, out _));
            // The plane's origin z is the local z minus the project z: 5000 − 1200 = 3800. The
            // project x and y are zero.
            Assert.Equal(new Point(100, 200, 3800), handler.GetCurrentTransformationPlane().TransformationMatrixToLocal.Transform(new Point()));

            Assert.True(Api.ChangeWorkPlane(previous));
            Assert.Equal(new Point(), handler.GetCurrentTransformationPlane().TransformationMatrixToLocal.Transform(new Point()));
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(30, 30)]
        [InlineData(90, 90)]
        [InlineData(135, 135)]
        [InlineData(180, 180)]
        [InlineData(225, 225)]
        [InlineData(300, -60)]
        public void UpdateProjectOriginSymbol_PlacesTheSymbolThatGetLocationFromSymbolReads(double rotation, double expected)
        {
            Assert.True(Api.UpdateProjectOriginSymbol(1000, 2000, 300, rotation));

            Assert.True(Api.GetLocationFromSymbol(out var x, out var y, out var z, out var r));
            Assert.Equal(new[] { 1000.0, 2000, 300 }, new[] { x, y, z });
            Assert.Equal(expected, r, 6);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(ModelFolder, "ProjectOrigin.ifc")));
        }

        [Fact]
        public void UpdateProjectOriginSymbol_WithoutTheOriginFile_ReturnsFalseAndKeepsTheWorkPlane()
        {
            // The origin file is taken from beside the library's assembly. The finally block puts
            // it back even if the assert fails, so later tests still find it.
            var shipped = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Api.GetType().Assembly.Location), "ProjectOrigin.ifc");
            System.IO.File.Move(shipped, shipped + ".away");
            try
            {
                Assert.False(Api.UpdateProjectOriginSymbol(1000, 2000, 300, 30));
            }
            finally
            {
                System.IO.File.Move(shipped + ".away", shipped);
            }

            Assert.Equal(new Point(), new Model().GetWorkPlaneHandler().GetCurrentTransformationPlane().TransformationMatrixToLocal.Transform(new Point()));
        }

        [Fact]
        public void UpdateProjectOriginSymbol_Again_MovesAndShowsTheHiddenSymbol()
        {
            // A second update moves the existing symbol rather than adding another, which is why
            // Single is used, and makes it visible again.
            Api.UpdateProjectOriginSymbol(1000, 2000, 300, 30);
            Api.HideProjectOrigin();
            Assert.Equal(ReferenceModel.VisibilityEnum.HIDDEN, Symbols().Single().Visibility);

            Assert.True(Api.UpdateProjectOriginSymbol(5, 6, 7, 0));

            Assert.Equal(ReferenceModel.VisibilityEnum.VISIBLE, Symbols().Single().Visibility);
            Assert.True(Api.GetLocationFromSymbol(out var x, out _, out _, out _));
            Assert.Equal(5, x);
        }

        [Fact]
        public void ZoomToLocalSymbol_SelectsTheSymbol()
        {
            var beam = AddBeam("BEAM");
            // The beam is selected first, so the test shows the symbol replaces the existing
            // selection.
            new ModelObjectSelector().Select(new System.Collections.ArrayList { beam });
            Api.UpdateProjectOriginSymbol(0, 0, 0, 0);

            Api.ZoomToLocalSymbol();

            var selected = new ModelObjectSelector().GetSelectedObjects().Cast<ModelObject>().Single();
            Assert.Equal(Symbols().Single().Identifier, selected.Identifier);
        }

        [Fact]
        public void GetLocationFromSymbol_WithoutTheSymbol_ReturnsFalse()
        {
            // A new model has no symbol.
            Assert.False(Api.GetLocationFromSymbol(out _, out _, out _, out _));
        }

        [Fact]
        public void GetIdentifierByGuid_FindsTheObjectOrGivesNull()
        {
            var beam = AddBeam("BEAM");

            Assert.Equal(beam.Identifier, Api.GetIdentifierByGuid(beam.Identifier.GUID.ToString()));
            Assert.Null(Api.GetIdentifierByGuid(Guid.NewGuid().ToString()));
        }
    }
}
