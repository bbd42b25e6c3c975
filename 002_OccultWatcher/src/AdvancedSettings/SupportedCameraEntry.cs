/*
 * Wraps a VideoCameraData as a list entry. A null camera gives id -1, no help link and empty
 * display text, which is how EmptyEntry shows a blank choice.
 */
using OccultWatcher.WebQueries;

namespace OccultWatcher.AdvancedSettings
{
    /// <summary>
    /// A camera in the instrumental-magnitudes camera list; EmptyEntry stands for no camera.
    /// </summary>
    public class SupportedCameraEntry
    {
        public static readonly SupportedCameraEntry EmptyEntry = new SupportedCameraEntry(null);

        private readonly VideoCameraData m_Camera;

        public SupportedCameraEntry(VideoCameraData camera)
        {
            m_Camera = camera;
        }

        public int CameraId
        {
            // The id -1 marks any entry built with a null camera, so comparing ids treats
            // EmptyEntry and any other null-camera entry alike.
            get { return m_Camera != null ? m_Camera.CameraId : -1; }
        }

        public string HelpLink
        {
            get { return m_Camera != null ? m_Camera.HelpLink : null; }
        }

        public override string ToString()
        {
            return m_Camera != null ? m_Camera.DisplayName : string.Empty;
        }
    }
}
