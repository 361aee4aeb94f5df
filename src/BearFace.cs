/*
 * Scales the face uniformly by the factor stored for the given type index.
 */
using UnityEngine;

public class BearFace : MonoBehaviour
{
    public float[] scales;

    public void Setup(int type) {
        transform.localScale = scales[type] * Vector3.one;
    }
}
