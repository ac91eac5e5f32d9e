// Stands in for the cloud service client: the folders, files, versions and alignments of a project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Handlers;
using System.Threading;
using System.Threading.Tasks;
using JalvoVel.Client.Models;

namespace JalvoVel.Client
{
    public interface IFilesClient
    {
        /// <summary>The folders and files directly in the folder; each file with its latest version.</summary>
        Task<IEnumerable<FolderItem>> GetFolderItemsAsync(string folderId);

        /// <summary>The versions of the file, the latest first.</summary>
        Task<IEnumerable<FolderItem>> GetFileVersionsAsync(string fileId);

        Task<FolderItem> CreateFolderAsync(string parentFolderId, string name);

        /// <summary>Deletes the folder with everything in it.</summary>
        Task DeleteFolderAsync(string folderId);

        /// <summary>Deletes a file (by its id) or one version (by the version id); a file loses its last version with it.</summary>
        Task DeleteFileAsync(string id);

        /// <summary>Stores the content as a new version of the folder's file of that name, or as a new file.</summary>
        Task<FolderItem> UploadFromFileAsync(string folderId, string path, string name, Action<HttpProgressEventArgs> progress, CancellationToken cancellationToken);

        /// <summary>The content of the version, from startPosition on when one is given.</summary>
        Task<Stream> DownloadAsync(string fileId, string versionId, long? startPosition, Action<HttpProgressEventArgs> progress, CancellationToken cancellationToken);

        /// <summary>The version's alignment; 404 when none was set.</summary>
        Task<Alignment> GetAlignmentAsync(string fileId, string versionId);

        Task<Alignment> SetAlignmentAsync(string fileId, Alignment alignment, string versionId);
    }
}
