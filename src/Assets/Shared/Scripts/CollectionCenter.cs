/*
 * Holds one player's deposited resources: minions deliver into it, rivals can take single units
 * out of it, and clicks on it during a Steal order send the clicking player's followers at it. The
 * counts live in the shared PlayersResourceManager dictionary for the owner given by master, not
 * in this object, so every change is written there and then mirrored into one of six UI text
 * labels. Each deposit is followed by a victory check for the owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CollectionCenter : MonoBehaviour {

    private GameManager gameManager;

    private int totalResources;

    /// <summary>
    /// One label per resource type; UpdateText indexes this array by the enum's integer value, so
    /// every ResourceType must map to 0 through 5.
    /// </summary>
    private Text[] resourceText;

    public PlayerType master;


    void Start() {
        this.gameManager = GameObject.Find("/GameManager").GetComponent<GameManager>();

        this.resourceText = new Text[6];
        this.resourceText[0] = transform.FindChild("UI/Resource1Text").GetComponent<Text>();
        this.resourceText[1] = transform.FindChild("UI/Resource2Text").GetComponent<Text>();
        this.resourceText[2] = transform.FindChild("UI/Resource3Text").GetComponent<Text>();
        this.resourceText[3] = transform.FindChild("UI/Resource4Text").GetComponent<Text>();
        this.resourceText[4] = transform.FindChild("UI/Resource5Text").GetComponent<Text>();
        this.resourceText[5] = transform.FindChild("UI/Resource6Text").GetComponent<Text>();
    }

    public void ReceiveResource(Resource.ResourceType type, int amount) {
        // The first deposit of a type adds the key and later ones add to it; the label then shows
        // the dictionary total, e.g. 3 held plus 2 delivered shows 5.
        if (Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master].ContainsKey(type)) {
            Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master][type] += amount;
        }
        else {
            Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master].Add(type, amount);
        }

        this.totalResources += amount;
        this.UpdateText(type, Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master][type]);

        this.gameManager.CheckVictoryConditions(this.master);
    }

    /// <summary>
    /// Removes one unit of a randomly chosen held type and returns that type with amount set to 1;
    /// with nothing stored it returns coconut with amount 0, so callers must check amount.
    /// </summary>
    public Resource.ResourceType GiveRandomResource(out int amount) {
        Resource.ResourceType res = Resource.ResourceType.coconut;
        if (Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master].Count == 0) {
            amount = 0;
            return res;
        }

        // Dictionary keys have no index, so the key at position index is found by counting through
        // the enumeration.
        int index = UnityEngine.Random.Range (0, Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master].Count);
        int count = 0;
        foreach (Resource.ResourceType rs in Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master].Keys) {
            if (count == index) {
                res = rs;
                break;
            }
            count++;
        }
        amount = 1;
        Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master][res] -= 1;

        // A type that reaches zero is removed, so Count, and with it the random pick, covers only
        // types actually held.
        if (Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master][res] == 0) {
            Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master].Remove(res);
            this.UpdateText(res, 0);
        }
        else {
            this.UpdateText(res, Singleton<PlayersResourceManager>.instance.PlayerCurrentResources[(int)this.master][res]);
        }

        return res;
    }

    private void UpdateText(Resource.ResourceType type, int amount) {
        this.resourceText[(int)type].text = amount.ToString();
    }

    /// <summary>
    /// Acts only when the clicking player is in MakingOrder with a Steal order; any other click is
    /// ignored.
    /// </summary>
    private void Clicked(bool player1) {
        Transform followers;

        if (player1) {
			if (MainCharacter.player1.GetState () == MainCharacter.CharacterStates.MakingOrder && MainCharacter.player1.GetOrder () == MainCharacter.CharacterOrders.Steal) {
				followers = MainCharacter.player1.followers;

			}
			else {
				return;
			}
        }
        else {
			if (MainCharacter.player2.GetState () == MainCharacter.CharacterStates.MakingOrder && MainCharacter.player2.GetOrder () == MainCharacter.CharacterOrders.Steal ) {
				followers = MainCharacter.player2.followers;
			}
			else {
				return;
			}
        }

        // Steal can move a minion out of followers, which shifts the next child into slot i, so i
        // advances only when the minion stayed.
        for (int i = 0; i < followers.childCount; ) {
            Minion m = followers.GetChild(i).GetComponent<Minion>();
            m.Steal(transform);
            if (m.transform.parent == followers) {
                i++;
            }
        }
    }
}
