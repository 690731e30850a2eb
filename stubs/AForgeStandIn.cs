// Stand-in for the AForge.NET camera libraries (AForge.Video, AForge.Video.DirectShow,
// AForge.Controls), which are not served here. It has only the members AlterUser calls and lists
// one stand-in camera whose frame is a blank image of the chosen resolution.
namespace AForge.Video
{
    using System.Drawing;

    /// <summary>
    /// A source of video frames.
    /// </summary>
    public interface IVideoSource
    {
        /// <summary>
        /// The current frame.
        /// </summary>
        Bitmap GetFrame();
    }
}

namespace AForge.Video.DirectShow
{
    using System.Collections.Generic;
    using System.Drawing;
    using AForge.Video;

    public enum FilterCategory
    {
        VideoInputDevice
    }

    /// <summary>
    /// One capture device: display name and moniker.
    /// </summary>
    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; }

        public string MonikerString { get; }
    }

    /// <summary>
    /// The devices of a category: always the one stand-in camera.
    /// </summary>
    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(FilterCategory category)
        {
            Add(new FilterInfo("Stand-in Camera", "stand-in-camera"));
        }
    }

    /// <summary>
    /// One frame size the device can deliver.
    /// </summary>
    public class VideoCapabilities
    {
        public VideoCapabilities(int width, int height)
        {
            FrameSize = new Size(width, height);
        }

        public Size FrameSize { get; }
    }

    /// <summary>
    /// The stand-in camera: its frame is a blank image of VideoResolution's size.
    /// </summary>
    public class VideoCaptureDevice : IVideoSource
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
            VideoCapabilities = new[] { new VideoCapabilities(640, 480), new VideoCapabilities(320, 240) };
            VideoResolution = VideoCapabilities[0];
        }

        public VideoCapabilities[] VideoCapabilities { get; }

        public VideoCapabilities VideoResolution { get; set; }

        public Bitmap GetFrame()
        {
            Bitmap frame = new Bitmap(VideoResolution.FrameSize.Width, VideoResolution.FrameSize.Height);
            using (Graphics g = Graphics.FromImage(frame))
            {
                g.Clear(Color.Gray);
            }
            return frame;
        }
    }
}

namespace AForge.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using AForge.Video;

    /// <summary>
    /// Shows the frame of its video source while started.
    /// </summary>
    public class VideoSourcePlayer : Control
    {
        private Bitmap currentFrame;

        public IVideoSource VideoSource { get; set; }

        public void Start()
        {
            currentFrame = VideoSource.GetFrame();
            Invalidate();
        }

        public void SignalToStop()
        {
            if (currentFrame != null)
            {
                currentFrame.Dispose();
                currentFrame = null;
            }
            Invalidate();
        }

        // Stopping is immediate, so there is nothing to wait for.
        public void WaitForStop()
        {
        }

        /// <summary>
        /// A copy of the shown frame, or null when not started.
        /// </summary>
        public Bitmap GetCurrentVideoFrame()
        {
            return currentFrame == null ? null : (Bitmap)currentFrame.Clone();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (currentFrame != null)
            {
                e.Graphics.DrawImage(currentFrame, ClientRectangle);
            }
        }
    }
}
