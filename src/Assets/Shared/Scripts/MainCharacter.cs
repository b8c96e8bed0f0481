/*
 * Controls one player's character through a small state machine of Idle, Moving, MakingOrder and
 * Stunned, plus a current order. Awake registers the instance in the static player1 or player2
 * slot that InputManager, Hud and CollectionCenter read. Input calls Dragging and DragEnd to move,
 * Clicked to toggle the order menu or take a stun, and the order methods plus DefendAt to direct
 * the minions under followers; movement is applied as a physics velocity in FixedUpdate.
 */
using UnityEngine;

public class MainCharacter : MonoBehaviour {
    public enum CharacterStates {
        Idle,
        Moving,
        MakingOrder,
        Stunned,
    }
    public enum CharacterOrders {
        None,
        Gather,
        Defend,
        Steal,
    }

    /// <summary>
    /// Set in Awake rather than Start, so other components can read them from their own Start.
    /// </summary>
    public static MainCharacter player1;
    public static MainCharacter player2;

    public Canvas GUI;

    public Transform followers;

    public Transform collectionCenter;

    public float speed = 5.0f;

    public bool isPlayer1 = true;

    /// <summary>
    /// True for the whole stun and the 2.5 seconds after it; while set, further stuns are ignored.
    /// </summary>
    private bool invunerable;

    private Vector3 moveDir = Vector3.zero;

    /// <summary>
    /// Last drag direction; GetFollowVector returns it scaled to length 1.5.
    /// </summary>
    private Vector3 followVector = Vector3.up;

    private Camera cam;

    public bool isMenuVisible;

    Animator anim;

    private CharacterStates state;

    private CharacterOrders currentOrder;

    void Awake() {
        if (isPlayer1) {
            player1 = this;
        }
        else {
            player2 = this;
        }
    }

    void Start() {
        anim = GetComponent<Animator>();
        this.cam = GetComponentInChildren<Camera>();
    }

    public CharacterStates GetState() {
        return state;
    }

    public CharacterOrders GetOrder() {
        return currentOrder;
    }

    void Update() {
        switch (state) {
            case CharacterStates.Stunned:
                UpdateAnimations();
                break;
            case CharacterStates.MakingOrder:
                UpdateAnimations();
                break;
            case CharacterStates.Idle:
                IdleUpdate();
                break;
            case CharacterStates.Moving:
                MovingUpdate();
                break;
        }
    }

    private void IdleUpdate() {
        UpdateAnimations();
    }

    private void MovingUpdate() {
        UpdateAnimations();
    }


    void FixedUpdate() {
        if (state == CharacterStates.Moving) {
            rigidbody2D.velocity = (Vector2)moveDir * speed;
        }
    }

    private void UpdateAnimations() {
        switch (state) {
        case CharacterStates.Stunned:
            anim.Play("Stunned");
            break;
        case CharacterStates.MakingOrder:
            anim.Play("Idle");
            break;
        case CharacterStates.Idle:
            anim.Play("Idle");
            break;
        case CharacterStates.Moving:
            // Flips the sprite by the sign of x; at an x of 0 the last facing is kept.
            if (this.moveDir.x < 0) {
                transform.localScale = new Vector3(-1, 1, 1);
            }
            else if (this.moveDir.x > 0) {
                transform.localScale = new Vector3(1, 1, 1);
            }

            // moveDir is normalized while Moving, so 0.8 selects mainly vertical directions for
            // the up and down walks.
            if (this.moveDir.y > 0.8) {
                anim.Play("UpWalk");
            }
            else if (this.moveDir.y < -0.8) {
                anim.Play("DownWalk");
            }
            else {
                anim.Play("HorizontalWalk");
            }
            break;
        }
    }

    /// <summary>
    /// dir is a screen-space offset in pixels and 10 pixels is the dead zone. Below it a moving
    /// character stops, while an idle or order-choosing one does nothing; at or above it the
    /// character moves, and one choosing an order also closes the menu and drops the order.
    /// </summary>
    public void Dragging(Vector3 dir) {
        if (state == CharacterStates.Moving) {
            moveDir = dir;
            moveDir.z = 0;
            if (moveDir.magnitude < 10) {
                moveDir = Vector3.zero;
                SetState(CharacterStates.Idle);
            }
            else {
                moveDir.Normalize();
                // followVector keeps the last real direction, so it is not reset when the
                // character stops.
                this.followVector = dir.normalized;
            }
        }
        else if (state == CharacterStates.Idle) {
            moveDir = dir;
            moveDir.z = 0;
            if (moveDir.magnitude >= 10) {
                moveDir.Normalize();
                SetState(CharacterStates.Moving);
                this.followVector = dir.normalized;
            }
        }
        else if (state == CharacterStates.MakingOrder) {
            moveDir = dir;
            moveDir.z = 0;
            if (moveDir.magnitude >= 10) {
                moveDir.Normalize();
                SetState(CharacterStates.Moving);
                this.followVector = dir.normalized;
                this.HideMenu();
                this.EndOrder();
            }
        }
    }

    public Vector3 GetFollowVector() {
        return this.followVector * 1.5f;
    }

    public void DragEnd() {
        if (state == CharacterStates.Moving) {
            moveDir = Vector3.zero;
            SetState(CharacterStates.Idle);
        }
    }

    public void SetState(CharacterStates newState) {
        this.state = newState;
    }

    /// <summary>
    /// Stuns for 3 seconds, then StopStun returns to Idle and keeps the character invulnerable,
    /// blinking every 0.1 seconds, for another 2.5 seconds.
    /// </summary>
    public void RecieveStun() {
        if (!invunerable) {
            if (this.state == CharacterStates.MakingOrder) {
                this.HideMenu();
            }
            SetState(CharacterStates.Stunned);
            this.invunerable = true;
            Invoke("StopStun", 3f);
        }
    }

    private void StopStun() {
        this.invunerable = true;
        SetState(CharacterStates.Idle);
        Invoke ("StopInvulnereability", 2.5f);
        InvokeRepeating ("InvulnereabilityEffect", 0.1f, 0.1f);
    }

    private void StopInvulnereability() {
        this.invunerable = false;
        CancelInvoke("InvulnereabilityEffect");
        this.renderer.enabled = true;
    }

    private void InvulnereabilityEffect() {
        this.renderer.enabled = !this.renderer.enabled;
    }

    /// <summary>
    /// player is the side that made the click. The owner, when not stunned, toggles the menu; a
    /// click from the other player stuns this character unless the clicker is stunned, and
    /// RecieveStun still ignores it during invulnerability.
    /// </summary>
    private void Clicked(bool player) {
        if (this.isPlayer1 == player && this.state != CharacterStates.Stunned) {
            if (!this.isMenuVisible) {
                this.ShowMenu();
            }
            else {
                this.HideMenu();
            }
        }
        else {
            if (this.isPlayer1) {
                if (player2.GetState() != CharacterStates.Stunned) {
                    this.RecieveStun();
                }
            }
            else {
                if (player1.GetState() != CharacterStates.Stunned) {
                    this.RecieveStun();
                }
            }
        }
    }

    private Collider2D[] GetAllCloseMinions() {
        // Colliders within 5 world units on the Minion layer.
        return Physics2D.OverlapCircleAll(transform.position, 5f, 1 << LayerMask.NameToLayer("Minion"));
    }

    public void ShowMenu() {
        SetState(CharacterStates.MakingOrder);
        // Mostra canvas
        CanvasGroup cg = GUI.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.interactable = true;
        isMenuVisible = true;
    }

    /// <summary>
    /// Returns to Idle only when no order was picked, so after choosing an order the state stays
    /// MakingOrder and the next press is taken as that order's target.
    /// </summary>
    public void HideMenu() {
        if (currentOrder == CharacterOrders.None) {
            SetState(CharacterStates.Idle);
        }
        // Tira canvas
        CanvasGroup cg = GUI.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.interactable = false;
        isMenuVisible = false;
    }

    public void FollowMe() {
        // Pega todos perto mandando

        Collider2D[] caughtMinions = GetAllCloseMinions();
        foreach(Collider2D m in caughtMinions) {
            m.SendMessage("Follow", this.transform, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Return() {
        // Return can take a minion out of followers, shifting the next child into slot i, so i
        // advances only when the minion stayed.
        for (int i = 0; i < followers.childCount; ) {
            Minion m = followers.GetChild(i).GetComponent<Minion>();
            m.Return();
            if (m.transform.parent == followers) {
                i++;
            }
        }
    }

    public void GatherOrder() {
        this.currentOrder = CharacterOrders.Gather;
    }

    public void DefendOrder() {
        this.currentOrder = CharacterOrders.Defend;
    }

    public void StealOrder() {
        this.currentOrder = CharacterOrders.Steal;
    }

    public void EndOrder() {
        this.currentOrder = CharacterOrders.None;
        SetState (CharacterStates.Idle);
    }

    /// <summary>
    /// pos is either a screen point, converted through this player's camera, or a world position; z
    /// is zeroed for the 2D plane. A new GameObject marks the spot and is passed to the first
    /// follower's Defend, and the order ends either way.
    /// </summary>
    public void DefendAt(Vector3 pos, bool isScreenpoint) {
        Vector3 target;
        if (isScreenpoint) {
            target = cam.ScreenToWorldPoint(pos);
            target.z = 0;
        }
        else {
            target = pos;
            target.z = 0;
        }

        if (followers.childCount > 0) {
            GameObject tmp = new GameObject("targetToDefend");
            tmp.transform.position = target;
            followers.GetChild(0).GetComponent<Minion>().Defend(tmp.transform);
        }
        EndOrder();
    }

    public Camera GetCamera() {
        return this.cam;
    }
}
