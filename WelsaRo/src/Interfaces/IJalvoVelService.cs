using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Fusion;

namespace WelsaRo.Interfaces
{
    /// <summary>
    /// The cloud service: sign-in, regions and projects, folders, files, versions, alignments and
    /// the to-do storage of a project.
    /// </summary>
    public interface IJalvoVelService
    {
        Task<bool> Login(string idToken);

        Task Logout();

        Task<IEnumerable<string>> GetRegions();

        Task<IEnumerable<IRemoteProject>> GetProjects(string location);

        Task<Tuple<IRemoteProject, int>> GetProject(string location, string projectId);

        void DeleteFile(IRemoteProject project, IRemoteFile file);

        Task<IRemoteFile> Upload(string path, IRemoteProject project, IRemoteFolder folder, string fileName, Progress progress = null);

        void DownloadVersion(IRemoteProject project, string fileName, string fileId, string version, long size, Stream stream, Progress progress = null);

        IEnumerable<ILocalFileVersion> GetFileVersionsList(IRemoteProject project, IRemoteFile file);

        IEnumerable<IRemoteFolder> GetFolders(IRemoteProject project, IRemoteFolder parentFolder);

        void DeleteFolder(IRemoteProject project, IRemoteFolder folder);

        IRemoteFolder CreateFolder(IRemoteProject project, IRemoteFolder parentFolder, string name);

        IEnumerable<IRemoteFile> GetFiles(IRemoteProject project, IRemoteFolder folder);

        IReferenceModelAlignment GetAlignment(IRemoteProject project, string fileId, string versionId);

        void SetAlignment(IRemoteProject project, string fileId, string versionId, IReferenceModelAlignment referenceModelAlignment);

        Task PullTodos(IRemoteProject project);

        Task PullAndPushTodos(IRemoteProject project);

        IRemoteFolder GetToDoFileFolder(IRemoteProject project, string folderName);

        string GetLocalStorage(string projectId);
    }
}
