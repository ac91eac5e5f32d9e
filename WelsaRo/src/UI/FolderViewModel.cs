/*
 * Wraps a remote folder for binding and keeps its reference-model view models in a private list.
 * That list is exposed through an ItemsSource built over a Name-ordered query of it. Add, Remove
 * and Clear each change the list and then call Refresh so the bound source picks up the change.
 */
using Fusion;
using System.Collections.Generic;
using System.Linq;
using WelsaRo.Interfaces;

namespace WelsaRo.UI
{
  internal sealed class FolderViewModel: BindingSource
  {
    private readonly List<ReferenceModelViewModel> referenceModels = new List<ReferenceModelViewModel>();
    public FolderViewModel(IRemoteFolder folder)
    {
      this.Folder = folder;
      // OrderBy is deferred, so the Name ordering applies to whatever the list holds each time the
      // query is enumerated, not only to its contents at construction.
      this.ReferenceModels = new ItemsSource<ReferenceModelViewModel>(this.referenceModels.OrderBy((ReferenceModelViewModel r) => r.Name));
    }

    public string Name 
      => this.Folder.Name;

    public IRemoteFolder Folder { get; private set; }

    public ItemsSource<ReferenceModelViewModel> ReferenceModels { get; private set; }

    public void Add(ReferenceModelViewModel referenceModelViewModel)
    {
      this.referenceModels.Add(referenceModelViewModel);
      this.ReferenceModels.Refresh();
    }

    public void Remove(ReferenceModelViewModel referenceModelViewModel)
    {
      this.referenceModels.Remove(referenceModelViewModel);
      this.ReferenceModels.Refresh();
    }

    public void Clear()
    {
      this.referenceModels.Clear();
      this.ReferenceModels.Refresh();
    }
  }
}
