/*
 * View model for an unpublished model: an id, a path and a name, all set once in the constructor.
 */
using Fusion;
using System;
using WelsaRo.Models;

namespace WelsaRo.UI
{
  internal sealed class UnpublishedModelViewModel : ViewModel
  {
    public UnpublishedModelViewModel(Guid id, string path, string name)
    {
      this.Id = id;
      this.Path = path;
      this.Name = name;
    }
    public Guid Id { get; private set; }

    public string Path { get; private set; }

    public string Name { get; private set; }
  }
}
