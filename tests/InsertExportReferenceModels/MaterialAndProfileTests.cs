using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;

namespace Tests.InsertExportReferenceModels
{
    /// <summary>
    /// Each test calls Api on the model folder from the base class, then reads back the files that
    /// call left there.
    /// </summary>
    public class MaterialAndProfileTests : CadModelTest
    {
        [Fact]
        public void CheckMaterials_KeepsTypedGradesAndAsksForTheOthers()
        {
            var file = string.Empty;

            // A grade with a type before the slash keeps that type. One with nothing before the
            // slash is listed in grades and turns showDialog on.
            Assert.True(Api.CheckMaterials(ModelFolder, new List<string> { "STEEL/S235", "/S355" }, ref file, out var types, out _, out _, out var grades, out var showDialog));

            Assert.Equal("STEEL", types["S235"]);
            Assert.Equal(new[] { "S355" }, grades);
            Assert.True(showDialog);
            // Backslashes become slashes, so the path compares equal whichever separator it was
            // built with.
            Assert.Equal(Path.Combine(ModelFolder, "MissingMaterialTypes.xml"), file.Replace('\\', '/'));
            Assert.Contains("S235", File.ReadAllText(file));
        }

        [Fact]
        public void CheckMaterials_TakesTheTypeOfAnUntypedGradeFromTheSavedFile()
        {
            var file = string.Empty;
            Api.CheckMaterials(ModelFolder, new List<string> { "STEEL/S355" }, ref file, out _, out _, out _, out _, out _);

            // The first call wrote S355 as STEEL to the file. This call takes the type from there,
            // leaving nothing to ask about.
            Assert.True(Api.CheckMaterials(ModelFolder, new List<string> { "/S355" }, ref file, out var types, out _, out var saved, out var grades, out var showDialog));

            Assert.Equal("STEEL", saved["S355"]);
            Assert.Equal("STEEL", types["S355"]);
            Assert.Empty(grades);
            Assert.False(showDialog);
        }

        [Fact]
        public void IncludeMaterialTypes_CopiesTheFileAsMaterialsXml()
        {
            var file = string.Empty;
            Api.CheckMaterials(ModelFolder, new List<string> { "STEEL/S235" }, ref file, out _, out _, out _, out _, out _);
            Directory.CreateDirectory(ExportFolder);

            Assert.True(Api.IncludeMaterialTypes(ModelFolder, ExportFolder));
            Assert.Contains("S235", File.ReadAllText(Path.Combine(ExportFolder, "Materials.xml")));
            // The reverse direction returns false: the export folder holds only Materials.xml.
            Assert.False(Api.IncludeMaterialTypes(ExportFolder, ModelFolder));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StoreProfilesInformation_WritesTheCatalogTypesOfTheProfiles(bool parametrics)
        {
            File.WriteAllLines(Path.Combine(ModelFolder, "profiles.txt"), new[]
            {
                "L;HEA200;PROFILE_I;PROFILE_I_HOT_ROLLED;h=190;b=200",
                "L;RHS100*5;PROFILE_P;PROFILE_P_SQUARE",
                "P;PL;PROFILE_PL;PROFILE_PL_DEFAULT;h=10",
                "P;CUSTOM;PROFILE_USER_PARAMETRIC;PROFILE_UNKNOWN",
            });

            // hea200 matches the HEA200 row despite its case. PL10*200 and CUSTOM1 match by their
            // leading PL and CUSTOM. XYZ is in no line of profiles.txt.
            Assert.True(Api.StoreProfilesInformation(ModelFolder, new List<string> { "hea200", "RHS100*5", "PL10*200", "CUSTOM1", "XYZ" }, out _, parametrics));

            var read = new DataSet();
            read.ReadXml(Path.Combine(ModelFolder, "Profiles.xml"));
            var profiles = read.Tables["Profiles"];
            // Four rows, because XYZ gets none.
            Assert.Equal(4, profiles.Rows.Count);
            Assert.Equal("I", profiles.Rows.Find("HEA200")["ProfileType"]);
            Assert.Equal("albl_Rectangular_hollow_section", profiles.Rows.Find("RHS100*5")["ProfileType"]);
            Assert.Equal("albl_Rectangle", profiles.Rows.Find("PL10*200")["ProfileType"]);
            Assert.Equal("CUSTOM", profiles.Rows.Find("CUSTOM1")["ProfileType"]);
            // A table of parameters per profile is written only with parametrics on; h=190 is read
            // back as the double 190.
            Assert.Equal(parametrics, read.Tables.Contains("HEA200"));
            if (parametrics) Assert.Equal(190.0, read.Tables["HEA200"].Rows[0]["Value"]);
        }
    }
}
