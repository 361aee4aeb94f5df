// Stands in for NatCam, the device camera plugin: the front camera gives a blank 1280 x 720 preview,
// and the permission is the device stand-in's setting.
using System;
using UnityEngine;

namespace NatCamU.Core
{
    public enum FocusMode { AutoFocus }
    public enum FrameratePreset { Smooth, Max }
    public enum ResolutionPreset { HighestResolution, MediumResolution }

    public class DeviceCamera
    {
        public static readonly DeviceCamera FrontCamera = new DeviceCamera();

        private FrameratePreset _framerate;
        private ResolutionPreset _previewResolution;
        private ResolutionPreset _photoResolution;

        public FocusMode FocusMode { get; set; }

        /// <summary>
        /// The presets are only stored for Play's log line and change nothing here, whereas the
        /// plugin applies them to the device camera.
        /// </summary>
        public void SetFramerate(FrameratePreset preset) => _framerate = preset;
        public void SetPreviewResolution(ResolutionPreset preset) => _previewResolution = preset;
        public void SetPhotoResolution(ResolutionPreset preset) => _photoResolution = preset;

        public override string ToString() =>
            $"{FocusMode}, {_framerate}, preview {_previewResolution}, photo {_photoResolution}";
    }

    public static class NatCam
    {
        private static Texture2D _preview;

        public static class Implementation
        {
            public static bool HasPermissions => Device.DeviceServices.CameraPermission;
        }

        public static event Action OnStart;

        public static DeviceCamera Camera { get; set; }

        public static bool IsPlaying => _preview != null;

        public static Texture Preview => _preview;

        // OnStart comes on the next frame, as the first camera frame would.
        public static void Play()
        {
            if (!Implementation.HasPermissions)
            {
                Debug.Log("NatCam: camera permission refused");
                return;
            }
            _preview = new Texture2D(1280, 720);
            Debug.Log($"NatCam: front camera started 1280x720 ({Camera})");
            Engine.After(0, () => { if (IsPlaying) OnStart?.Invoke(); });
        }

        public static void PreviewFrame(ref Texture2D frame)
        {
            if (_preview == null)
                return;
            frame = new Texture2D(_preview.width, _preview.height);
            frame.SetPixels32(_preview.GetPixels32());
            frame.Apply();
        }

        public static void Release()
        {
            // Only drops the preview, which makes IsPlaying false; no device camera is stopped,
            // unlike the plugin.
            _preview = null;
            Debug.Log("NatCam: camera released");
        }
    }
}
