using System.Collections;
using UnityEngine;

public class OpeningScreen : MonoBehaviour {
    /// <summary>
    /// Seconds the opening plays.
    /// </summary>
    public float length = 2f;

    /// <summary>
    /// Shows the opening, then after its length hides it and shows the menu.
    /// </summary>
    public void Play() {
        gameObject.SetActive(true);
        StartCoroutine(Finish());
    }

    IEnumerator Finish() {
        yield return new WaitForSeconds(length);
        GameController.Instance.main.SetActive(true);
        gameObject.SetActive(false);
    }
}
