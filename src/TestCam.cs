using NatCamU.Core;
using UnityEngine;
using UnityEngine.UI;

public class TestCam : MonoBehaviour
{
    public RawImage preview;

    /// <summary>
    /// This only logs the permission state and requests nothing.
    /// </summary>
    public void Ask()
    {
        Debug.Log(NatCam.Implementation.HasPermissions);
    }

    /// <summary>
    /// Without camera permission this does nothing.
    /// </summary>
    public void Ask2()
    {
        //Check for permission
        if (NatCam.Implementation.HasPermissions)
        {
            //release preview as a precaution
            if (NatCam.IsPlaying)
                NatCam.Release();
            // The null check below covers devices that have no front camera.
            NatCam.Camera = DeviceCamera.FrontCamera;
            //Do we have a camera?
            if (NatCam.Camera != null)
            {
                NatCam.Camera.FocusMode = FocusMode.AutoFocus;
                NatCam.Camera.SetFramerate(FrameratePreset.Max);
                NatCam.Camera.SetPreviewResolution(ResolutionPreset.MediumResolution);
                NatCam.Camera.SetPhotoResolution(ResolutionPreset.MediumResolution);
                //Start preview
                NatCam.Play();
                //Register for the OnStart Callback
                NatCam.OnStart -= OnStart;
                NatCam.OnStart += OnStart;
            }
        }
    }

    /// <summary>
    /// Fires once frames start arriving, so Preview is only read after Play.
    /// </summary>
    void OnStart()
    {
        //Assign NatCam's preview to our RawImage
        preview.texture = NatCam.Preview;

    }

    void OnDestroy()
    {
        NatCam.OnStart -= OnStart;
    }

}
