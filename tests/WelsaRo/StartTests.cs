using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Brimeto.Identity.AuthProvider;
using Fusion;
using global::WelsaRo;
using Xunit;

namespace Tests.WelsaRo
{
    [Collection("CAD model")]
    public class StartTests
    {
        /// <summary>
        /// WelsaRoApp overrides OnKeyDown(KeyEventArgs), and KeyEventArgs is in WPF's PresentationCore, which Mono does
        /// not have: Mono cannot lay out the class. While the class loads, PresentationCore is answered with an
        /// assembly made here (WithWpfStandIn), so the program's own WelsaRoApp runs in the tests.
        /// </summary>
        private static readonly Type AppType = LoadAppType();

        /// <summary>A WelsaRoApp as Main makes it, in the given host (one that has not loaded it: the fixture's).</summary>
        internal static App NewApp(Host host, AtcAuthProvider provider)
        {
            var app = (App)Activator.CreateInstance(AppType, true);
            AppType.GetProperty("AuthProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app, provider);
            app.User = provider;
            typeof(App).GetProperty("Host").SetValue(app, host);
            return app;
        }

        /// <summary>WelsaRoApp loads the base features, then the main one with the real services, then those on its
        /// application services.</summary>
        [Fact]
        public void TheAppLoadsItsFeaturesInOrder()
        {
            using (new CloudFixture())
            {
                var app = (App)Activator.CreateInstance(AppType, true);

                var features = app.Load(new Host()).Select(f => f.GetType().Name);

                Assert.Equal(new[] { "PanelsFeature", "JalvoVelFeature", "ExplorerFeature", "ToDoFeature", "CoreFeature" }, features);
            }
        }

        /// <summary>Exactly two arguments are the registry path and the data folder; otherwise app.config names them,
        /// and an empty entry leaves its override unset.</summary>
        [Theory]
        [InlineData(new[] { @"Software\Cad\Full", "/data/cad" }, @"Software\Cad\Full", "/data/cad")]
        [InlineData(new[] { @"Software\Cad\Full" }, @"Software\Cad\Config", null)]
        public void TwoArgumentsOverrideAppConfig(string[] args, string registryPath, string dataFolder)
        {
            CloudFixture.SetAppSettings("FullTsRegistryKey", @"Software\Cad\Config", "FullTsAppDataFolder", string.Empty);
            var settings = new App.SettingsOverrides();

            AppType.GetMethod("GetRegistryAndAppDataFolder", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { settings, args });

            Assert.Equal(new[] { registryPath, dataFolder }, new[] { settings.RegistryPath, settings.DataFolder });
        }

        /// <summary>XS_LANGUAGE must name a language exactly, case included; otherwise it is ENGLISH.</summary>
        [Theory]
        [InlineData("GERMAN", "GERMAN")]
        [InlineData("German", "ENGLISH")]
        public void MainKeepsOnlyAKnownLanguage(string language, string expected)
        {
            Assert.Equal(expected, RunMain(language));
        }

        [Theory]
        [InlineData("https://cloud.stage.example/", JalvoVelFeature.AppRealm.Stage)]
        [InlineData("https://cloud.example/stage/", JalvoVelFeature.AppRealm.Prod)]
        public void OnlyAStageServiceSelectsTheStageRealm(string serviceUri, JalvoVelFeature.AppRealm realm)
        {
            var app = Activator.CreateInstance(AppType, true);

            object result = AppType.GetMethod("GetConnectorEnvironment", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, new object[] { new Uri(serviceUri) });

            Assert.Equal(realm, result);
        }

        /// <summary>Runs Main in a domain of its own, where its WPF parts (App.Start's window, the message box its
        /// catch shows) are answered like PresentationCore, and gives the language that Main settled on.</summary>
        private static string RunMain(string language)
        {
            Environment.SetEnvironmentVariable("XS_LANGUAGE", language);
            AppDomain domain = AppDomain.CreateDomain("Main", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(() => WithWpfStandIn(() =>
                {
                    Type type = typeof(JalvoVelFeature).Assembly.GetType("WelsaRo.WelsaRoApp", true);
                    type.GetMethod("Main").Invoke(null, new object[] { new string[0] });
                    AppDomain.CurrentDomain.SetData("lang", type.GetField("lang", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
                    return type;
                }, "PresentationCore", "PresentationFramework"));
                return (string)domain.GetData("lang");
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("XS_LANGUAGE", null);
            }
        }

        private static Type LoadAppType()
        {
            return WithWpfStandIn(() =>
            {
                Type type = typeof(JalvoVelFeature).Assembly.GetType("WelsaRo.WelsaRoApp", true);
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                return type;
            }, "PresentationCore");
        }

        /// <summary>Runs the action while the named WPF assemblies are answered with one made here, which holds only
        /// KeyEventArgs and a MessageBox.Show(text, caption) that shows nothing.</summary>
        private static Type WithWpfStandIn(Func<Type> action, params string[] names)
        {
            Assembly wpf = null;
            ResolveEventHandler resolve = (sender, e) =>
            {
                if (!names.Any(name => e.Name.StartsWith(name + ",", StringComparison.Ordinal)))
                {
                    return null;
                }

                if (wpf == null)
                {
                    var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Wpf"), AssemblyBuilderAccess.Run);
                    ModuleBuilder module = assembly.DefineDynamicModule("Wpf");
                    module.DefineType("System.Windows.Input.KeyEventArgs", TypeAttributes.Public, typeof(EventArgs)).CreateType();
                    EnumBuilder result = module.DefineEnum("System.Windows.MessageBoxResult", TypeAttributes.Public, typeof(int));
                    Type resultType = result.CreateType();
                    TypeBuilder messageBox = module.DefineType("System.Windows.MessageBox", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
                    ILGenerator show = messageBox.DefineMethod("Show", MethodAttributes.Public | MethodAttributes.Static, resultType, new[] { typeof(string), typeof(string) }).GetILGenerator();
                    show.Emit(OpCodes.Ldc_I4_0);
                    show.Emit(OpCodes.Ret);
                    messageBox.CreateType();
                    wpf = assembly;
                }

                return wpf;
            };

            AppDomain.CurrentDomain.AssemblyResolve += resolve;
            try
            {
                return action();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= resolve;
            }
        }
    }
}
