using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using WelsaRo.Interfaces;
using WelsaRo.Models;

namespace WelsaRo.Services
{
    /// <summary>
    /// Drives an external desktop application late-bound: its API assemblies are found through a
    /// registry install directory and loaded by reflection, and every call goes through dynamic
    /// objects, so nothing here compiles against that API. Each public method first runs
    /// JalvoVelDesktopServiceCheck, then CheckTcd to get the active project, and reports the
    /// outcome through a JalvoVelDesktopStatus out value.
    /// </summary>
    public class JalvoVelDesktopService : IJalvoVelDesktopService
    {
        #region Constants

        /// <summary>
        /// Assembly names that LoadLibraryTypes turns into DLL file names; TCDCLIENT is the simple
        /// type name searched for among the first assembly's types.
        /// </summary>
        private const string TCDAPI = "JalvoVel.Desktop.API";
        private const string TCDAPICOMMON = "JalvoVel.Desktop.API.Common";
        private const string TCDCLIENT = "JalvoVelDesktopClient";

        /// <summary>
        /// Compared with ToString() of projection enum values in both directions, so the match
        /// rests on the enum member's name text, not its numeric value.
        /// </summary>
        private const string Perspective = "Perspective";
        private const string PROJECTIONTYPE = "ProjectionType";
        private const string VECTOR3 = "Vector3";

        #endregion


        /// <summary>
        /// Types of the two loaded assemblies, searched by simple Name; null when the DLL was not
        /// found.
        /// </summary>
        private Type[] tcdAPI;
        private Type[] tcdAPICommon;
        /// <summary>
        /// Result of the last client.Connect(); CheckTcd retries the connection while this is
        /// false.
        /// </summary>
        private bool connected;
        /// <summary>
        /// A null client is the signal for JalvoVelDesktopServiceCheck to load the assemblies and
        /// build a new client.
        /// </summary>
        private dynamic client;

        /// <summary>
        /// Set to true once both assemblies load and never set back to false in this class.
        /// </summary>
        private bool installed;

        #region Methods

        public JalvoVelDesktopService()
        {
            // Probing in the constructor gives IsTcdInstalled a value before any other method is
            // called.
            JalvoVelDesktopServiceCheck();
        }

        public bool IsTcdInstalled()
        {
            return installed;
        }

        /// <summary>
        /// Adjust TCD view according to view given in parameters.
        /// </summary>
        /// <param name="view">View to be setted.</param>
        /// <param name="tcdStatus">Operation status.</param>
        /// <returns>Operation was succesful or not.</returns>
        public bool AdjustTcdView(View view, out JalvoVelDesktopStatus tcdStatus)
        {
            // Does work only while client is null, for example after CheckTcd dropped the client
            // because the connection failed.
            JalvoVelDesktopServiceCheck();

            // A null result means tcdStatus already holds the reason; it stays Default when
            // CheckTcd caught an exception it does not recognise.
            dynamic tcd = CheckTcd(out tcdStatus);

            if (tcd == null)
            {
                return false;
            }

            try
            {
                dynamic viewportManager = tcd.ViewportManager;
                dynamic cam = viewportManager.GetCamera();

                Camera tcView = view.Camera;

                dynamic direction = null;
                dynamic location = null;
                dynamic up = null;

                // The Vector3 type comes from the common assembly and is built through a
                // constructor taking X, Y and Z in that order; if no such type is found, all three
                // values stay null and are assigned as null.
                foreach (Type item in tcdAPICommon)
                {
                    if (item.Name == VECTOR3)
                    {
                        direction = Activator.CreateInstance(item, tcView.Direction.X, tcView.Direction.Y, tcView.Direction.Z);
                        location = Activator.CreateInstance(item, tcView.Location.X, tcView.Location.Y, tcView.Location.Z);
                        up = Activator.CreateInstance(item, tcView.Up.X, tcView.Up.Y, tcView.Up.Z);

                        break;
                    }
                }

                cam.Direction = direction;
                cam.Location = location;
                cam.Up = up;

                // Perspective gives idx 1 and any other name gives 0; Enum.GetValues returns
                // values sorted by their underlying value, so the mapping depends on that order in
                // the external enum.
                int idx = 0;

                if (tcView.ProjectionType.ToString() == Perspective)
                {
                    idx = 1;
                }

                dynamic projectionType = null;

                foreach (Type item in tcdAPICommon)
                {
                    if (item.Name == PROJECTIONTYPE)
                    {
                        projectionType = Enum.GetValues(item).GetValue(idx);

                        break;
                    }
                }

                cam.ProjectionType = projectionType;

                cam.ViewAngle = tcView.ViewAngle;
                cam.ViewScale = tcView.ViewScale;
                // The result of SetCameraAsync is not awaited, so success here means the request
                // was made, and errors it raises later do not reach the catch below.
                viewportManager.SetCameraAsync(cam);
            }
            catch
            {
                // Any failure in property access, reflection or dynamic binding is reported as
                // DataHandlingFailed.
                tcdStatus = JalvoVelDesktopStatus.DataHandlingFailed;
                return false;
            }

            // Success is reported as ProjectOpen, distinct from the Open value that CheckTcd sets.
            tcdStatus = JalvoVelDesktopStatus.ProjectOpen;
            return true;
        }

        /// <summary>
        /// Get active TCD view as TCConnect connector view object.
        /// </summary>
        /// <param name="tcdStatus">Operation status.</param>
        /// <returns>View object in TCConnect connector.</returns>
        public View GetTcdViewAsConnectorView(bool selected, out JalvoVelDesktopStatus tcdStatus)
        {
            JalvoVelDesktopServiceCheck();

            dynamic tcd = CheckTcd(out tcdStatus);

            if (tcd == null)
            {
                return null;
            }

            // Clip planes and markups start as empty lists; only Camera is filled from the
            // application.
            View view = new View();

            try
            {
                dynamic viewportManager = tcd.ViewportManager;
                dynamic cam = viewportManager.GetCamera();

                view.ClipPlanes = new List<ClipPlane>();
                view.Markups = new List<MarkupBase>();

                // Components are copied one at a time because the dynamic values belong to the
                // other assembly's types. ProjectionType starts as Orthogonal and switches only
                // when the name text equals Perspective, so any other projection name maps to
                // Orthogonal.
                Camera camera = new Camera
                {
                    Direction = new Vector3
                    {
                        X = cam.Direction.X,
                        Y = cam.Direction.Y,
                        Z = cam.Direction.Z
                    },
                    Location = new Vector3
                    {
                        X = cam.Location.X,
                        Y = cam.Location.Y,
                        Z = cam.Location.Z
                    },
                    ProjectionType = ProjectionType.Orthogonal
                };

                if (cam.ProjectionType.ToString() == Perspective)
                {
                    camera.ProjectionType = ProjectionType.Perspective;
                }

                camera.Up = new Vector3
                {
                    X = cam.Up.X,
                    Y = cam.Up.Y,
                    Z = cam.Up.Z
                };

                camera.ViewAngle = cam.ViewAngle;
                camera.ViewScale = cam.ViewScale;

                view.Camera = camera;
            }
            catch (Exception)
            {
                tcdStatus = JalvoVelDesktopStatus.DataHandlingFailed;
                return null;
            }

            tcdStatus = JalvoVelDesktopStatus.ProjectOpen;

            return view;
        }

        /// <summary>
        /// Resolves the identifiers to model objects, clears the current selection, then selects
        /// the resolved objects.
        /// </summary>
        public bool SelectObjects(List<string> modelObjectIdentifiers, out JalvoVelDesktopStatus tcdStatus)
        {
            JalvoVelDesktopServiceCheck();

            dynamic tcd = CheckTcd(out tcdStatus);

            if (tcd == null)
            {
                return false;
            }

            try
            {
                dynamic modelObjectManager = tcd.ModelObjectManager;

                dynamic modelFilter = null;

                foreach (Type item in tcdAPI)
                {
                    if (item.Name == "ModelObjectIdentifierFilter")
                    {
                        // The filter is built from the identifier list, with false as its second
                        // constructor argument.
                        modelFilter = Activator.CreateInstance(item, modelObjectIdentifiers, false);

                        break;
                    }
                }

                dynamic mode = null;

                foreach (Type item in tcdAPICommon)
                {
                    if (item.Name == "ObjectSelectionMode")
                    {
                        // Takes the value at position 2 of the sorted enum values; if the enum has
                        // fewer than three values, GetValue throws and the catch reports
                        // DataHandlingFailed.
                        mode =Enum.GetValues(item).GetValue(2); 

                        break;
                    }
                }

                Type modelObjectManagerType = modelObjectManager.GetType();

                MethodInfo method = null;

                foreach (MethodInfo item in modelObjectManagerType.GetMethods().ToList())
                {
                    // Picks the GetModelObjects overload that takes the filter and the mode, wherever
                    // it stands in the reflected list.
                    if (item.Name == "GetModelObjects" && item.GetParameters().Length == 2)
                    {
                        method = item;
                        break;
                    }
                }

                object[] parameters = new object[] { modelFilter, mode };

                // If no two-parameter GetModelObjects was found, method is null and Invoke throws,
                // which the catch turns into DataHandlingFailed.
                dynamic modelObjects = method.Invoke(modelObjectManager, parameters);

                method = modelObjectManagerType.GetMethod("SetSelected");

                // SetSelected is called twice: first with false and null, then with true and the
                // objects found. Swapping the two calls would leave the false call as the last
                // one.
                parameters = new object[] { false, null };

                method.Invoke(modelObjectManager, parameters);

                parameters = new object[] { true, modelObjects };

                method.Invoke(modelObjectManager, parameters);
            }
            catch
            {
                tcdStatus = JalvoVelDesktopStatus.DataHandlingFailed;
                return false;
            }

            tcdStatus = JalvoVelDesktopStatus.ProjectOpen;

            return true;
        }

        /// <summary>
        /// The list is created before any check, so on every failure path callers get an empty list
        /// rather than null.
        /// </summary>
        public bool GetSelectedObjects(out List<string> modelObjectIdentifiers, out JalvoVelDesktopStatus tcdStatus)
        {
            JalvoVelDesktopServiceCheck();

            modelObjectIdentifiers = new List<string>();

            dynamic tcd = CheckTcd(out tcdStatus);

            if (tcd == null)
            {
                return false;
            }

            try
            {
                dynamic modelObjectManager = tcd.ModelObjectManager;

                dynamic modelFilter = null;

                foreach (Type item in tcdAPI)
                {
                    if (item.Name == "SelectionFilter")
                    {
                        // Built with a single true argument.
                        modelFilter = Activator.CreateInstance(item, true);
                        break;
                    }
                }

                dynamic mode = null;

                foreach (Type item in tcdAPICommon)
                {
                    if (item.Name == "ObjectSelectionMode")
                    {
                        mode = Enum.GetValues(item).GetValue(2);
                        break;
                    }
                }

                Type modelObjectManagerType = modelObjectManager.GetType();

                MethodInfo method = null;

                foreach (MethodInfo item in modelObjectManagerType.GetMethods().ToList())
                {
                    if (item.Name == "GetModelObjects" && item.GetParameters().Length == 2)
                    {
                        method = item;
                        break;
                    }
                }

                object[] parameters = new object[] { modelFilter, mode };

                dynamic modelObjects = method.Invoke(modelObjectManager, parameters);

                // The cast to the non-generic IEnumerable lets foreach walk the dynamic result;
                // identifiers are added in enumeration order, and if an item fails partway, the
                // entries already added stay in the list while the method returns false.
                foreach (dynamic item in (System.Collections.IEnumerable)modelObjects)
                {
                    modelObjectIdentifiers.Add(item.Identifier);
                }

            }
            catch
            {
                tcdStatus = JalvoVelDesktopStatus.DataHandlingFailed;
                return false;
            }

            tcdStatus = JalvoVelDesktopStatus.ProjectOpen;

            return true;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Loads both assemblies, marks the product as installed, creates the client from the type
        /// named TCDCLIENT and connects it.
        /// </summary>
        private void JalvoVelDesktopServiceCheck()
        {
            if (client == null)
            {
                tcdAPI = LoadLibraryTypes(TCDAPI);
                tcdAPICommon = LoadLibraryTypes(TCDAPICOMMON);

                // Both assemblies must load; otherwise client stays null, so the next call probes
                // the registry and disk again.
                if (tcdAPI != null && tcdAPICommon != null)
                {
                    installed = true;

                    foreach (Type item in tcdAPI)
                    {
                        if (item.Name == TCDCLIENT)
                        {
                            client = Activator.CreateInstance(item);
                            break;
                        }
                    }

                    connected = client.Connect();
                }

            }
        }

        /// <summary>
        /// Checks in this order: installation, then one reconnect attempt, then the active project.
        /// </summary>
        private dynamic CheckTcd(out JalvoVelDesktopStatus tcdStatus)
        {
            tcdStatus = JalvoVelDesktopStatus.Default;

            if (!installed)
            {
                tcdStatus = JalvoVelDesktopStatus.NotInstalled;
                return null;
            }

            if (!connected)
            {
                connected = client.Connect();
            }

            if (!connected)
            {
                tcdStatus = JalvoVelDesktopStatus.NotOpen;
                // Dropping the client makes the next JalvoVelDesktopServiceCheck reload both
                // assemblies and create a new client.
                client = null;
                return null;
            }

            try
            {
                dynamic projectManager = client.ProjectManager;
                dynamic tcd = projectManager.GetActiveProject();

                if (tcd == null)
                {
                    tcdStatus = JalvoVelDesktopStatus.ProjectNotOpen;
                    return null;
                }

                tcdStatus = JalvoVelDesktopStatus.Open;

                return tcd;
            }
            catch (Exception ex)
            {
                // The match is on the exception message text; any other exception keeps the
                // client, leaves the status Default and returns null.
                if (ex.Message.Contains("The connection could not be established."))
                {
                    tcdStatus = JalvoVelDesktopStatus.NotOpen;
                    client = null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every type in the named assembly from the install directory, or null when the
        /// registry value or the file is missing.
        /// </summary>
        private Type[] LoadLibraryTypes(string assemblyName)
        {
           
                // Read from the 64-bit view of HKEY_LOCAL_MACHINE whatever the bitness of the
                // current process.
                string keyName = "SOFTWARE\\Brimeto\\JalvoVel\\Installer";
                string value = "InstallDir";
                // For example, "JalvoVel.Desktop.API" becomes "JalvoVel.Desktop.API.dll".
                string file = new AssemblyName(assemblyName).Name + ".dll";
                string installDir = "";

                using (Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.RegistryKey.OpenBaseKey(
                    Microsoft.Win32.RegistryHive.LocalMachine,
                    Microsoft.Win32.RegistryView.Registry64))
                using (Microsoft.Win32.RegistryKey installerKey = localKey.OpenSubKey(keyName))
                {
                    if (installerKey != null && installerKey.GetValue(value) != null)
                    {
                        installDir = installerKey.GetValue(value).ToString();
                    }
                }

                if (installDir != null && !string.IsNullOrEmpty(installDir))
                {
                    // The only candidate folder is the install directory itself, so for an install
                    // directory of C:\X the path checked is C:\X\JalvoVel.Desktop.API.dll.
                    string[] subDirectories = {""};
                    foreach( var subDirectory in subDirectories)
                    {
                        string filePath = $"{installDir}{subDirectory}\\{file}";
                        if (File.Exists(filePath))
                        {
                            return Assembly.LoadFrom(filePath).GetTypes();
                        }
                    }
                }

                return null;
        }

        #endregion
    }
}
