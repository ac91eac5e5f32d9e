using System;
using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    /// <summary>
    /// A reference model in the host model: its id, active file, revision hash and placement.
    /// </summary>
    public interface IReferenceModelInstance
    {
        Guid Guid { get; }

        string Path { get; }

        string FileName { get; }

        string Hash { get; }

        IReferenceModelLocation Location { get; }

        double Scale { get; }
    }
}
