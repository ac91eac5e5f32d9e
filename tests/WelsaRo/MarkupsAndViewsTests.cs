using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using Fusion;
using JalvoVel.Data.Models;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.ModelInternal;
using WelsaRo;
using WelsaRo.Interfaces;
using WelsaRo.Services;
using WelsaRo.Utils;
using Microsoft.Win32;
using Xunit;
using AttributeClass = WelsaRo.Models.AttributeClass;
using ClipPlane = Tekla.Structures.Model.UI.ClipPlane;
using TcView = JalvoVel.Data.Models.View;
using TsView = Tekla.Structures.Model.UI.View;
using ToDoInfoViewModel = WelsaRo.UI.ToDoInfoViewModel;
using SettingsViewModel = WelsaRo.UI.SettingsViewModel;
using TcdInteractionViewModel = WelsaRo.UI.TcdInteractionViewModel;
using Viewer = JalvoVel.Desktop.API;
using MarkupsViewModel = WelsaRo.UI.MarkupsViewModel;
using Vector3 = JalvoVel.Data.Models.Vector3;

namespace Tests.WelsaRo
{
    /// <summary>Settings kept in memory, for the view models that read and save them.</summary>
    public class MemorySettings : ISettings
    {
        public bool ToDoViewReplacesClipPlanes { get; set; } = true;
        public bool ToDoViewAdjustsView { get; set; } = true;
        public bool ToDoViewSelectsObjects { get; set; } = true;
        public List<string> StoredTextMarkupOptions { get; set; } = new List<string>();
        /// <summary>
        /// Nothing is written anywhere; values live only in this instance.
        /// </summary>
        public void Save()
        {
        }
    }

    /// <summary>
    /// The connector's feature on an open model (a new model folder) with one open, selected view and no markups;
    /// view models are made through the feature's published views and their commands run as the views bind them.
    /// </summary>
    [Collection("CAD model")]
    public abstract class MarkupHostTest : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so one whose delete failed leaves nothing in the way
        /// of the next.
        /// </summary>
        protected readonly string Root = Path.Combine(Path.GetTempPath(), "markups-" + Guid.NewGuid().ToString("N"));
        protected readonly Host Host = new Host();
        protected readonly ISettings Settings = new MemorySettings();
        protected readonly TeklaStructuresService Tss;
        protected readonly JalvoVelFeature Feature;
        protected readonly TsView View;

        protected MarkupHostTest()
        {
            // The model folder and XS_DIR are created. The macro folder is only named.
            Environment.SetEnvironmentVariable("MODEL_FOLDER", Directory.CreateDirectory(Path.Combine(Root, "model")).FullName);
            Environment.SetEnvironmentVariable("XS_MACRO_DIRECTORY", Path.Combine(Root, "macros"));
            Environment.SetEnvironmentVariable("XS_DIR", Directory.CreateDirectory(Path.Combine(Root, "xs")).FullName);
            // Views, queued picks and drawn markups are shared between tests, so leftovers from an
            // earlier one are cleared first.
            ViewHandler.CloseAll();
            Picker.Picks.Clear();
            new GraphicsRenderer().RemoveAllGraphicObjectContainers(TeklaStructuresService.ToDoMarkup);
            // The view is open and selected before the feature is made.
            View = ViewHandler.Open(new TsView(), select: true);
            Tss = new TeklaStructuresService(Host);
            Feature = new JalvoVelFeature(null, new JalvoVelDesktopService(), new LocalFilesService(), Tss, new TextMarkFromObject("ENGLISH"), new ExportService(Tss), Settings);
            // The feature needs its host set and registered before Open can make its views.
            Feature.Host = Host;
            Host.Register(Feature);
        }

        protected ViewModel Open(string view, object parameter = null) => Host.CreateViewModel(view, parameter);

        /// <summary>
        /// The command is looked up by name as a binding would. A misspelt name fails on null.
        /// </summary>
        protected static void Run(ViewModel viewModel, string command, object parameter = null) =>
            ((ICommand)TypeDescriptor.GetProperties(viewModel)[command].GetValue(viewModel)).Execute(parameter);

        /// <summary>
        /// Each call is one pick operation. No points queues null, which ends that pick as if the
        /// user stopped it.
        /// </summary>
        protected static void Pick(params Point[] points) => Picker.Picks.Enqueue(points.Length == 0 ? null : points);

        protected List<object> Stored => Feature.MarkupStorage.Markups.Values.ToList();

        protected static GraphicObjectContainer[] Drawn =>
            GraphicsRenderer.Drawn.Where(c => c.Name == TeklaStructuresService.ToDoMarkup).ToArray();

        /// <summary>
        /// Points of polylines and lines only; surfaces and texts are left out.
        /// </summary>
        protected static IEnumerable<Point> Points(GraphicObjectContainer container) =>
            container.PolyLines.SelectMany(p => p.PolyLine.Points.Cast<Point>())
                .Concat(container.Lines.SelectMany(l => new[] { l.Line.Point1, l.Line.Point2 }));

        protected static double Extent(IEnumerable<Point> points, Func<Point, double> axis) => points.Max(axis) - points.Min(axis);

        /// <summary>Adds a base point and makes its coordinate system the work plane, as when the user works in it.</summary>
        protected static Tekla.Structures.Model.BasePoint UseBasePoint(double eastWest, double angle = 0)
        {
            var basePoint = new Tekla.Structures.Model.BasePoint { Name = "Site", EastWest = eastWest, AngleToNorth = angle };
            Assert.True(basePoint.Insert());
            // From here on, coordinates are read in the base point's system until Dispose restores
            // the global plane.
            new Model().GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(basePoint.GetCoordinateSystem()));
            return basePoint;
        }

        protected static Vector3 V(double x, double y, double z) => new Vector3(x, y, z);

        public virtual void Dispose()
        {
            // The work plane goes back to global before views close and the shared state is
            // cleared.
            new Model().GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane());
            ViewHandler.CloseAll();
            Picker.Picks.Clear();
            new GraphicsRenderer().RemoveAllGraphicObjectContainers(TeklaStructuresService.ToDoMarkup);
            foreach (var name in new[] { "MODEL_FOLDER", "XS_MACRO_DIRECTORY", "XS_DIR" }) Environment.SetEnvironmentVariable(name, null);
            // A folder still locked is left behind, not failed on.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    public class MarkupsTests : MarkupHostTest
    {
        private readonly ViewModel markups;

        public MarkupsTests()
        {
            markups = Open("WelsaRo.MarkupsView");
        }

        [Fact]
        public void CloudIsDrawnInTheViewPlaneAndStored()
        {
            // Two picks 500 apart store a cloud 1000 wide and 1000 high, on a plane with normal
            // (0, 0, 1).
            Pick(new Point(0, 0, 0), new Point(500, 0, 0));

            Run(markups, "AddCloudMarkup");

            var cloud = Assert.IsType<CloudMarkup>(Assert.Single(Stored));
            Assert.Equal(new double[] { 1000, 1000, 0, 0, 1 }, new[] { cloud.Width, cloud.Height, cloud.Plane.Normal.X, cloud.Plane.Normal.Y, cloud.Plane.Normal.Z });
            var drawn = Points(Assert.Single(Drawn)).ToList();
            // The drawn outline spans 0.98 of the stored width, to the nearest unit.
            Assert.Equal(0.98 * 1000, Extent(drawn, p => p.X), 0);
            Assert.All(drawn, p => Assert.Equal(0, p.Z, 6));
        }

        [Fact]
        public void LineIsDrawnWithAnArrowAtItsStartAndStored()
        {
            Pick(new Point(0, 0, 0), new Point(1000, 0, 0));

            Run(markups, "AddLineMarkup");

            var line = Assert.IsType<SegmentMarkup>(Assert.Single(Stored));
            Assert.Equal(new double[] { 0, 1000 }, new[] { line.Position.X, line.Position2.X });
            var drawn = Assert.Single(Drawn);
            Assert.Single(drawn.Lines);
            // One line and two surfaces per drawn line markup.
            Assert.Equal(2, drawn.Surfaces.Count);
        }

        [Fact]
        public void VerticalLineGetsArrowheadsAlongIt()
        {
            Pick(new Point(0, 0, 0), new Point(0, 0, 2000));

            Run(markups, "AddLineMarkup");

            var arrowheads = Assert.Single(Drawn).Surfaces.Select(f => f.Polygon.Points.Cast<Point>().ToList()).ToList();
            // Each arrowhead is 150 long along the line (Z here) and 60 wide across it (Y).
            Assert.All(arrowheads, points => Assert.Equal(new double[] { 150, 60 }, new[] { Math.Round(Extent(points, p => p.Z), 6), Math.Round(Extent(points, p => p.Y), 6) }));
        }

        [Fact]
        public void TextIsDrawnAtTheSecondPointWithALeaderAndStored()
        {
            ((MarkupsViewModel)markups).TextMarkupText = "Check weld";
            // The first pick is where the leader starts (Position). The second is where the text
            // sits (TextPosition).
            Pick(new Point(0, 0, 0), new Point(400, 300, 0));

            Run(markups, "AddTextMarkup");

            var text = Assert.IsType<TextMarkup>(Assert.Single(Stored));
            Assert.Equal(new object[] { "Check weld", 0.0, 400.0 }, new object[] { text.Text, text.Position.X, text.TextPosition.X });
            var label = Assert.Single(Assert.Single(Drawn).Texts);
            Assert.Equal("Check weld", label.Text);
        }

        [Fact]
        public void MeasureIsDrawnWithItsLengthAtTheOffsetAndStored()
        {
            // The first pick gives both ends of the measured line. The second pick gives the
            // offset it is drawn at.
            Pick(new Point(0, 0, 0), new Point(1000, 0, 0));
            Pick(new Point(500, 300, 0));

            Run(markups, "AddMeasureMarkup");

            var measurement = Assert.IsType<Measurement>(Assert.Single(Stored));
            // The stored start is moved to the offset's Y of 300. The label shows the length of
            // 1000 at the offset point.
            Assert.Equal(300, measurement.Start.Point.Y, 6);
            var label = Assert.Single(Assert.Single(Drawn).Texts);
            Assert.Equal("1000", label.Text);
            Assert.Equal(new double[] { 500, 300 }, new[] { Math.Round(label.Location.X, 6), Math.Round(label.Location.Y, 6) });
        }

        [Theory]
        [InlineData("AddCloudMarkup", 0)]
        [InlineData("AddLineMarkup", 0)]
        [InlineData("AddTextMarkup", 0)]
        [InlineData("AddMeasureMarkup", 0)]
        [InlineData("AddMeasureMarkup", 1)]
        [InlineData("AddPencilMarkup", 0)]
        public void InterruptedPickStoresAndDrawsNothing(string command, int picksBefore)
        {
            ((MarkupsViewModel)markups).TextMarkupText = "Note";
            // Complete picks go first; the null pick then stops the command at that stage. With 1,
            // a measure has its ends but no offset.
            for (var i = 0; i < picksBefore; i++) Pick(new Point(0, 0, 0), new Point(1000, 0, 0));
            Pick();

            Run(markups, command);

            Assert.Empty(Stored);
            Assert.Empty(Drawn);
        }

        /// <summary>The pencil maps each mouse move from the picked point onto the view's display plane (screen Y down,
        /// one pixel a zoom unit), draws it and stores the stroke as a polyline at the left click. The cursor position
        /// and the global mouse hook are Windows calls: the test gives the start cursor and the hook's events.</summary>
        [Fact]
        public void PencilStrokeFollowsTheMouseInTheViewPlaneAndIsStored()
        {
            Pick(new Point(100, 200, 0));
            var pencil = new Pencil(Feature.MarkupStorage);
            // The run ends in TypeLoadException where it reaches the Windows calls, after the
            // pick. The fields those calls would fill are set below.
            Assert.ThrowsAny<TypeLoadException>(() => pencil.AddPencilMarkup(TeklaStructuresService.ToDoMarkup));
            var start = new System.Drawing.Point(10, 10);
            Set(pencil, "mousePoints", new List<System.Drawing.Point> { start });
            Set(pencil, "mousePoint", start);
            // A hook object whose constructor never ran; only its presence counts here.
            Set(pencil, "actHook", System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(gma.System.Windows.UserActivityHook)));

            // From the cursor at (10, 10): the move to (20, 10) is 10 right, giving X 110. The
            // move to (20, 30) is 20 down on screen, giving Y 180. The left click ends the stroke
            // and stores it.
            foreach (var e in new[] { (MouseButtons.None, 20, 10), (MouseButtons.None, 20, 30), (MouseButtons.Left, 20, 30) })
            {
                typeof(Pencil).GetMethod("GetPosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pencil, new object[] { null, new MouseEventArgs(e.Item1, 0, e.Item2, e.Item3, 0) });
            }

            var polyline = Assert.IsType<SegmentsMarkup>(Assert.Single(Stored));
            Assert.Equal(new double[] { 100, 200, 0, 110, 200, 0, 110, 180, 0 }, new[] { polyline.Segments[0].NegativeEnd, polyline.Segments[0].PositiveEnd, polyline.Segments[1].PositiveEnd }.SelectMany(p => new[] { p.X, p.Y, p.Z }).Select(c => Math.Round(c, 6)));
            Assert.Equal(2, Drawn.Length);
        }

        /// <summary>
        /// Instance and static fields are looked up alike.
        /// </summary>
        private static void Set(Pencil pencil, string field, object value) =>
            typeof(Pencil).GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).SetValue(pencil, value);

        /// <summary>The pencil is run again (from the keyboard) while a stroke is still being drawn: that stroke ends and is
        /// stored as a left click would end it, and the new stroke starts on its own.</summary>
        [Fact]
        public void PencilRunAgainEndsTheStrokeStillBeingDrawn()
        {
            var first = new Pencil(Feature.MarkupStorage);
            // The first pencil's hook is set as if its stroke were still running. It is not called
            // again.
            Set(first, "actHook", System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(gma.System.Windows.UserActivityHook)));
            // The stroke in progress, one segment ending at X 100.
            Feature.MarkupStorage.PencilPoints.AddRange(new[] { new Point(0, 0, 0), new Point(100, 0, 0) });
            Pick(new Point(500, 0, 0));

            // The second run stores that stroke and empties PencilPoints before stopping at the
            // Windows calls.
            Assert.ThrowsAny<TypeLoadException>(() => new Pencil(Feature.MarkupStorage).AddPencilMarkup(TeklaStructuresService.ToDoMarkup));

            var stroke = Assert.IsType<SegmentsMarkup>(Assert.Single(Stored));
            Assert.Equal(100, Assert.Single(stroke.Segments).PositiveEnd.X);
            Assert.Empty(Feature.MarkupStorage.PencilPoints);
        }

        /// <summary>With several views open and none selected, the user is asked to select one and click OK (a
        /// Windows Forms message box, answered here while it is shown); the markup then goes to that view.</summary>
        [Fact]
        public void CloudAndPencilGoToTheViewSelectedAtThePrompt()
        {
            var other = ViewHandler.Open(new TsView());
            // The second view looks along +Y from Y -10000. A cloud put there gets normal (0, -1,
            // 0).
            Assert.True(new ViewCamera { View = other, Location = new Point(0, -10000, 0), DirectionVector = new Vector(0, 1, 0), UpVector = new Vector(0, 0, 1), ZoomFactor = 1 }.Modify());
            // Select with no view leaves none selected, which makes the next command ask.
            ViewHandler.Select();
            Pick(new Point(0, 0, 0), new Point(500, 0, 0));
            // One pick pair for the cloud, then the pencil's start pick.
            Pick(new Point(0, 0, 0));
            var pencil = new Pencil(Feature.MarkupStorage);

            Assert.Equal(1, AnswerPrompt(() => ViewHandler.Select(other), () => Run(markups, "AddCloudMarkup")));
            // The cloud's view choice is undone, so the pencil has to ask too.
            ViewHandler.Select();
            Assert.Equal(1, AnswerPrompt(() => ViewHandler.Select(other), () => Assert.ThrowsAny<TypeLoadException>(() => pencil.AddPencilMarkup(TeklaStructuresService.ToDoMarkup))));

            var normal = Assert.IsType<CloudMarkup>(Assert.Single(Stored)).Plane.Normal;
            Assert.Equal(new double[] { 0, -1, 0 }, new[] { normal.X, normal.Y, normal.Z }.Select(c => Math.Round(c, 6)));
            // The pencil keeps the view chosen at the prompt in its tsView field.
            Assert.Same(other, typeof(Pencil).GetField("tsView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pencil));
        }

        /// <summary>Runs the action; each message box it shows is answered by the user's step and OK. Gives the count of boxes.</summary>
        private static int AnswerPrompt(Action user, Action action)
        {
            var boxes = 0;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // The action blocks until the box closes. The ticks therefore run inside the box's
                // own message loop, and setting DialogResult there closes it.
                timer.Tick += (sender, e) =>
                {
                    // Every open form is taken as a box.
                    foreach (var box in Application.OpenForms.Cast<Form>().ToList())
                    {
                        boxes++;
                        user();
                        box.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                action();
            }

            return boxes;
        }

        [Fact]
        public void RemoveMarkupsClearsTheStorageAndTheScreen()
        {
            Pick(new Point(0, 0, 0), new Point(1000, 0, 0));
            Run(markups, "AddLineMarkup");

            Run(markups, "RemoveMarkups");

            Assert.Empty(Stored);
            Assert.Empty(Drawn);
        }

        [Fact]
        public void RemoveAllClipPlanesEmptiesEveryOpenView()
        {
            var other = ViewHandler.Open(new TsView());
            foreach (var view in new[] { View, other })
            {
                Assert.True(new ClipPlane { View = view, Location = new Point(0, 0, 100), UpVector = new Vector(0, 0, 1) }.Insert());
            }

            Run(markups, "RemoveAllClipPlanes");

            Assert.Equal(new[] { 0, 0 }, new[] { View.GetClipPlanes().Count, other.GetClipPlanes().Count });
        }
    }

    public class ToDoViewTests : MarkupHostTest
    {
        private readonly ViewModel info;
        private readonly JalvoVel.Desktop.Core.Interfaces.IViewServices viewServices;

        public ToDoViewTests()
        {
            info = Open("WelsaRo.ToDoInfoView");
            viewServices = Feature.InitializeApplicationservices().ViewServices;
        }

        private static TcView ViewWith(params Markup[] markups) => new TcView
        {
            Camera = new Camera { Location = V(100, 200, 300), Direction = V(1, 0, 0), Up = V(0, 0, 1), ViewScale = 2, ProjectionType = ProjectionType.Orthographic },
            ClippingPlanes = new List<JalvoVel.Data.Models.ClipPlane> { new JalvoVel.Data.Models.ClipPlane { Location = V(0, 0, 50), Direction = V(0, 0, 1), Identifier = "c1" } },
            Markups = markups.ToList(),
            ElementStates = new List<ModelElementState>(),
        };

        /// <summary>
        /// Loading is asynchronous; Wait makes its results visible to the assertions.
        /// </summary>
        private void Load(TcView view) => viewServices.LoadViewToWorkspaceAsync(view, JalvoVel.Desktop.Core.Interfaces.ActionWithUnneededModels.Keep).Wait();

        /// <summary>
        /// Items hold localization keys, not localized text.
        /// </summary>
        private string[] Info => ((ToDoInfoViewModel)info).Items.Cast<ToDoInfoViewModel.InfoItem>().Select(i => i.Value).ToArray();

        private static Beam AddBeam()
        {
            var beam = new Beam { StartPoint = new Point(0, 0, 0), EndPoint = new Point(1000, 0, 0) };
            Assert.True(beam.Insert());
            return beam;
        }

        private static Guid[] Selected()
        {
            var selected = new List<Guid>();
            var objects = new Tekla.Structures.Model.UI.ModelObjectSelector().GetSelectedObjects();
            while (objects.MoveNext()) selected.Add(objects.Current.Identifier.GUID);
            return selected.ToArray();
        }

        [Fact]
        public void LoadedViewSetsCameraClipPlanesMarkupsAndSelection()
        {
            var beam = AddBeam();
            var view = ViewWith(new SegmentMarkup { Position = V(0, 0, 0), Position2 = V(0, 1000, 0) });
            // State 7 is the value under which the beam ends up selected.
            view.ElementStates.Add(new ModelElementIdState { SourceId = IfcGuid.ToIfcGuid(beam.Identifier.GUID), State = 7 });

            Load(view);

            var camera = new ViewCamera { View = View };
            Assert.True(camera.Select());
            // The camera, including ViewScale 2 as zoom factor 2, is taken as stored.
            Assert.Equal(new double[] { 100, 200, 300, 1, 1, 2 }, new[] { camera.Location.X, camera.Location.Y, camera.Location.Z, camera.DirectionVector.X, camera.UpVector.Z, camera.ZoomFactor });
            // The view's clip planes become the stored one at Z 50.
            Assert.Equal(50, View.GetClipPlanes().Cast<ClipPlane>().Single().Location.Z);
            Assert.Equal(1000, Assert.Single(Assert.Single(Drawn).Lines).Line.Point2.Y);
            Assert.Equal(new[] { beam.Identifier.GUID }, Selected());
            Assert.Equal(new[] { "JalvoVel.ViewSynchronized" }, Info);
        }

        [Theory]
        [InlineData(false, true, true)]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        public void EachSettingRestoresOnlyItsPart(bool adjustsView, bool selectsObjects, bool replacesClipPlanes)
        {
            // One setting is off per case; the view's own clip plane at Z 900 shows whether planes
            // were replaced.
            Settings.ToDoViewAdjustsView = adjustsView;
            Settings.ToDoViewSelectsObjects = selectsObjects;
            Settings.ToDoViewReplacesClipPlanes = replacesClipPlanes;
            new ClipPlane { View = View, Location = new Point(0, 0, 900), UpVector = new Vector(0, 0, 1) }.Insert();
            var beam = AddBeam();
            var view = ViewWith(new SegmentMarkup { Position = V(0, 0, 0), Position2 = V(0, 1000, 0) });
            view.ElementStates.Add(new ModelElementIdState { SourceId = IfcGuid.ToIfcGuid(beam.Identifier.GUID), State = 7 });

            Load(view);

            var camera = new ViewCamera { View = View };
            camera.Select();
            Assert.Equal(adjustsView ? 100 : 0, camera.Location.X);
            // Markups are drawn only when the view is adjusted.
            Assert.Equal(adjustsView ? 1 : 0, Drawn.Length);
            // Planes are replaced only with both settings on, and always one plane is left.
            Assert.Equal(adjustsView && replacesClipPlanes ? 50 : 900, View.GetClipPlanes().Cast<ClipPlane>().Single().Location.Z);
            Assert.Equal(selectsObjects ? 1 : 0, Selected().Length);
        }

        /// <summary>A macro run with a parameter (the view) after a run of the same macro without one runs for that view.</summary>
        [Fact]
        public void AMacroRunWithAParameterAfterARunWithoutUsesTheParameter()
        {
            // The first run has no parameter; the second must still carry its view name.
            Assert.True(TeklaStructuresMacros.RunMacro(TeklaStructuresMacros.Macro.ViewProjectionPerspective));
            Assert.True(TeklaStructuresMacros.RunMacro(TeklaStructuresMacros.Macro.ViewProjectionPerspective, "View 2"));

            Assert.Contains("\"View 2\"", Tekla.Structures.Model.Operations.Operation.RanMacros.Last());
        }

        [Fact]
        public void ToDoViewHoldsCameraClipPlanesMarkupsFileAndSelection()
        {
            var beam = AddBeam();
            new Tekla.Structures.Model.UI.ModelObjectSelector().Select(new System.Collections.ArrayList { beam });
            new ClipPlane { View = View, Location = new Point(0, 0, 900), UpVector = new Vector(0, 0, 1) }.Insert();
            Pick(new Point(0, 0, 0), new Point(1000, 0, 0));
            Run(Open("WelsaRo.MarkupsView"), "AddLineMarkup");
            var selected = Tss.GetSelectedObjects(out _, out _);
            var file = new global::WelsaRo.Models.RemoteFile { Id = "f1", Version = "v2" };

            // The view opened in the constructor looks down from Z 10000.
            var toDoView = BrimetoData.CreateTcView(Tss.GetSelectedView(Tss.GetCurrentBasePoint()), new List<IRemoteFile> { file }, selected, Feature.MarkupStorage, true, Tss.GetCurrentBasePoint());

            Assert.Equal(new double[] { 10000, -1 }, new[] { toDoView.Camera.Location.Z, toDoView.Camera.Direction.Z });
            Assert.Equal(900, Assert.Single(toDoView.ClippingPlanes).Location.Z);
            Assert.Equal(1000, ((SegmentMarkup)Assert.Single(toDoView.Markups)).Position2.X);
            Assert.Equal(new[] { "Todos" }, toDoView.IndicatorTypes);
            Assert.Equal("f1/v2", toDoView.Models.Single().Identifier + "/" + toDoView.Models.Single().Version);
            var state = (ModelElementIdState)Assert.Single(toDoView.ElementStates);
            // The selected beam is stored under its IFC GUID with state 7. The GUID round-trips
            // through IfcGuid.
            Assert.Equal(new object[] { beam.Identifier.GUID, 7 }, new object[] { IfcGuid.FromIfcGuid(state.SourceId), state.State });
        }

        [Fact]
        public void CreateViewWithoutAScreenshotGivesNoViewAndNoPreview()
        {
            new Tekla.Structures.Model.UI.ModelObjectSelector().Select(new System.Collections.ArrayList { AddBeam() });

            // Even with a selected beam, no view and no preview result.
            Assert.Null(viewServices.CreateViewAsync().Result);
            Assert.Null(viewServices.GetViewPreview());
        }

        [Theory]
        [InlineData(false, "JalvoVel.SelectObjectsToIncludeViewToToDo", 0)]
        [InlineData(true, "", 1)]
        public void CreateViewWithoutSelectionOrViewGivesNoView(bool selection, string prompt, int questions)
        {
            // The prompt is cleared so a leftover can't match.
            Tekla.Structures.Model.Operations.Operation.DisplayPrompt(string.Empty);
            if (selection) new Tekla.Structures.Model.UI.ModelObjectSelector().Select(new System.Collections.ArrayList { AddBeam() });
            ViewHandler.CloseAll();
            var asked = 0;
            // Every question is answered No and counted.
            Host.UI.MessageDialogResponder = dialog => { asked++; return "JalvoVel.No"; };

            // Without a selection, only the prompt is shown. With one but no open view, one
            // question is asked and the prompt stays empty.
            Assert.Null(viewServices.CreateViewAsync().Result);
            Assert.Equal(prompt.Length == 0 ? "" : Host.GetLocalizedText(prompt), Tekla.Structures.Model.Operations.Operation.Prompt);
            Assert.Equal(questions, asked);
        }

        [Fact]
        public void ViewWithNoSelectedElementWarnsAndSelectsNothing()
        {
            var view = ViewWith();
            // State 6 leaves the beam unselected and adds the warning before the sync message.
            view.ElementStates.Add(new ModelElementIdState { SourceId = IfcGuid.ToIfcGuid(AddBeam().Identifier.GUID), State = 6 });

            Load(view);

            Assert.Empty(Selected());
            Assert.Equal(new[] { "JalvoVel.NoSelectedObjects", "JalvoVel.ViewSynchronized" }, Info);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(-2)]
        public void CloudKeepsItsWidthAcrossAndHeightUp(double normalZ)
        {
            // The normal's length and sign don't matter: width runs along X and height along Y,
            // drawn at 0.98 × 1000 and 0.824 × 200.
            Load(ViewWith(new CloudMarkup { Position = V(0, 0, 0), Plane = new Plane3 { Point = V(0, 0, 0), Normal = V(0, 0, normalZ) }, Width = 1000, Height = 200 }));

            var points = Points(Assert.Single(Drawn)).ToList();
            Assert.Equal(0.98 * 1000, Extent(points, p => p.X), 0);
            Assert.Equal(0.824 * 200, Extent(points, p => p.Y), 0);
        }

        [Fact]
        public void MeasurementMadeHereIsDrawnAgainFromItsToDoView()
        {
            Pick(new Point(0, 0, 0), new Point(1000, 0, 0));
            Pick(new Point(500, 300, 0));
            Run(Open("WelsaRo.MarkupsView"), "AddMeasureMarkup");
            var toDoView = BrimetoData.CreateTcView(Tss.GetSelectedView(Tss.GetCurrentBasePoint()), new List<IRemoteFile>(), new List<string>(), Feature.MarkupStorage, true, Tss.GetCurrentBasePoint());
            // Drawings from the Pick run are removed, so only the reloaded one is counted.
            new GraphicsRenderer().RemoveAllGraphicObjectContainers(TeklaStructuresService.ToDoMarkup);

            Load(toDoView);

            Assert.Equal("1000", Assert.Single(Assert.Single(Drawn).Texts).Text);
        }

        [Fact]
        public void MeasurementWithOneEndIsSkippedAndTheOtherMarkupsDrawn()
        {
            var end = new MeasurementPick { Type = MeasurementPickType.Point, Point = V(1000, 0, 0) };

            // The measurement has no start; it is skipped while the segment is still drawn.
            Load(ViewWith(new Measurement { End = end }, new SegmentMarkup { Position = V(0, 0, 0), Position2 = V(0, 1000, 0) }));

            Assert.Single(Assert.Single(Drawn).Lines);
        }

        [Fact]
        public void DimensionLabelSitsOnItsLineInBasePointCoordinates()
        {
            UseBasePoint(5000);

            Load(ViewWith(new DimensionMarkup { Position = V(0, 0, 0), Position2 = V(1000, 0, 0) }));

            var drawn = Assert.Single(Drawn);
            var line = drawn.Lines.Single().Line;
            var label = Assert.Single(drawn.Texts);
            Assert.Equal("1000", label.Text);
            // The label sits at the middle of the drawn line, in the base point's coordinates.
            Assert.Equal((line.Point1.X + line.Point2.X) / 2, label.Location.X, 6);
        }

        [Fact]
        public void ToDoViewTurnsLineDirectionsWithoutShiftingThem()
        {
            UseBasePoint(5000);
            var axis = new MeasurementPick { Type = MeasurementPickType.BeamAxis, Line = new Line3 { Origin = V(0, 0, 0), Direction = V(1, 0, 0) } };
            Feature.MarkupStorage.Markups.Add("m", new Measurement { Start = axis, End = axis });

            var toDoView = BrimetoData.CreateTcView(Tss.GetSelectedView(Tss.GetCurrentBasePoint()), new List<IRemoteFile>(), new List<string>(), Feature.MarkupStorage, true, Tss.GetCurrentBasePoint());

            var line = ((Measurement)Assert.Single(toDoView.Markups)).Start.Line;
            // The origin moves by the base point's 5000 east-west, while the direction stays (1,
            // 0, 0).
            Assert.Equal(new double[] { 5000, 1, 0 }, new[] { line.Origin.X, line.Direction.X, line.Direction.Y });
        }

        [Fact]
        public void ToDoViewGivesThePencilMarkupItsCameraAndKeepsTheStoredOne()
        {
            // Three pencil points make a polyline of two segments.
            Feature.MarkupStorage.PencilPoints.AddRange(new[] { new Point(0, 0, 0), new Point(100, 0, 0), new Point(100, 100, 0) });
            Feature.MarkupStorage.PencilToPolyLine();

            var toDoView = BrimetoData.CreateTcView(Tss.GetSelectedView(Tss.GetCurrentBasePoint()), new List<IRemoteFile>(), new List<string>(), Feature.MarkupStorage, true, Tss.GetCurrentBasePoint());

            var pencil = (SegmentsMarkup)Assert.Single(toDoView.Markups);
            Assert.Equal(2, pencil.Segments.Count);
            Assert.Same(toDoView.Camera, pencil.Camera);
            Assert.Null(((SegmentsMarkup)Assert.Single(Stored)).Camera);
        }
    }

    public class TextMarkupOptionsTests : MarkupHostTest
    {
        private MarkupsViewModel Markups(params string[] storedOptions)
        {
            // Options are set before the view model is made, since it reads them then.
            Settings.StoredTextMarkupOptions = storedOptions.ToList();
            return (MarkupsViewModel)Open("WelsaRo.MarkupsView");
        }

        [Fact]
        public void OptionsListCatalogUdasAndReportFieldsWithTheStoredOnesChecked()
        {
            // One UDA, PLATE_W, defined for parts and assemblies.
            File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("MODEL_FOLDER"), "userproperties.txt"), "PLATE_W;Plate width;TYPE_DOUBLE;LENGTH;PART,ASSEMBLY\n");
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("XS_DIR"), "nt\\TplEd\\settings"));
            File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("XS_DIR"), "nt\\TplEd\\settings\\contentattributes_global.lst"),
                "PART;WEIGHT;double;kg\nPART;DR_NAME;string\nASSEMBLY;ASSEMBLY.MARK;string\nASSEMBLY;MARK;string\n");
            var markups = Markups("Part;Plate width;PLATE_W;Double;mm;True");
            ViewModel shown = null;
            Host.UI.DialogPresenter = viewModel => shown = viewModel;

            Run(markups, "MaintainTextMarkupOptions");

            var options = ((global::WelsaRo.UI.TextMarkupOptionsViewModel)shown).ObjectsList;
            // The UDA is listed once per object type, before the report fields. DR_NAME and MARK
            // from the list file are not offered.
            Assert.Equal(new[] { "UDA : Assembly-Plate width [PLATE_W]", "UDA : Plate width [PLATE_W]", "Report : ASSEMBLY.MARK", "Report : WEIGHT" }, options.Select(o => o.Name));
            Assert.Equal(new[] { false, true, false, false }, options.Select(o => o.Check));
            // The first entry is empty; only checked options follow it.
            Assert.Equal(new[] { "", "UDA : Plate width [PLATE_W]" }, markups.Attributes);
        }

        [Fact]
        public void AddedFieldIsStoredAndListedOnceAgain()
        {
            var options = Feature.TextMarkFromObject;
            Markups();
            var uda = options.GetAttributeOptionTypes()[0];

            // Options are stored as object type; label; name; type; unit; flag. In these data the
            // flag is True for UDAs and False for report fields.
            Assert.True(options.SetObjectAttributeOption(true, "MY_UDA", uda, AttributeClass.AttributeType.Double, out var added));
            // Adding the same name again gives false.
            Assert.False(options.SetObjectAttributeOption(true, "MY_UDA", uda, AttributeClass.AttributeType.Double, out _));
            var stored = options.TextMarkupOptionToString(added);

            Assert.Equal("Assembly;;MY_UDA;Double;;True", stored);
            Assert.Equal(new[] { "", "UDA : Assembly-MY_UDA [MY_UDA]" }, Markups(stored).Attributes);
        }

        [Theory]
        [InlineData(false, "Part;;NOTE_X;String;;True", "Beam B-12")]
        [InlineData(false, "Part;NAME;NAME;String;;False", "Beam B-12")]
        [InlineData(false, "Part;LENGTH;LENGTH;Double;mm;False", "Beam 1,000.00 [mm]")]
        [InlineData(true, "Part;WEIGHT;WEIGHT;Double;kg;False", "Beam 12.50 [kg]")]
        [InlineData(true, "Part;NUMBER;NUMBER;Integer;;False", "Beam 7")]
        [InlineData(true, "Assembly;ASSEMBLY.MARK;ASSEMBLY.MARK;String;;False", "Beam A-1")]
        public void AttributeOfThePickedObjectFollowsTheTypedText(bool reference, string storedOption, string expected)
        {
            if (reference)
            {
                var father = new ReferenceModelObject(new Point(0, -100, 0), new Point(1000, 100, 100), new Dictionary<string, object> { { "ASSEMBLY.MARK", "A-1" } });
                Assert.True(new ReferenceModelObject(new Point(0, -100, 0), new Point(1000, 100, 100), new Dictionary<string, object> { { "WEIGHT", 12.5 }, { "NUMBER", 7 } }, father).Insert());
            }
            else
            {
                var beam = new Beam { Name = "B-12", StartPoint = new Point(0, 0, 0), EndPoint = new Point(1000, 0, 0) };
                Assert.True(beam.Insert());
                beam.SetUserProperty("NOTE_X", "B-12");
            }

            var markups = Markups(storedOption);
            // Index 0 is the empty entry, so 1 is the stored option.
            markups.SelectedAttribute = markups.Attributes[1];
            markups.TextMarkupText = "Beam ";
            // The first pick finds the object at (500, 0, 0). The second places the text.
            Pick(new Point(500, 0, 0), new Point(800, 400, 0));

            Run(markups, "AddTextMarkup");

            // The typed text comes first. Doubles get two decimals, a thousands separator and the
            // unit in brackets: length 1000 becomes 1,000.00 [mm]. ASSEMBLY.MARK comes from the
            // father object.
            Assert.Equal(expected, ((TextMarkup)Assert.Single(Stored)).Text);
            Assert.Equal(expected, Assert.Single(Assert.Single(Drawn).Texts).Text);
        }

        [Fact]
        public void ImperialTextOfAUnitWithoutAnImperialOneKeepsItsNumber()
        {
            Assert.True(new ReferenceModelObject(new Point(0, -100, 0), new Point(1000, 100, 100), new Dictionary<string, object> { { "SLOPE", 12.5 } }).Insert());
            var markups = Markups("Part;SLOPE;SLOPE;Double;Degrees;False");
            Pick(new Point(500, 0, 0), new Point(800, 400, 0));

            // true asks for imperial text. A unit with no imperial form keeps its number and name.
            Assert.Equal("12.50 [Degrees]", Feature.TextMarkFromObject.GetString(markups.Attributes[1], true, out _));
        }

        [Fact]
        public void AttributePickedAtNoObjectTellsOnTheMessageBarAndAddsNothing()
        {
            var markups = Markups("Part;;NOTE_X;String;;True");
            markups.SelectedAttribute = markups.Attributes[1];
            Pick(new Point(500, 0, 0), new Point(800, 400, 0));

            Run(markups, "AddTextMarkup");

            Assert.Empty(Stored);
            // Without an object at the pick, the message bar gets the failure text and nothing is
            // stored.
            Assert.Equal(Host.GetLocalizedText("JalvoVel.AttributeInformationReadingFailed"), Tekla.Structures.Model.Operations.Operation.Prompt);
        }
    }

    public class DesktopViewerTests : MarkupHostTest
    {
        private const string InstallerKey = @"SOFTWARE\Brimeto\JalvoVel\Installer";
        private readonly Viewer.Project project = new Viewer.Project();
        private readonly List<string> messages = new List<string>();
        private readonly bool makerKeyExisted;

        /// <summary>The viewer installed (its API in its install folder, named in the registry), running with a project open.</summary>
        public DesktopViewerTests()
        {
            // The viewer's API assemblies are copied into a folder that stands as its install
            // folder.
            var install = Directory.CreateDirectory(Path.Combine(Root, "viewer")).FullName;
            foreach (var name in new[] { "JalvoVel.Desktop.API", "JalvoVel.Desktop.API.Common" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), install + "\\" + name + ".dll");
            }

            var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            // An existing installation would be overwritten, then deleted by Dispose, so the test
            // refuses to run there.
            Assert.True(machine.OpenSubKey(InstallerKey) == null, "a desktop viewer is installed on this machine");
            // Dispose removes only what this test made: the installer key, or the whole maker key
            // when it was absent before.
            makerKeyExisted = machine.OpenSubKey(@"SOFTWARE\Brimeto") != null;
            using (var key = machine.CreateSubKey(InstallerKey)) key.SetValue("InstallDir", install);
            // The viewer's running state and project are static, so Dispose resets them.
            Viewer.DesktopViewer.IsRunning = true;
            Viewer.DesktopViewer.ActiveProject = project;
            // Every message shown is recorded; no answer is given.
            Host.UI.MessageDialogResponder = dialog => { messages.Add(dialog.Message); return null; };
        }

        /// <summary>
        /// The view model is made directly and attached to the host.
        /// </summary>
        private ViewModel Tcd() => Host.Attach(new TcdInteractionViewModel(Settings, Host, Tss, new JalvoVelDesktopService(), Feature));

        private Viewer.ModelObject ViewerObject(string identifier, bool selected = false)
        {
            var modelObject = new Viewer.ModelObject { Identifier = identifier };
            project.ModelObjectManager.Objects.Add(modelObject);
            if (selected) project.ModelObjectManager.SetSelected(true, new[] { modelObject });
            return modelObject;
        }

        private static Beam SelectedBeam()
        {
            var beam = new Beam { StartPoint = new Point(0, 0, 0), EndPoint = new Point(1000, 0, 0) };
            Assert.True(beam.Insert());
            new Tekla.Structures.Model.UI.ModelObjectSelector().Select(new System.Collections.ArrayList { beam });
            return beam;
        }

        [Fact]
        public void AdjustTcdViewSendsTheModelViewsCamera()
        {
            View.ViewProjection = TsView.ViewProjectionType.PERSPECTIVE_PROJECTION;

            Run(Tcd(), "AdjustTcdView");

            var camera = project.ViewportManager.GetCamera();
            // The model view's camera from Z 10000 looking down, with Y up, goes to the viewer
            // together with its perspective projection.
            Assert.Equal(new double[] { 10000, -1, 1 }, new[] { camera.Location.Z, camera.Direction.Z, camera.Up.Y });
            Assert.Equal(Viewer.Common.ProjectionType.Perspective, camera.ProjectionType);
            Assert.Empty(messages);
        }

        [Fact]
        public void AdjustTsViewTakesTheViewersCamera()
        {
            project.ViewportManager.SetCameraAsync(new Viewer.Camera { Location = new Viewer.Common.Vector3(1, 2, 3), Direction = new Viewer.Common.Vector3(1, 0, 0), Up = new Viewer.Common.Vector3(0, 0, 1), ViewScale = 4 });

            Run(Tcd(), "AdjustTsView");

            var camera = new ViewCamera { View = View };
            camera.Select();
            Assert.Equal(new double[] { 1, 2, 3, 1, 1, 4 }, new[] { camera.Location.X, camera.Location.Y, camera.Location.Z, camera.DirectionVector.X, camera.UpVector.Z, camera.ZoomFactor });
            Assert.Empty(messages);
        }

        [Fact]
        public void AdjustTsViewWithoutAViewerProjectReportsItOnce()
        {
            Viewer.DesktopViewer.ActiveProject = null;

            Run(Tcd(), "AdjustTsView");

            Assert.Equal(new[] { Host.GetLocalizedText("JalvoVel.OpenJalvoVelDesktopProject") }, messages);
        }

        [Fact]
        public void SelectObjectsInTcdSelectsTheModelsSelectionThere()
        {
            var beam = ViewerObject(IfcGuid.ToIfcGuid(SelectedBeam().Identifier.GUID));
            // The viewer's earlier selection is replaced, not added to.
            var other = ViewerObject("other", selected: true);

            Run(Tcd(), "SelectObjectsInTcd");

            Assert.Equal(new[] { true, false }, new[] { beam.IsSelected, other.IsSelected });
        }

        [Fact]
        public void SelectObjectsInTsSelectsTheViewersSelectionHere()
        {
            var beam = new Beam { StartPoint = new Point(0, 0, 0), EndPoint = new Point(1000, 0, 0) };
            Assert.True(beam.Insert());
            ViewerObject(IfcGuid.ToIfcGuid(beam.Identifier.GUID), selected: true);
            // A GUID with no model object is ignored, so only the beam is selected.
            ViewerObject(IfcGuid.ToIfcGuid(Guid.NewGuid()));

            Run(Tcd(), "SelectObjectsInTs");

            var selected = new Tekla.Structures.Model.UI.ModelObjectSelector().GetSelectedObjects();
            Assert.True(selected.MoveNext());
            Assert.Equal(beam.Identifier.GUID, selected.Current.Identifier.GUID);
            Assert.False(selected.MoveNext());
        }

        [Theory]
        [InlineData(false, false, true, "JalvoVel.AttachProject")]
        [InlineData(true, false, true, "JalvoVel.AttachProject")]
        [InlineData(true, true, false, "JalvoVel.OpenJalvoVelDesktopProject")]
        public void ViewerNotRunningOrWithoutProjectIsReported(bool runningAtStart, bool running, bool projectOpen, string message)
        {
            // The view model is made in the first state and the command runs in the second. A
            // viewer not running at either point gives AttachProject; no project gives
            // OpenJalvoVelDesktopProject.
            Viewer.DesktopViewer.IsRunning = runningAtStart;
            Viewer.DesktopViewer.ActiveProject = projectOpen ? project : null;
            SelectedBeam();
            var tcd = Tcd();
            Viewer.DesktopViewer.IsRunning = running;

            Run(tcd, "SelectObjectsInTcd");

            Assert.Equal(new[] { Host.GetLocalizedText(message) }, messages);
        }

        [Fact]
        public void WithoutTheViewersInstallFolderEveryCallIsNotInstalled()
        {
            // Without the installer key, every call reports NotInstalled, whatever the viewer's
            // state.
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).DeleteSubKeyTree(InstallerKey);
            var service = new JalvoVelDesktopService();

            var statuses = new JalvoVelDesktopStatus[4];
            Assert.False(service.IsTcdInstalled());
            Assert.False(service.AdjustTcdView(new global::WelsaRo.Models.View(), out statuses[0]));
            Assert.Null(service.GetTcdViewAsConnectorView(false, out statuses[1]));
            Assert.False(service.SelectObjects(new List<string>(), out statuses[2]));
            Assert.False(service.GetSelectedObjects(out _, out statuses[3]));
            Assert.All(statuses, status => Assert.Equal(JalvoVelDesktopStatus.NotInstalled, status));
        }

        public override void Dispose()
        {
            Viewer.DesktopViewer.IsRunning = false;
            Viewer.DesktopViewer.ActiveProject = null;
            // The second argument false means a key already gone raises no error.
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).DeleteSubKeyTree(makerKeyExisted ? InstallerKey : @"SOFTWARE\Brimeto", false);
            base.Dispose();
        }
    }

    /// <summary>
    /// Shares the model tests' collection, so it never runs alongside them.
    /// </summary>
    [Collection("CAD model")]
    public class SettingsPanelTests
    {
        /// <summary>
        /// The panel as the feature makes it, on the program's settings; its constructor (a relay through WPF's
        /// generic WeakEventManager, which Mono's WindowsBase lacks) is left out.
        /// </summary>
        private static SettingsViewModel Panel(ISettings settings)
        {
            // The constructor never runs; only the settings field is filled.
            var panel = (SettingsViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SettingsViewModel));
            typeof(SettingsViewModel).GetField("settings", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(panel, settings);
            return panel;
        }

        [Theory]
        [InlineData("ToDoViewReplacesClipPlanes")]
        [InlineData("ToDoViewAdjustsView")]
        [InlineData("ToDoViewSelectsObjects")]
        [InlineData("StoredTextMarkupOptions")]
        public void EachSettingIsSavedWhenSet(string name)
        {
            // These are the program's real settings, saved to disk, so finally puts the old value
            // back and saves it.
            var settings = global::WelsaRo.Properties.Settings.Default;
            var property = TypeDescriptor.GetProperties(typeof(SettingsViewModel))[name];
            // The list is copied so the old value can't change along with the new one.
            var before = property.PropertyType == typeof(bool) ? settings[name] : new List<string>((List<string>)settings[name] ?? new List<string>());
            var changed = property.PropertyType == typeof(bool) ? (object)!(bool)before : new List<string> { "Part;;NAME;String;;False" };
            var panel = Panel(settings);
            try
            {
                property.SetValue(panel, changed);

                // Reload rereads what was saved, so equality holds only if setting the property
                // saved it.
                settings.Reload();
                Assert.Equal(changed, property.GetValue(panel));
            }
            finally
            {
                settings[name] = before;
                settings.Save();
            }
        }
    }
}
