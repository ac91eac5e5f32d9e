// Stand-in for the SketchUp converter program: "ExportSketchUp.exe <file.skp> <createAll> <reverse faces> <parts>
// <pours> <bars> <bolts> <surface treatments> <welds>" (flags 0 or 1; createAll 1 means the selection only) writes
// the .skp file as plain text naming the content it was asked for. Exit code 0 on success, 1 on bad arguments.
using System;
using System.IO;
using System.Linq;

namespace ExportSketchUp
{
    internal static class Program
    {
        private static readonly string[] Flags = { "Reverse faces", "Parts", "Pour objects", "Reinforcing bars", "Bolts", "Surface treatments", "Welds" };

        private static int Main(string[] args)
        {
            if (args.Length != 9 || args.Skip(1).Any(a => a != "0" && a != "1"))
            {
                Console.Error.WriteLine("Usage: ExportSketchUp.exe <file.skp> <createAll> <reverse faces> <parts> <pours> <bars> <bolts> <surface treatments> <welds>");
                return 1;
            }
            var lines = new[] { "SketchUp model", "Content: " + (args[1] == "1" ? "selected objects" : "all objects") }
                .Concat(Flags.Select((flag, i) => flag + ": " + (args[i + 2] == "1" ? "yes" : "no")));
            File.WriteAllLines(args[0], lines);
            return 0;
        }
    }
}
