using System;
using System.Collections.Generic;
using WelsaRo.Models;
using WelsaRo.Services;

namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The host model: reference models, the project binding, views, selection, markups and the
    /// work plane.
    /// </summary>
    public interface ITeklaStructuresService
    {
        List<string> SupportedReferenceModelExtensions { get; }

        string CurrentModelAttributesFolderPath { get; }

        bool IsModelOpen { get; }

        bool Connected { get; }

        string CurrentModelPath { get; }

        string StandardFileExtension { get; }

        bool IsImperial();

        IEnumerable<IReferenceModelInstance> GetReferenceModelInstances();

        bool ChangeReferenceModelPath(Guid referenceModelGuid, string newPath);

        bool IsRevisionInTeklaStructures(Guid referenceModelGuid, string hash);

        Guid InsertReferenceModel(IReferenceModelLocation location, double scale, string path, string folderName);

        IReferenceModelInstance GetReferenceModelByGuid(Guid guid);

        bool SetJalvoVelProjectBoundToCurrentModel(ProjectData projectData);

        byte[] GetScreenshotImageBytes(string text);

        ProjectData GetJalvoVelProjectBoundToCurrentModel();

        void RegisterModelEventActions(Action loaded, Action closed, Action changedEvent);

        Tekla.Structures.Model.BasePoint GetBasePoint(string folderName);

        void SelectModelInTeklaStructures(Guid referenceModelGuid);

        bool RemoveInstanceFromTeklaStructuresModel(Guid referenceModelGuid);

        void BringModelToViewInTeklaStructures(Guid referenceModelGuid);

        List<string> GetSelectedObjects(out List<Guid> selectedGuids, out bool pours);

        View GetSelectedView(BasePoint basePoint);

        IReferenceModelAlignment GetReferenceModelAlignment(IReferenceModelInstance instance, string folderName);

        string GetAbsolutePath(string inputPath);

        BasePoint GetCurrentBasePoint();

        void SelectObjectsInTS(List<string> objects);

        int SelectModelItems(List<Guid> guids);

        void WriteToMessageBar(string text);

        void UpdateSelectedViews(View view, ISettings settings);

        void RemoveAllClipPlanes();

        List<string> GetStandardFileNames();

        void RemoveAllMarkups();

        void AddMarkup(MarkupTypes markupTypes, MarkupStorage markupStorage, ISettings settings, object parameter);

        IDisposable SwitchWorkplaneTo(IReferenceModelAlignment alignment, bool reDrawViews = false);

        bool TcdInteroperability();
    }
}
