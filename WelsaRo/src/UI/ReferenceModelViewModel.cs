/*
 * View models for a remote reference model and its local versions. ReferenceModelViewModel wraps a
 * remote file inside a folder view model and keeps an observable list of version view models. Each
 * version points back to its parent model and to a local file version. Both raise change
 * notifications when their Status is set.
 */
using System.Collections.ObjectModel;
using Fusion;
using WelsaRo.Interfaces;
using WelsaRo.Models;

namespace WelsaRo.UI
{
  internal sealed class ReferenceModelVersionViewModel : ViewModel
  {
    public ReferenceModelVersionViewModel(ReferenceModelViewModel model, ILocalFileVersion fileVersion)
    {
      this.Model = model;
      this.FileVersion = fileVersion;
    }

    public ReferenceModelViewModel Model { get; private set; }

    public ILocalFileVersion FileVersion { get; private set; }

    public string Name
    {
      get
      {
        // A new version has no display name. Otherwise the modified time, modifier and size are
        // joined with single spaces.
        return this.FileVersion.IsNewVersion? null : string.Format("{0} {1} {2}", FileVersion.File.Modified, FileVersion.File.ModifiedBy, FileVersion.File.Size);
      }
    }

    public string Path { get { return this.FileVersion.ContentPath; } }

    public ReferenceModelVersionStatus Status
    {
      get { return this.status; }
      set
      {
        // Name is announced on every Status assignment, even when the value does not change, so
        // bound views re-read it.
        this.RaisePropertyChanged("Name");
        this.SetValue(ref this.status, value, "Status");
      }
    }

    private ReferenceModelVersionStatus status = ReferenceModelVersionStatus.InTeklaStructures;
  }

  internal sealed class ReferenceModelViewModel : ViewModel
  {
    public ReferenceModelViewModel(FolderViewModel folderViewModel, IRemoteFile file)
    {
      this.FolderViewModel = folderViewModel;
      this.File = file;
      // Starts empty, and the collection object itself never changes.
      this.Versions = new ObservableCollection<ReferenceModelVersionViewModel>();
    }

    public FolderViewModel FolderViewModel { get; private set; }

    public IRemoteFile File { get; private set; }

    public string Name { get { return this.File.Name; } }

    public bool CanExport { get { return this.File.CanExport; } }

    public ObservableCollection<ReferenceModelVersionViewModel> Versions { get; private set; }
    
    public ReferenceModelStatus Status
    {
      get { return this.status; }
      set { this.SetValue(ref this.status, value, "Status"); }
    }

    private ReferenceModelStatus status;
  }
}
