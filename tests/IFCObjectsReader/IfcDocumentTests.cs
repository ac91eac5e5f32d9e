using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IFCObjectsReader;
using IFCObjectsReader.Data;
using IFCObjectsReader.Geometry;
using IFCObjectsReader.Tools;
using Tekla.Technology.IfcLib;
using Tekla.Structures.Geometry3d;
using Xunit;

namespace Tests.IFCObjectsReader
{
    public class IfcDocumentTests
    {
        /// <summary>
        /// model.ifc must be copied into a data folder beside the test binaries.
        /// </summary>
        private static readonly string ModelPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "model.ifc");

        private static List<IfcObject> ReadModel(out Dictionary<string, string> breps, out List<string> allGuids,
            out List<string> profiles, out List<string> materials)
        {
            // The cut lists are read but never checked in these tests.
            return new IfcDocument(ModelPath).GetIfcObjectList(out breps, out allGuids, out profiles, out materials,
                out List<string> cutOfCuts, out List<string> brepCuts, false);
        }

        /// <summary>
        /// Compares each coordinate to 6 decimal places, so the check does not rely on exact Point
        /// equality.
        /// </summary>
        private static void AssertPoint(double x, double y, double z, Point point)
        {
            Assert.Equal(x, point.X, 6);
            Assert.Equal(y, point.Y, 6);
            Assert.Equal(z, point.Z, 6);
        }

        [Fact]
        public void GetIfcObjectList_ReadsEachElementWithItsDataAndGeometry()
        {
            var objects = ReadModel(out var breps, out var allGuids, out var profiles, out var materials);

            var beam = objects.Single(o => o.SourceGuid == "0CiUASPOpQ59Nc2lMJlGJF");
            Assert.Equal("HEA200", beam.ObjectDataList[0].SourceProfile);
            Assert.Equal("S355J2", beam.ObjectDataList[0].Material);
            Assert.Equal("Phase 2", beam.Phase);
            Assert.Equal(IfcObject.EntityTypeEnum.IfcIShapeProfileDef, beam.ObjectDataList[0].ProfileEntityType);
            AssertPoint(0, 0, 3000, beam.ObjectDataList[0].StartPointTS);
            AssertPoint(6000, 0, 3000, beam.ObjectDataList[0].EndPointTS);
            // Matches the 6000 distance between the start point and the end point above.
            Assert.Equal(6000.0, beam.ObjectPropertySetValues["BaseQuantities"]["Length"].RealValue);

            var column = objects.Single(o => o.SourceGuid == "2EWPS_2_pNi3YOqP3vwzhC").ObjectDataList[0];
            Assert.Equal(IfcObject.EntityTypeEnum.IfcRectangleHollowProfileDef, column.DetectedProfileEntityType);
            // The column ends at the point where the beam starts.
            AssertPoint(0, 0, 3000, column.EndPointTS);

            Assert.Equal("Phase 9", objects.Single(o => o.SourceGuid == "2I9sPO7YUXm8fgO_maxUQa").Phase); // a layer on the representation item
            // Material, profile and name come from the "Tekla Common" property set when the file has none.
            var plate = objects.Single(o => o.SourceGuid == "2I9sPO7YUXm8fgO_maxUQa").ObjectDataList[0];
            Assert.Equal("S235JR", plate.Material);
            Assert.Equal("PL20*500", plate.ProfileName);
            Assert.Equal("PLATE", plate.Name);

            var slab = objects.Single(o => o.SourceGuid == "2kbxgKqEseBuzj1LXE_Aeu");
            Assert.Equal("C30/37", slab.ObjectDataList[0].Material);
            // Assert.Single requires exactly one entry after the slab body. Its FatherIndex of 0
            // points back to that body.
            var cut = Assert.Single(slab.ObjectDataList.Skip(1));
            Assert.True(cut.IsOpeningElement);
            Assert.Equal(0, cut.FatherIndex);

            // The faceted brep is imported as a solid, keyed by its GUID in System.Guid form.
            Assert.Equal("907A70C3-1012-F037-B64C-E4228C38FB29", breps["2GUd3341BmDxPCv2ACEFif"]);
            var brepFaces = objects.Single(o => o.SourceGuid == "2GUd3341BmDxPCv2ACEFif").ObjectDataList[0].BrepFaces;
            Assert.Equal(6, brepFaces.Count);
            AssertPoint(3000, 3000, 0, brepFaces[0][0]);

            // Same elements in the same order as the returned objects.
            Assert.Equal(objects.Select(o => o.SourceGuid), allGuids);
            // Assert.Equal compares in order, so the order in which profiles are listed is part of
            // what is checked.
            Assert.Equal(new[] { "HEA200", "RHS200*10", "PL20*500", "2000*1000" }, profiles);
            Assert.Equal(new[] { "S355J2", "S235JR", "C30/37" }, materials);
        }
    

        [Fact]
        public void GetIfcObjectList_GuidsOnly_ListsTheSameElements()
        {
            var fullRead = ReadModel(out var breps, out var guids, out var profiles, out var materials);

            // This overload collects GUIDs only and attaches no geometry, which the null
            // ObjectDataList below shows.
            var objects = new IfcDocument(ModelPath).GetIfcObjectList(out List<string> allGuids, false);

            Assert.Equal(allGuids, objects.Select(o => o.SourceGuid));
            // The first argument is the superset: every GUID from the full read must also appear
            // in the GUIDs-only list, which may hold more elements.
            Assert.Subset(new HashSet<string>(allGuids), new HashSet<string>(guids));
            Assert.Contains("2XSBCuEIOmMVAC45qViNmZ", allGuids); // the assembly, which has no geometry of its own
            // Null here, unlike the empty list SetElementSetData gives for a product without
            // representation.
            Assert.All(objects, o => Assert.Null(o.ObjectDataList));
        }

        [Fact]
        public void GetModelHierarchy_LinksProjectSiteBuildingStoreyAssemblyAndParts()
        {
            var project = new IfcDocument(ModelPath).GetModelHierarchy(false);

            Assert.Equal("Test Project", project.Name);
            var site = Assert.Single(project.Sites);
            Assert.Equal("Test Site", site.Name);
            Assert.Equal(15.0, site.Elevation);
            var building = Assert.Single(site.Buildings);
            var storey = Assert.Single(building.Storeys);
            Assert.Equal("0szdNCWUTEzUZYNPGEsGHr", storey.Guid);
            var assembly = Assert.Single(storey.Assemblies);
            Assert.Equal("FRAME", assembly.Name);
            // the brace after the column has no geometry, so it is no part, and the column is there once
            Assert.Equal(new[] { "0CiUASPOpQ59Nc2lMJlGJF", "2EWPS_2_pNi3YOqP3vwzhC" }, assembly.Parts.Select(p => p.SourceGuid));
            Assert.Equal(1, assembly.AssemblyPropertySetValues["Assembly Data"]["Phase"].IntegerValue);
            Assert.Equal(new[] { "2I9sPO7YUXm8fgO_maxUQa", "2kbxgKqEseBuzj1LXE_Aeu", "2GUd3341BmDxPCv2ACEFif" }, storey.Parts.Select(p => p.SourceGuid));
            Assert.Equal("SLAB", storey.Parts[1].ObjectDataList[0].Name);
        }

        [Fact]
        public void SetElementSetData_ProductWithoutRepresentation_GivesNoEntries()
        {
            var api = new IfcDatabaseAPI();
            Assert.True(api.OpenModel(ModelPath));
            // The model must hold exactly one IfcElementAssembly, or Single throws.
            var assembly = api.GetAllEntitiesByType(IfcEntityType.IfcElementAssembly).ToList().Cast<IIfcProduct>().Single();
            var ifcObject = new IfcObject();

            // The call still returns true when nothing is added, and it leaves an empty list
            // rather than null.
            Assert.True(new IfcGeometryExtractor().SetElementSetData(new IfcElementSet { IfcElement = assembly }, ifcObject));
            Assert.Empty(ifcObject.ObjectDataList);
        }

        [Fact]
        public void IsProfileTooThin_OutlineOfTrimmedCurvesOnly_IsNotThin()
        {
            var column = ReadModel(out var breps, out var allGuids, out var profiles, out var materials)
                .Single(o => o.SourceGuid == "2EWPS_2_pNi3YOqP3vwzhC").ObjectDataList[0];

            // The cast requires the column profile to be an arbitrary closed profile.
            Assert.False(Tools.IsProfileTooThin((IIfcArbitraryClosedProfileDef)column.ExtrusionItem.Profile));
        }

        [Fact]
        public void GetPolygonPointsArcMiddelePoint_GivesTheGlobalOutlineWithArcMiddlePoints()
        {
            var column = ReadModel(out var breps, out var allGuids, out var profiles, out var materials)
                .Single(o => o.SourceGuid == "2EWPS_2_pNi3YOqP3vwzhC").ObjectDataList[0];

            new PolygonCreator().GetPolygonPointsArcMiddelePoint(column, out List<Point> points, out List<double> chamfers);

            // The same corner arc as in the geometry cases, radius 20 centred 80 from each axis:
            // 80 + 20 * 0.7071 ≈ 94.142136, here in the other quadrants.
            var arc = 80 + 20 * Math.Sqrt(0.5);
            // Four rounded corners give three points each: two arc ends and one arc middle point.
            Assert.Equal(12, points.Count);
            AssertPoint(-80, -100, 0, points[0]);
            AssertPoint(arc, -arc, 0, points[2]);
            AssertPoint(-arc, arc, 0, points[8]);
            // The value 20, matching the arc radius, appears only at the arc middle points, at
            // indices 2, 5, 8 and 11.
            Assert.Equal(new[] { 0, 0, 20.0, 0, 0, 20, 0, 0, 20, 0, 0, 20 }, chamfers.Select(c => Math.Round(c, 6)));
        }
    }
}
