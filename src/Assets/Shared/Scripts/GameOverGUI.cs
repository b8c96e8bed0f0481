/*
 * Shows the stored winner as a 1-based player number and, on restart, destroys the shared resource
 * manager's object before returning to the intro scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverGUI : MonoBehaviour {

    [SerializeField]
    private Text winnerText;

    void Start() {
        this.winnerText.text = "Player " + ((int)GameManager.winner + 1) + " wins!";
    }

    public void RestartGame() {
        Destroy(Singleton<PlayersResourceManager>.instance.gameObject);
        Application.LoadLevel("Intro");
    }
}
