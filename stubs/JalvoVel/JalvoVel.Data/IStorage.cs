// Stands in for the cloud service's to-do data: a project's local to-do storage.
using System;
using JalvoVel.Data.Models;

namespace JalvoVel.Data
{
    public interface IStorage : IDisposable
    {
        string CurrentUserIdentifier { get; }

        EntitySet<ToDo> Todos { get; }

        EntitySet<Comment> Comments { get; }

        EntitySet<View> Views { get; }

        EntitySet<Attachment> Files { get; }

        ThumbnailSet Thumbnails { get; }
    }
}
