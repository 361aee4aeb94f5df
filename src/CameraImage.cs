/*
 * Drives the front-camera preview and snapshots through NatCam, with PlayerPrefs flags deciding
 * when the permission popup appears. Init, gated by the public enabled flag, starts the camera
 * straight away on the very first ask. On later asks it starts the camera only when permission is
 * held, otherwise showing the popup and disabling the images. Setup configures the front camera
 * and subscribes OnStart, which sizes both images to the preview's aspect at the 1920 screen
 * height. Turn either hides the snapshot or replaces it with the current preview frame.
 */
using System.Collections.Generic;
using NatCamU.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraImage : MonoBehaviour {
    public bool enabled = false;

    public RawImage preview;
    public RawImage shot;

    public GameObject button;

    private bool _started;

    void Start() {
        // Resetting the popup flag once permission is held lets a later loss of permission show
        // the popup again on a future start.
        if (HasPermissions) {
            PlayerPrefsExt.SetInt("FirstPermissionPopup", 0);
        }

        // The popup and button logic applies only after Init has recorded the first camera ask.
        if (PlayerPrefsExt.GetInt("FirstCameraAsk") == 1) {
            // Check permissions and open popup
            if (PlayerPrefsExt.GetInt("FirstPermissionPopup") == 0 && !HasPermissions) {
                TurnPopup(!HasPermissions);
                PlayerPrefsExt.SetInt("FirstPermissionPopup", 1);
            }
            if (button != null) {
                button.SetActive(!HasPermissions);
            }
        }
    }

    public void ButtonClicked() {
        TurnPopup(!HasPermissions);
    }

    public void Init() {
        if (!enabled) {
            return;
        }

        // On the first ask the camera is started without checking permission; only later asks go
        // through the popup.
        if (PlayerPrefsExt.GetInt("FirstCameraAsk") == 0) {
            PlayerPrefsExt.SetInt("FirstCameraAsk", 1);
            Setup();
        } else {
            TurnPopup(!HasPermissions);
            if (HasPermissions) {
                Setup();
            } else {
                Disable();
            }
        }
    }

    private void Setup() {
        // A running camera is released before being reconfigured.
        if (NatCam.IsPlaying) 
            NatCam.Release();
        
        NatCam.Camera = DeviceCamera.FrontCamera;
        
        if (NatCam.Camera != null) {
            NatCam.Camera.FocusMode = FocusMode.AutoFocus;
            NatCam.Camera.SetFramerate(FrameratePreset.Smooth);
            NatCam.Camera.SetPreviewResolution(ResolutionPreset.HighestResolution);
            NatCam.Camera.SetPhotoResolution(ResolutionPreset.HighestResolution);

            NatCam.Play();
            // Removing before adding keeps a single subscription when Setup runs more than once.
            NatCam.OnStart -= OnStart;
            NatCam.OnStart += OnStart;
        }
    }

    private void Update() {
        // Once the camera has started, the preview's visibility follows the permission every
        // frame.
        if (enabled && _started) {
            preview.enabled = HasPermissions;
        }
    }

    public void Turn(bool retake) {
        if (!HasPermissions) {
            return;
        }
        
        if (retake) {
            shot.enabled = false;
        } else {
            Texture2D snap = null;
            NatCam.PreviewFrame(ref snap);
            // The earlier snapshot is no longer shown, so it is freed.
            if (shot.texture != null) {
                Destroy(shot.texture);
            }
            shot.texture = snap;
            // The new snapshot becomes visible only when this component's enabled flag is set.
            shot.enabled = enabled;
        }
    }

    public void Disable() {
        if (NatCam.IsPlaying) 
            NatCam.Release();
        preview.enabled = false;
        shot.enabled = false;
    }

    private void OnStart() {
        _started = true;

        if (HasPermissions) {
            preview.enabled = true;
        }
        preview.texture = NatCam.Preview;
        // For example, a 1280×720 preview gives an aspect of about 1.78, so both images become
        // about 3413 units wide at height 1920.
        float aspect = NatCam.Preview.width / (float)NatCam.Preview.height;
        preview.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GameController.ScreenHeight * aspect);
        shot.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GameController.ScreenHeight * aspect);
    }

    void OnDestroy() {
        NatCam.OnStart -= OnStart;
    }

    public void TurnPopup(bool v) {
        if (v) {
            PopupController.Instance.Open(Popup.Permission).GetComponent<PermissonPopup>().UpdateText(true);
        } else {
            PermissonPopup.Remove();
        }
    }

    public static bool HasPermissions {
        get { return NatCam.Implementation.HasPermissions; }
    }
}
