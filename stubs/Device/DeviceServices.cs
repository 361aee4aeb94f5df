// Stands in for the device's permission dialogs and share sheet: they log what was asked or shared.
using System;
using UnityEngine;

namespace Device
{
    public static class DeviceServices
    {
        // Granted unless the device stand-in's setting DEVICE_CAMERA_PERMISSION is "denied".
        public static bool CameraPermission = Environment.GetEnvironmentVariable("DEVICE_CAMERA_PERMISSION") != "denied";

        public static void AskNotificationPermission() => Debug.Log("Device: notification permission asked");

        public static void Share(string path) => Debug.Log("Device: share " + path);
    }
}
