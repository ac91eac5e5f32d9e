/*
 * Helpers for a Tekla Structures model: they collect the identifiers of the objects selected in
 * the model, build a new selection from identifiers plus objects matched by a named filter, clear
 * the selection and look up identifiers by GUID. They also copy files from a temporary folder into
 * a target folder and delete a folder. One Model instance is created with the class and is used by
 * the filter queries and the GUID lookup. The file helpers work on paths only and do not touch the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures;



namespace InsertExportReferenceModels
{


   

    class Tools
    {
        /// <summary>
        /// Shared by SelectObjectsWithFilter and GetIdentifierByGuid.
        /// </summary>
        private readonly Tekla.Structures.Model.Model currentModel = new Tekla.Structures.Model.Model();

        /// <summary>
        /// Deletes the folder and everything under it. A null or empty path is ignored, and any
        /// failure is only traced, so the caller gets no signal that the folder remains.
        /// </summary>
        public void RemoveFolder(string tempPath)
        {
            if (String.IsNullOrEmpty(tempPath))
                return;

            try
            {
                Directory.Delete(tempPath, true);
            }
            catch
            {
                System.Diagnostics.Trace.Write("Remove Folder" + tempPath + "failed");
            }
        }

        /// <summary>
        /// Appends the identifiers of the objects currently selected in the model to the caller's
        /// list. It skips null entries and identifiers the list already Contains.
        /// </summary>
        public void AddSelected(ref List<Identifier> list)
        {
            var selectedObjects = new ModelObjectSelector().GetSelectedObjects();
            while (selectedObjects.MoveNext())
            {
                var selected = selectedObjects.Current;
                if (selected != null && !list.Contains(selected.Identifier))
                {
                    list.Add(selected.Identifier);
                }
            }
        }

        /// <summary>
        /// Copies each file directly inside tempPath into folder, overwriting files with the same
        /// name; subfolders are not read. When keepExsting is set and the target exists, the old
        /// file is first copied beside itself with its last-write time inserted before the
        /// extension as yyyyMMdd_HHmmss. For example, Plan.ifc gets a copy named Plan followed by
        /// eight date digits, an underscore, six time digits and .ifc. Names without extension of
        /// files that fail are added to failedList once, and the same list is returned.
        /// </summary>
        internal List<string> MoveFiles(string tempPath, string folder, bool keepExsting, List<string> failedList)
        {
            DirectoryInfo directory = new DirectoryInfo(tempPath);
            foreach (var file in directory.GetFiles())
            {
                var filename = folder + "\\" + file.Name;
                if (File.Exists(filename))
                {
                    try
                    {
                        if (keepExsting)
                        {
                            var old = new FileInfo(filename);
                            File.Copy(filename, old.Directory + "\\" + old.Name.Replace(old.Extension, string.Empty) +
                                                old.LastWriteTime.Year + string.Format("{0:00}", old.LastWriteTime.Month) + string.Format("{0:00}", old.LastWriteTime.Day) + "_" +
                                                string.Format("{0:00}", old.LastWriteTime.Hour) + string.Format("{0:00}", old.LastWriteTime.Minute) + string.Format("{0:00}", old.LastWriteTime.Second) + old.Extension);
                        }
                    }
                    catch (Exception err)
                    {
                        System.Diagnostics.Trace.Write("Copy of file" + filename + "failed" + err);
                    }
                }

                // This runs whether or not the file existed or was backed up, and replaces any
                // file with the same name. A file that cannot be copied puts its name in the
                // failed list, and the other files are still moved.
                try
                {
                    File.Copy(file.FullName, filename, true);
                }
                catch (Exception)
                {
                    var name = Path.GetFileNameWithoutExtension(file.Name);
                    if (!failedList.Contains(name)) failedList.Add(name);
                }
            }



            return failedList;
        }

        /// <summary>
        /// Builds a list from the non-null identifiers plus the filter matches. When nothing
        /// qualifies it returns false without calling the selector; otherwise it passes the list to
        /// Select and returns true.
        /// </summary>
        internal bool SelectObjects(IEnumerable<Identifier> list, string filter, ref string instanceGuid)
        {
            ArrayList objectsToSelectModelApi = new ArrayList();
            if (list != null)
            {
                foreach (Identifier id in list)
                {
                    if (id != null)
                    {
                        // Each identifier is wrapped in a Beam that carries only that identifier,
                        // which gives the selector a ModelObject to take. The real type of the
                        // object is not checked.
                        Beam myBeam = new Beam();
                        myBeam.Identifier = id;
                        objectsToSelectModelApi.Add(myBeam);
                    }
                }
            }

            // Get also the filtered objects.
            SelectObjectsWithFilter(ref objectsToSelectModelApi, filter, ref instanceGuid);
            if (objectsToSelectModelApi.Count == 0)
            {
                return false;
            }
            ModelObjectSelector modelObjectSelector = new ModelObjectSelector();
            modelObjectSelector.Select(objectsToSelectModelApi);
            return true;
        }

        /// <summary>
        /// Passing an empty list to Select clears the current model selection.
        /// </summary>
        internal void UnselectObjects()
        {
            ArrayList objectsToSelectModelApi = new ArrayList();
            ModelObjectSelector modelObjectSelector = new ModelObjectSelector();
            modelObjectSelector.Select(objectsToSelectModelApi);
        }

        /// <summary>
        /// Selects objects with filter.
        /// </summary>
        /// <param name="selectThese">Selected objects.</param>
        /// <param name="filter">Filter from filter expression manager.</param>
        /// <param name="previous">The selection filter expression previously used.</param>
        internal void SelectObjectsWithFilter(ref ArrayList selectThese, string filter, ref string previous)
        {
            // A null or empty filter adds nothing. Otherwise, objects of five types that match the
            // named filter are appended in this order: polybeams, beams, contour plates, breps and
            // bolt arrays.
            if (!String.IsNullOrEmpty(filter))
            {
                AddFiltered(currentModel.GetModelObjectSelector().GetFilteredObjectsWithType(ModelObject.ModelObjectEnum.POLYBEAM, filter), ref selectThese);
                AddFiltered(currentModel.GetModelObjectSelector().GetFilteredObjectsWithType(ModelObject.ModelObjectEnum.BEAM, filter), ref selectThese);
                AddFiltered(currentModel.GetModelObjectSelector().GetFilteredObjectsWithType(ModelObject.ModelObjectEnum.CONTOURPLATE, filter), ref selectThese);
                AddFiltered(currentModel.GetModelObjectSelector().GetFilteredObjectsWithType(ModelObject.ModelObjectEnum.BREP, filter), ref selectThese);
                AddFiltered(currentModel.GetModelObjectSelector().GetFilteredObjectsWithType(ModelObject.ModelObjectEnum.BOLT_ARRAY, filter), ref selectThese);
            }
        }

        /// <summary>
        /// Drains the enumerator and adds each non-null object that ArrayList.Contains does not
        /// already find in the list.
        /// </summary>
        private void AddFiltered(ModelObjectEnumerator objects, ref ArrayList selectThese)
        {
            while (objects.MoveNext())
            {
                var current = objects.Current;
                if (current != null)
                {
                    if (!selectThese.Contains(current))
                    {
                        selectThese.Add(current);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the model's identifier for the given GUID string.
        /// </summary>
        internal Identifier GetIdentifierByGuid(string guid) => currentModel.GetIdentifierByGUID(guid);
    }
}
