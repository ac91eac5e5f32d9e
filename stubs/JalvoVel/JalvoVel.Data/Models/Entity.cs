// Stands in for the cloud service's data model: what the to-do storage keeps and syncs: an identifier and the time of the last change.
using System;

namespace JalvoVel.Data.Models
{
    public class Entity
    {
        public string Identifier { get; set; }

        /// <summary>Set on each save; the newer record wins when syncing.</summary>
        public DateTimeOffset ModifiedOn { get; set; }
    }
}
