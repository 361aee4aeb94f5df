/*
 * Serializable texture sets for body, head and toy accessories; a toy also carries an integer
 * slot.
 */
using UnityEngine;

[System.Serializable]
public class BodyAcc {
    public Texture body;
    public Texture armTop;
    public Texture armBot;
}

[System.Serializable]
public class HeadAcc {
    public Texture head;
    public Texture ears;
}

[System.Serializable]
public class ToyAcc {
    public Texture toy;
    public int slot;
}
