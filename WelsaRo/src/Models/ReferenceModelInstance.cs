using System;
using WelsaRo.Interfaces;

namespace WelsaRo.Models
{
    public class ReferenceModelInstance : IReferenceModelInstance
    {
        public Guid Guid { get; set; }

        public string Path { get; set; }

        public string FileName { get; set; }

        public string Hash { get; set; }

        public IReferenceModelLocation Location { get; set; }

        public double Scale { get; set; }
    }
}
