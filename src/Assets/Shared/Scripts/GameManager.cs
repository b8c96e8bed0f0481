/*
 * Decides whether a player has won: every required resource type must be held in at least the
 * required amount, and on success the winner is stored statically and the GameOver scene is
 * loaded.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    public static PlayerType winner;

    public void CheckVictoryConditions(PlayerType player) {
        // A missing type or a short amount ends the check at once; with no requirements at all the
        // player wins immediately.
        foreach (Resource.ResourceType key in Singleton<PlayersResourceManager>.instance.PlayerResourcesRequirements[(int)player].Keys) {
            if (!Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)player].ContainsKey(key)) {
                return ;
            }

            if (Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)player][key] < Singleton<PlayersResourceManager>.instance.PlayerResourcesRequirements[(int)player][key]) {
                return ;
            }
        }

        GameManager.winner = player;
        Application.LoadLevel("GameOver");
    }
}
