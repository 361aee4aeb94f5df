/*
 * Schedules mouth open and close calls on the bear from a list of times.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoiceOver : MonoBehaviour
{
    public List<Vector2> data;
    public uint fps = 24;

    /// <summary>
    /// Each entry's x is the delay in seconds to open and y the delay to close, both counted from
    /// this call.
    /// </summary>
    public void Play()
    {
        foreach (var item in data)
        {
            Invoke("TurnOn", item.x);
            Invoke("TurnOff", item.y);
        }
    }

    public void CancelAll()
    {
        CancelInvoke("TurnOn");
        CancelInvoke("TurnOff");
    }


    void TurnOn()
    {
        BearBehaviour.Instance.mouthController.Turn(true, fps);
    }

    void TurnOff()
    {
        BearBehaviour.Instance.mouthController.Turn(false, fps);
    }
}
