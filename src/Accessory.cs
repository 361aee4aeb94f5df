/*
 * Declares two transforms, an offset, two difference vectors, a 100-unit drag distance and three
 * initial positions starting at zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Accessory : MonoBehaviour
{
    public Transform t1;
    public Transform t2;
    public Vector3 offset;

    private Vector3 _diff1;
    private Vector3 _diff2;

    private int minDragDistance = 100;

    private Vector3 _initPos = Vector3.zero;
    private Vector3 _initPos1 = Vector3.zero;
    private Vector3 _initPos2 = Vector3.zero;
}
