using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IFCObjectsReader;
using IFCObjectsReader.Data;
using Tekla.Structures.Geometry3d;

namespace IFCObjectsReaderExample
{
    /// <summary>
    /// Reads the IFC file named on the command line and prints each object and the spatial tree.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: mono IFCObjectsReaderExample.exe FILE.ifc");
                return 1;
            }

            var document = new IfcDocument(args[0]);
            var objects = document.GetIfcObjectList(out var breps, out var allGuids, out var profiles, out var materials,
                out var cutOfCuts, out var brepCuts, false);
            if (objects == null)
            {
                Console.Error.WriteLine("The file could not be read.");
                return 2;
            }

            Console.WriteLine("Objects: " + objects.Count);
            var polygonCreator = new PolygonCreator();
            foreach (var ifcObject in objects)
            {
                var body = ifcObject.ObjectDataList[0];
                var shape = body.DetectedProfileGeometry == null ? "-" : body.DetectedProfileGeometry.ProfileShape + " " + body.DetectedProfileGeometry.Orientation;
                Console.WriteLine($"{ifcObject.SourceGuid} {body.ElementType} \"{body.Name}\"{(breps.ContainsKey(ifcObject.SourceGuid) ? " (brep)" : string.Empty)}");
                Console.WriteLine($"  profile {Text(body.ProfileName, body.SourceProfile)}, material {Text(body.Material)}, phase {Text(ifcObject.Phase)}");
                Console.WriteLine($"  type {Text(body.ObjectType)}, profile type {body.ProfileEntityType}, detected shape {shape}");
                Console.WriteLine($"  start {Format(body.StartPointTS)}, end {Format(body.EndPointTS)}");
                if (body.ProfileEntityType == IfcObject.EntityTypeEnum.IfcArbitraryShapeProfileDef)
                {
                    polygonCreator.GetPolygonPointsArcMiddelePoint(body, out List<Point> points, out List<double> chamfers);
                    Console.WriteLine("  contour " + string.Join(" ", points.Select(Format)));
                }

                if (body.BrepFaces.Count > 0)
                {
                    Console.WriteLine("  brep faces " + body.BrepFaces.Count);
                }

                foreach (var cut in ifcObject.ObjectDataList.Skip(1).Where(data => data.IsOpeningElement))
                {
                    Console.WriteLine($"  cut {cut.CutId} {cut.ProfileEntityType} {cut.XDimension}x{cut.YDimension}, start {Format(cut.StartPointTS)}, end {Format(cut.EndPointTS)}");
                }
            }

            Console.WriteLine("Profiles: " + string.Join(", ", profiles));
            Console.WriteLine("Materials: " + string.Join(", ", materials));

            var project = document.GetModelHierarchy(false);
            if (project == null)
            {
                Console.WriteLine("No project in the file.");
                return 0;
            }

            Console.WriteLine($"Project {project.Guid} \"{project.Name}\"");
            foreach (var site in project.Sites)
            {
                Console.WriteLine($"  Site {site.Guid} \"{site.Name}\" at {Format(site.Origin)}");
                foreach (var building in site.Buildings)
                {
                    Console.WriteLine($"    Building {building.Guid} \"{building.Name}\"");
                    PrintContents(building.Assemblies, building.Parts, "      ");
                    foreach (var storey in building.Storeys)
                    {
                        Console.WriteLine($"      Storey {storey.Guid} \"{storey.Name}\" elevation {storey.Elevation}");
                        PrintContents(storey.Assemblies, storey.Parts, "        ");
                    }
                }
            }

            return 0;
        }

        private static void PrintContents(List<IfcAssembly> assemblies, List<IfcObject> parts, string indent)
        {
            foreach (var assembly in assemblies)
            {
                Console.WriteLine($"{indent}Assembly {assembly.Guid} \"{assembly.Name}\"");
                PrintContents(assembly.Assemblies, assembly.Parts, indent + "  ");
            }

            foreach (var part in parts)
            {
                Console.WriteLine($"{indent}Part {part.SourceGuid} \"{part.ObjectDataList?[0].Name}\"");
            }
        }

        private static string Text(params string[] values)
        {
            var value = values.FirstOrDefault(text => !string.IsNullOrEmpty(text));
            return value ?? "-";
        }

        private static string Format(Point point)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", point.X, point.Y, point.Z);
        }

        private static string Format(Tekla.Technology.IfcLib.IIfcCartesianPoint point)
        {
            return point == null ? "-" : "(" + string.Join(", ", point.Coordinates.Select(c => c.value.ToString(CultureInfo.InvariantCulture))) + ")";
        }
    }
}
