/*
 * Keeps an on-screen arrow pointing toward this player's collection center while it is off camera.
 * The player is found through the canvas camera's parent MainCharacter, and each frame the
 * direction from that character to its center is pushed out to the edge of the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hud : MonoBehaviour {

    private bool isPlayer1;
    private RectTransform homeIndicator;
    private Transform collectionCenter;

    void Start() {
        isPlayer1 = GetComponent<Canvas>().worldCamera.gameObject.transform.parent.GetComponent<MainCharacter>().isPlayer1;

        homeIndicator = transform.FindChild("Home").GetComponent<RectTransform>();

        if (isPlayer1) {
            this.collectionCenter = MainCharacter.player1.collectionCenter;
        }
        else {
            this.collectionCenter = MainCharacter.player2.collectionCenter;
        }
    }

    void Update() {
        this.UpdateHomeIndicator();
    }

    private void UpdateHomeIndicator() {
        // isVisible is true while any camera renders the center, so the arrow hides whenever it is
        // on screen.
        if (this.collectionCenter.GetComponentInChildren<Renderer>().isVisible) {
			homeIndicator.gameObject.GetComponent<CanvasRenderer>().active = false;
            return;
        }
        homeIndicator.gameObject.GetComponent<CanvasRenderer>().active = true;

        Vector3 playerPosition;
        if (isPlayer1) {
            playerPosition = MainCharacter.player1.transform.position;
        }
        else {
            playerPosition = MainCharacter.player2.transform.position;
        }
        Vector3 direction = (collectionCenter.position - playerPosition).normalized;

        // Scales so the larger component becomes ±1, putting the point on the edge of a square;
        // e.g. (0.6, 0.8) becomes (0.75, 1).
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {
            direction.y = direction.y * (1/Mathf.Abs(direction.x));
            direction.x = direction.x < 0 ? -1 : 1;
        } else {
            direction.x = direction.x * (1/Mathf.Abs(direction.y));
            direction.y = direction.y < 0 ? -1 : 1;
        }

        // Maps ±1 to half the screen width and a quarter of its height, then pulls 15 pixels back
        // toward the centre so the arrow stays inside.
        homeIndicator.localPosition = new Vector3(direction.x * Screen.width/2 + 15 * (direction.x > 0 ? -1 : 1),
                                                  direction.y * Screen.height/4 + 15 * (direction.y > 0 ? -1 : 1), 0);
    }
}
