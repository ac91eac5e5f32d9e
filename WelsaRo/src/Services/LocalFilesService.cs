namespace WelsaRo.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading;
    using WelsaRo.Interfaces;
    using WelsaRo.Models;
    using Newtonsoft.Json;

    public class LocalFilesService
    {
        private string referenceModelPath = null;

        /// <summary>
        /// Writes the content path into the given file and renames it with a .dat extension.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="contentPath"></param>
        /// <returns></returns>
        public string StoreContentPath(string path, string contentPath)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            if (string.IsNullOrEmpty(contentPath))
            {
                throw new ArgumentNullException("contentPath");
            }

            if (!File.Exists(path))
            {
                throw new FileNotFoundException("path");
            }

            // After this call the original file no longer exists. Only "path.dat" remains, holding
            // the content path as its text.
            string newPath = path + ".dat";
            File.WriteAllText(path, contentPath);

            // File.Move throws if the destination already exists, so an earlier .dat for the same
            // path has to go first.
            if (File.Exists(newPath))
            {
                TryDelete(newPath);
            }
            File.Move(path, newPath);
            return newPath;
        }

        /// <summary>
        /// Reads the content path stored in the given file, or null if the file does not exist.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string LoadContentPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }

            return null;
        }

        /// <summary>
        /// Iteratively tries to delete a file, if success returns, if it fails waits some time and  tries again for the number of times.
        /// </summary>
        /// <param name="fileName">full path and filename of the file </param>
        public virtual void TryDelete(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // At most 10 attempts with 9 pauses of one second between them, so a locked file can
            // block the caller for about 9 seconds before the last exception is rethrown.
            int msSleep = 1000;
            int retryCount = 10;
            while (true)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                    // The counter is decremented before the test, so the tenth failure rethrows
                    // instead of sleeping again.
                    if (--retryCount == 0)
                    {
                        throw;
                    }
                    Thread.Sleep(msSleep);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Initialize model path and create the hidden connect folder inside it.
        /// </summary>
        /// <param name="modelPath"></param>
        public virtual void InitializeModelPath(string modelPath)
        {
            if (string.IsNullOrEmpty(modelPath))
            {
                throw new ArgumentNullException("modelPath");
            }

            if (!Directory.Exists(modelPath))
            {
                throw new DirectoryNotFoundException(modelPath);
            }

            // InitializeModelPath must run before any other member that uses this path, because
            // Path.Combine throws on the null value held until then.
            this.referenceModelPath = Path.Combine(modelPath, "TConnect");

            if (!Directory.Exists(this.referenceModelPath))
            {
                DirectoryInfo tconnectFolder = new DirectoryInfo(this.referenceModelPath);

                tconnectFolder.Create();
                tconnectFolder.Attributes = tconnectFolder.Attributes | FileAttributes.Hidden;
            }
        }

        /// <summary>
        /// creates the path where the metadata should be stored for the file version
        /// </summary>
        /// <param name="fileVersion">Alias our local model of  the FileVersion class in Connect API</param>
        /// <returns></returns>
        public virtual string GetMetadataPath(ILocalFileVersion fileVersion)
        {
            if (fileVersion == null)
            {
                throw new ArgumentNullException("fileVersion");
            }

            string path = Path.Combine(referenceModelPath, fileVersion.File.Id, fileVersion.File.Version, fileVersion.File.Name) + ".dat";

            return EnsureWithin(referenceModelPath, path);
        }

        /// <summary>
        ///  complete the download of a file and its version
        /// </summary>
        /// <param name="file">The remote file</param>
        /// <param name="version">Version of the file to download</param>
        /// <param name="download">An action to store in the right stream the content of the file</param>
        /// <returns>returns the path where the file was stored</returns>
        public virtual string CompleteVersionDownload(IRemoteFile file, string version, Action<Stream> download)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            if (download == null)
            {
                throw new ArgumentNullException("download");
            }

            string directory = GetDirectory(file, version);
            string path = EnsureWithin(directory, Path.Combine(directory, file.Name));

            try
            {
                // If the download action throws, the partly written file is removed and the
                // exception is passed on, so no truncated version is left in the version folder. An
                // earlier file at the path is cut to the downloaded length.
                using (FileStream fileStream = File.Create(path))
                {
                    download(fileStream);
                }
            }
            catch
            {
                if (File.Exists(path))
                {
                    TryDelete(path);
                }

                throw;
            }

            return path;
        }

        /// <summary>
        /// This method will copy the original IFC file from the selected place to the connect folder in model path. it doesnt matter that it is a bundle or a normal IFC. 
        /// </summary>
        /// <param name="file">Remote file holding all the basic information of the chosen IFC model file.</param>
        /// <param name="path">Full path file of the chosen model file.</param>
        /// <returns>return a string with the complete path of the uploaded IFC file into the Connect folder</returns>
        public virtual string CompleteVersionUpload(IRemoteFile file, string path)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            string versionDirectory = GetDirectory(file, file.Version);
            string unzippedPath = EnsureWithin(versionDirectory, Path.Combine(versionDirectory, file.Name));

            // File.Copy without overwrite throws when the target exists, so an earlier copy of
            // this version is deleted first.
            if (File.Exists(unzippedPath))
            {
                TryDelete(unzippedPath);
            }

            // Copy the uploaded file into the connect folder
            File.Copy(path, unzippedPath);

            return unzippedPath;
        }

        /// <summary>
        ///  Set referenceModelId.local (and delete existing .local) in the folder where this file is
        /// </summary>
        /// <param name="file"></param>
        /// <param name="referenceModelFileId"></param>
        public virtual void SetReferenceModelId(IRemoteFile file, Guid referenceModelFileId)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            string directory = this.GetDirectory(file);

            // Only one .local marker is kept per file folder. GetReferenceModelId relies on that,
            // since it reads just the first one it finds.
            foreach (string oldFileName in Directory.GetFiles(directory, "*.local"))
            {
                this.TryDelete(oldFileName);
            }

            // The "n" format gives 32 hex digits with no hyphens. Guid.Parse in
            // GetReferenceModelId reads that form back from the file name.
            string fileName = Path.Combine(directory, referenceModelFileId.ToString("n") + ".local");
            if (File.Exists(fileName))
            {
                this.TryDelete(fileName);
            }

            File.WriteAllText(fileName, referenceModelFileId.ToString("n"));
        }

        /// <summary>
        /// Remove the .local id file and all version folders stored for the file
        /// </summary>
        public virtual void RemoveReferenceModelId(IRemoteFile file, Guid referenceModelFileId)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            string directory = this.GetDirectory(file);
            string fileName = Path.Combine(directory, referenceModelFileId.ToString("n") + ".local");
            if (File.Exists(fileName))
            {
                this.TryDelete(fileName);
            }
            // Every version folder under the file is deleted, whichever reference model id was
            // passed in.
            foreach (string dir in Directory.GetDirectories(directory))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Retrives the current reference model Id for file IRemoteFile, from the connect folder 
        /// </summary>
        /// <param name="file">The remote file</param>
        /// <returns></returns>
        public virtual Guid GetReferenceModelId(IRemoteFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            // Returns Guid.Empty when the folder holds no .local marker. The folder itself is
            // created if it is missing.
            string[] idFiles = Directory.GetFiles(this.GetDirectory(file), "*.local");

            for (int i = 0; i < idFiles.Length; i++)
            {
                return Guid.Parse(Path.GetFileNameWithoutExtension(idFiles[i]));
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Pick the reference models instances that are not published in the model, ie there is not data in the connect folder for those ones
        /// </summary>
        /// <param name="referenceModels">The current list of reference Model Instances in the model</param>
        /// <returns>The list of referenceModelInstances not published in the model</returns>
        public virtual IEnumerable<IReferenceModelInstance> GetUnpublishedReferenceModels(IEnumerable<IReferenceModelInstance> referenceModels)
        {
            if (referenceModels == null)
            {
                throw new ArgumentNullException("referenceModels");
            }

            // Markers are searched in every file folder, so a reference model counts as published
            // if any file carries its id. The query is deferred and reads the disk only when the
            // result is enumerated.
            IEnumerable<string> availableReferenceModelIds = Directory.GetFiles(referenceModelPath, "*.local", SearchOption.AllDirectories).Select(f => Path.GetFileNameWithoutExtension(f));

            IEnumerable<string> referenceModelIds = referenceModels.Select(r => r.Guid.ToString("n"));

            IEnumerable<string> unpublishedIds = referenceModelIds.Except(availableReferenceModelIds);

            // Input order and any duplicates in the input are kept.
            return referenceModels.Where(r => unpublishedIds.Contains(r.Guid.ToString("n")));
        }

        /// <summary>
        /// Check whether the file version of the referenced file has been changed, by checking its reference model instance hash.
        /// </summary>
        /// <param name="file">The remote file</param>
        /// <param name="referenceModelInstance">The reference model instance to check.</param>
        /// <returns>true if the reference model instance contained in the file version is different to the one currently in memory.</returns>
        public virtual bool IsNewReferenceModelInstanceVersion(IRemoteFile file, IReferenceModelInstance referenceModelInstance)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (referenceModelInstance == null)
            {
                throw new ArgumentNullException("referenceModelInstance");
            }

            // Stays true when there are no version folders. It becomes false as soon as any
            // version folder's stored content path, reduced to its bare file name without
            // extension, equals the instance hash.
            bool isNewVersion = true;

            foreach (string dir in Directory.GetDirectories(this.GetDirectory(file)))
            {
                string fileName = EnsureWithin(dir, Path.Combine(dir, file.Name) + ".dat");

                if (!File.Exists(fileName))
                {
                    // Every version folder must hold a "<name>.dat" written by StoreContentPath. A
                    // folder without one makes the whole check throw.
                    throw new FileNotFoundException(fileName);
                }

                string version = Path.GetFileNameWithoutExtension(File.ReadAllText(fileName));

                string hash = referenceModelInstance.Hash;

                isNewVersion &= !version.Equals(hash);
            }

            return isNewVersion;
        }

        /// <summary>
        /// Attach the folder to the connect folder.
        /// </summary>
        /// <param name="folder">The remote folder.</param>
        public virtual void AttachFolder(IRemoteFolder folder)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            List<IRemoteFolder> attachedFolders = this.GetAttachedFolders().ToList();

            // Folders are matched by Id, so attaching the same folder twice leaves a single
            // "<Id>.folder" file. The list itself is only used for this lookup and is never saved.
            if (!attachedFolders.Any(f => f.Id == folder.Id))
            {
                attachedFolders.Add(folder);

                string fileName = EnsureWithin(this.referenceModelPath, Path.Combine(this.referenceModelPath, string.Format("{0}.folder", folder.Id)));

                if (File.Exists(fileName))
                {
                    this.TryDelete(fileName);
                }

                // Store in JSON
                File.WriteAllText(fileName, JsonConvert.SerializeObject(folder));
            }
        }

        /// <summary>
        /// Detach the folder from the connect folder.
        /// </summary>
        /// <param name="folder">The remote folder.</param>
        public virtual void DetachFolder(IRemoteFolder folder)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            List<IRemoteFolder> attachedFolders = this.GetAttachedFolders().ToList();

            // SingleOrDefault throws if two attached entries share an Id.
            IRemoteFolder remoteFolder = attachedFolders.SingleOrDefault(f => f.Id == folder.Id);

            if (remoteFolder != null)
            {
                attachedFolders.Remove(remoteFolder);

                string fileName = EnsureWithin(this.referenceModelPath, Path.Combine(this.referenceModelPath, string.Format("{0}.folder", folder.Id)));

                if (File.Exists(fileName))
                {
                    this.TryDelete(fileName);
                }
            }
        }

        /// <summary>
        /// Returns the list of attached folders.
        /// </summary>
        /// <returns>The attached folders.</returns>
        public virtual IEnumerable<IRemoteFolder> GetAttachedFolders()
        {
            // This is an iterator, so files are read lazily on each enumeration. A malformed
            // .folder file throws only when it is reached.
            foreach (string fileName in Directory.GetFiles(this.referenceModelPath, "*.folder"))
            {
                RemoteFolder folder = new RemoteFolder();
                folder = JsonConvert.DeserializeAnonymousType(File.ReadAllText(fileName), folder);

                yield return folder;
            }
        }

        /// <summary>
        /// Removes all folder attachments.
        /// </summary>
        public virtual void RemoveFolders()
        {
            foreach (string fileName in Directory.GetFiles(this.referenceModelPath, "*.folder"))
            {
                this.TryDelete(fileName);
            }
        }

        public virtual string DecompressZip(string path, string filename)
        {
            // Extraction happens only when the stored path is a zip but the expected file name is
            // not. Otherwise the path is returned unchanged.
            if (path.ToLowerInvariant().EndsWith("zip") && !filename.ToLowerInvariant().EndsWith("zip"))
            {
                using (ZipArchive zipArchive = ZipFile.OpenRead(path))
                {
                    // Only the first entry of the archive is extracted. Any other entries are
                    // ignored.
                    ZipArchiveEntry entry = zipArchive.Entries.FirstOrDefault();

                    if (entry != null)
                    {
                        // The target is the temp folder plus the zip's name without its extension.
                        // For example, "C:\d\model.ifc.zip" gives "%TEMP%\model.ifc".
                        path = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(path));

                        // ExtractToFile without overwrite throws if the target exists, so a
                        // leftover from an earlier extraction is deleted first.
                        if (File.Exists(path))
                        {
                            this.TryDelete(path);
                        }

                        entry.ExtractToFile(path);
                    }
                }
            }

            return path;
        }

        private string GetDirectory(IRemoteFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            string path = EnsureWithin(this.referenceModelPath, Path.Combine(this.referenceModelPath, file.Id));
            // Directory.CreateDirectory does nothing when the folder already exists, so repeated
            // calls are harmless.
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        private string GetDirectory(IRemoteFile file, string version)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            //TConnect/$fileID/$version/
            string fileDirectory = GetDirectory(file);
            string path = EnsureWithin(fileDirectory, Path.Combine(fileDirectory, version));

            if (!File.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// Every path built from remote ids, versions or names goes through here, so none can point
        /// outside the base folder. A separator is added to the base before comparing, so a sibling
        /// such as "C:\m\TConnectX\a" fails against base "C:\m\TConnect" even though the plain
        /// strings share a prefix. The comparison ignores case, and the path is returned as given
        /// rather than in its full form.
        /// </summary>
        private static string EnsureWithin(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);

            // Base "C:\m\TConnect" becomes "C:\m\TConnect\". Then "C:\m\TConnect\f1\..\..\x"
            // resolves to "C:\m\x" and is rejected.
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The path must stay inside " + baseFolder + ".", "path");
            }

            return path;
        }

        /// <summary>
        /// Returns whether both the metadata file and the content file exist.
        /// </summary>
        /// <param name="metadataPath">Path of the metadata file.</param>
        /// <param name="contentPath">Path of the content file.</param>
        public bool Exist(string metadataPath, string contentPath)
        {
            return File.Exists(metadataPath) && File.Exists(contentPath);
        }
    }
}
