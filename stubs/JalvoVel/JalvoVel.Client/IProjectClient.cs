// Stands in for the cloud service client: the calls on one project.
using System.Threading.Tasks;
using JalvoVel.Client.Models;

namespace JalvoVel.Client
{
    public interface IProjectClient
    {
        IFilesClient Files { get; }

        /// <summary>The project; 404 when it does not exist, 403 when the user has no access.</summary>
        Task<Project> GetAsync();
    }
}
