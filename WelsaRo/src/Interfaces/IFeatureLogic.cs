using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IfcModelCollaboration;

namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The logic of the connector that the view models and the to-do view services call.
    /// </summary>
    public interface IFeatureLogic
    {
        Models.FeatureData Data { get; }

        Task<bool> Login(string IdToken);

        Task Logout();

        Task<bool> AttachProject(IRemoteProject project);

        Task<bool> DetachProject();

        Task<IList<IRemoteProject>> GetProjectsList(string location);

        Task<IList<string>> GetRegionsList();

        Task<Tuple<IRemoteFile, Errors>> Export(IRemoteFolder folder, ExportVersionData exportVersionData, string basePointName, Fusion.Progress progress, bool pours = false, bool storeSettings = true);

        Task<IList<IRemoteFile>> GetFilesList(IRemoteFolder folder);

        Task<IList<ILocalFileVersion>> GetFileVersionsList(IRemoteFile file);

        Task DeleteFile(IRemoteFile file);

        bool DownloadFileVersion(ILocalFileVersion version, string folderName);

        ILocalFileVersion UploadFileVersion(string path, IRemoteFile file, IRemoteFolder folder);

        ILocalFileVersion UploadFile(string path, string fileName, IRemoteFolder folder, Guid referenceModelId);

        Task<IList<IRemoteFolder>> GetFoldersList(IRemoteFolder parentFolder);

        Task<IRemoteFolder> CreateFolder(IRemoteFolder parentFolder, string name);

        Task DeleteFolder(IRemoteFolder folder);

        Task DetachFolder(IRemoteFolder folder);

        Task AttachFolder(IRemoteFolder folder);

        Task<IList<IRemoteFolder>> GetAttachedFoldersList();

        Task<IList<Models.IReferenceModelInstance>> GetUnpublishedReferenceModelsList();

        Task ZoomToReferenceModel(IRemoteFile file);

        Task SelectReferenceModel(IRemoteFile file);

        Task<bool> InsertReferenceModel(ILocalFileVersion version, string folderName);

        Task<IList<bool>> GetReferenceModelInTeklaStructures(IEnumerable<ILocalFileVersion> versions);

        bool GetReferenceModelVersionInTeklaStructures(ILocalFileVersion version);

        Task PullAndPushTodos();

        Task<IRemoteFolder> GetToDoFileFolder(string folderName);

        bool ExportCheck(Tuple<IRemoteFile, Errors> exportResult);
    }
}
