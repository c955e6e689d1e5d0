// Stand-in for Vuforia, the camera and the image tracking of a device: only the members that the
// project's code calls. The frame in front of the camera and the tracking state are not read from a
// device: the host sets them (CameraDevice.frame, DefaultTrackableEventHandler.OnTrackableStateChanged).
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public enum PIXEL_FORMAT { GRAYSCALE }

    public class Image
    {
        public byte[] Pixels;
        public int BufferWidth;
        public int BufferHeight;

        public Image(byte[] pixels, int width, int height)
        {
            Pixels = pixels;
            BufferWidth = width;
            BufferHeight = height;
        }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        // A new device comes with each scene the host loads.
        public static CameraDevice Instance = new CameraDevice();

        HashSet<PIXEL_FORMAT> formats = new HashSet<PIXEL_FORMAT>();
        public FocusMode focusMode;
        // The grayscale picture in front of the camera, or null when there is none.
        public Image frame;

        public bool SetFrameFormat(PIXEL_FORMAT format, bool enabled)
        {
            if (enabled)
                formats.Add(format);
            else
                formats.Remove(format);
            return true;
        }

        public bool SetFocusMode(FocusMode mode)
        {
            focusMode = mode;
            return true;
        }

        // Null until a frame is there in a format that was asked for.
        public Image GetCameraImage(PIXEL_FORMAT format)
        {
            return formats.Contains(format) ? frame : null;
        }
    }

    public class VuforiaRenderer
    {
        public static VuforiaRenderer Instance = new VuforiaRenderer();

        // Whether the camera picture is paused.
        public bool paused;

        public void Pause(bool pause)
        {
            paused = pause;
        }
    }

    // Sits on the image target: hides the renderers under it while the target is not tracked.
    public class DefaultTrackableEventHandler : MonoBehaviour
    {
        public enum Status { NO_POSE, TRACKED }

        public Status m_NewStatus;

        public bool ShouldBeRendered(Status status)
        {
            return status == Status.TRACKED;
        }

        // What the tracker reports when the target is found or lost.
        public void OnTrackableStateChanged(Status newStatus)
        {
            m_NewStatus = newStatus;
            if (ShouldBeRendered(newStatus))
                OnTrackingFound();
            else
                OnTrackingLost();
        }

        public void OnTrackingFound()
        {
            SetRenderers(gameObject.transform, true);
        }

        public void OnTrackingLost()
        {
            SetRenderers(gameObject.transform, false);
        }

        void SetRenderers(Transform parent, bool enabled)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Renderer renderer = parent.GetChild(i).gameObject.GetComponent<Renderer>();
                if (renderer != null)
                    renderer.enabled = enabled;
                SetRenderers(parent.GetChild(i), enabled);
            }
        }
    }
}
