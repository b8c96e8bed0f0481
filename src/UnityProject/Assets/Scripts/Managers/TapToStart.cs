/*
 * Loads the Instructions scene whenever TapStart is called.
 */
using UnityEngine;

public class TapToStart : MonoBehaviour {
    public void TapStart()
    {
        Application.LoadLevel("Instructions");
    }
}
