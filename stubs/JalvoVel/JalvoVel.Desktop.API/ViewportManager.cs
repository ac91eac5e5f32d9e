// Stand-in for the desktop viewer's API ViewportManager: reads and sets the camera of the viewer's 3D view.
using System.Threading.Tasks;

namespace JalvoVel.Desktop.API
{
    public class ViewportManager
    {
        private Camera camera = new Camera();

        /// <summary>A copy of the current camera.</summary>
        public Camera GetCamera() => camera.Copy();

        public Task SetCameraAsync(Camera newCamera)
        {
            camera = newCamera.Copy();
            return Task.CompletedTask;
        }
    }
}
