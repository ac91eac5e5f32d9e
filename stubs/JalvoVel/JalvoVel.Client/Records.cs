// Stands in for the cloud service client: the JSON records the service folder holds.
using System;
using System.Collections.Generic;
using System.IO;
using JalvoVel.Client.Models;
using Newtonsoft.Json;

namespace JalvoVel.Client
{
    /// <summary>One entry of &lt;root&gt;/users.json.</summary>
    internal class UserRecord
    {
        public string Id { get; set; }

        /// <summary>The identity token that signs this user in.</summary>
        public string IdToken { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>When true every call of this user is answered 401 UNAUTHORIZED_LICENSE.</summary>
        public bool Unlicensed { get; set; }

        /// <summary>Seconds that an access token of this user is valid after its sign-in; 0: no end.</summary>
        public double AccessTokenLifetime { get; set; }
    }

    /// <summary>&lt;root&gt;/&lt;region&gt;/&lt;projectId&gt;/project.json.</summary>
    internal class ProjectRecord
    {
        public string Name { get; set; }

        /// <summary>Defaults to the project identifier.</summary>
        public string RootFolderIdentifier { get; set; }

        /// <summary>The user ids with access; null gives every user access.</summary>
        public List<string> Users { get; set; }
    }

    /// <summary>&lt;project&gt;/items/&lt;id&gt;.json: a folder or a file.</summary>
    internal class ItemRecord
    {
        public string Type { get; set; }

        public string Name { get; set; }

        public string ParentIdentifier { get; set; }

        public DateTimeOffset? CreatedOn { get; set; }

        public string CreatedBy { get; set; }
    }

    /// <summary>&lt;project&gt;/items/&lt;fileId&gt;/&lt;versionId&gt;.json, beside the version's content.</summary>
    internal class VersionRecord
    {
        public DateTimeOffset? CreatedOn { get; set; }

        public string ModifiedBy { get; set; }

        public Alignment Alignment { get; set; }
    }

    internal static class JsonFile
    {
        public static T Read<T>(string path) where T : class
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null;
        }

        public static void Write(string path, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }
}
