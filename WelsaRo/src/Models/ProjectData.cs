namespace WelsaRo.Models
{
    /// <summary>
    /// The cloud project bound to the model: its id and region.
    /// </summary>
    public class ProjectData
    {
        public ProjectData(string id, string location)
        {
            Id = id;
            Location = location;
        }

        public string Id { get; private set; }

        public string Location { get; private set; }
    }
}
