/*
 * Steps the pre-game screens in a fixed order (P1 touch, P1 search, P2 touch, P2 search) by hiding
 * one canvas and showing the next. Each search canvas is filled with that player's requirements
 * from PlayersResourceManager, and StartGamePlay then loads MainLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequirementsGUI : MonoBehaviour {

    [SerializeField]
    Canvas P1TouchPhase;
    [SerializeField]
    Canvas P2TouchPhase;
    [SerializeField]
    Canvas P1SearchPhase;
    [SerializeField]
    Canvas P2SearchPhase;
    

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OpenSearchPhaseP1()
    {
        CanvasGroup currentcg = P1TouchPhase.GetComponent<CanvasGroup>();
        currentcg.alpha = 0;
        currentcg.interactable = false;
        P1TouchPhase.gameObject.SetActive(false);

        P1SearchPhase.gameObject.SetActive(true);

        CanvasGroup cg = P1SearchPhase.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.interactable = true;


        // Requirements fill Image and Text children from index 1 on, leaving the first of each
        // untouched. Both loops walk the same dictionary, so each icon lines up with its amount.
        // The canvas needs at least one more Image and Text than there are requirements.
        Image[] childImages = cg.GetComponentsInChildren<Image>();

        int index = 1;

        foreach (var requirement in Singleton<PlayersResourceManager>.instance.PlayerResourcesRequirements[0])
        {
            // AvailableSprites is indexed by the resource type's enum value, so it must hold a
            // sprite at every value that can be required.
            childImages[index].sprite = Singleton<PlayersResourceManager>.instance.AvailableSprites[(int)requirement.Key];
            ++index;
        }

        Text[] childTexts = cg.GetComponentsInChildren<Text>();

        index = 1;

        foreach (var requirement in Singleton<PlayersResourceManager>.instance.PlayerResourcesRequirements[0])
        {
            childTexts[index].text = requirement.Value.ToString();
            ++index;
        }
    }

    /// <summary>
    /// Closes player 1's search canvas, not a touch canvas, and opens player 2's touch canvas.
    /// </summary>
    public void OpenTouchPhaseP2()
    {
        CanvasGroup currentcg = P1SearchPhase.GetComponent<CanvasGroup>();
        currentcg.alpha = 0;
        currentcg.interactable = false;
        P1SearchPhase.gameObject.SetActive(false);

        P2TouchPhase.gameObject.SetActive(true);

        CanvasGroup cg = P2TouchPhase.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.interactable = true;
    }

    public void OpenSearchPhaseP2()
    {
        CanvasGroup currentcg = P2TouchPhase.GetComponent<CanvasGroup>();
        currentcg.alpha = 0;
        currentcg.interactable = false;
        P2TouchPhase.gameObject.SetActive(false);

        P2SearchPhase.gameObject.SetActive(true);

        CanvasGroup cg = P2SearchPhase.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.interactable = true;

        Image[] childImages = cg.GetComponentsInChildren<Image>();

        int index = 1;

        // Same filling as for player 1, using requirement set 1.
        foreach (var requirement in Singleton<PlayersResourceManager>.instance.PlayerResourcesRequirements[1])
        {
            childImages[index].sprite = Singleton<PlayersResourceManager>.instance.AvailableSprites[(int)requirement.Key];
            ++index;
        }

        Text[] childTexts = cg.GetComponentsInChildren<Text>();

        index = 1;
        foreach (var requirement in Singleton<PlayersResourceManager>.instance.PlayerResourcesRequirements[1])
        {
            childTexts[index].text = requirement.Value.ToString();
            ++index;
        }
    }

    public void StartGamePlay()
    {
        Application.LoadLevel("MainLevel");
    }
}
