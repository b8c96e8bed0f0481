/*
 * Turns mouse or touch input into character commands for two players sharing one screen. A press
 * in the lower half of the screen belongs to player 1 and one in the upper half to player 2; on
 * press it is recorded as a GameTouch together with any collider hit through that player's camera.
 * While held, a press that hit nothing drives the player's movement by its offset from the
 * starting point; on release it either ends the drag or delivers a click to the object hit, which
 * is where menu toggling, stunning, defend targets and stealing are triggered.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour {

    /// <summary>
    /// One press in progress: the finger that made it, which half of the screen it began in, the
    /// object under it at press time, and the screen point it started at. It is a struct, so list
    /// entries are copies and Remove matches them by field values.
    /// </summary>
    private struct GameTouch {
        public int fingerID;
        public bool player1;
        public GameObject gameObjectClicked;
        public Vector3 firstClickScreenPoint;
    };

    // Iphone is on; Computer is off
    private bool onMobile;

    /// <summary>
    /// Presses in progress per player; entries are added on press and removed on release.
    /// </summary>
    private List<GameTouch> player1Touchs;
    private List<GameTouch> player2Touchs;

    void Start() {
        // Set here in Start, so the mouse path runs only if this is changed to false.
        onMobile = true;
        this.player1Touchs = new List<GameTouch>();
        this.player2Touchs = new List<GameTouch>();
    }

    void Update() {
        if (onMobile) {
            DetectTouch();
        }
        else {
            DetectMouse();
        }
    }

    /// <summary>
    /// Mouse input has one pointer with fingerID 0; the held and release branches act only on the
    /// first entry of each list and then break.
    /// </summary>
    private void DetectMouse() {
        if (Input.GetMouseButtonDown(0)) {
            GameTouch gt = new GameTouch();
            gt.fingerID = 0;
            gt.firstClickScreenPoint = Input.mousePosition;
            if (Input.mousePosition.y < Screen.height / 2) {
                gt.player1 = true;
                gt.gameObjectClicked = this.ObjectClicked(Input.mousePosition, true);
                player1Touchs.Add (gt);
            }
            else {
                gt.player1 = false;
                gt.gameObjectClicked = this.ObjectClicked(Input.mousePosition, false);
                player2Touchs.Add (gt);
            }
        }
        else if (Input.GetMouseButton(0)) {
            foreach (GameTouch gt in player1Touchs) {
                if (gt.gameObjectClicked == null) {
                    DraggingPlayer1(Input.mousePosition, gt);
                }
                break;
            }
            foreach (GameTouch gt in player2Touchs) {
                if (gt.gameObjectClicked == null) {
                    DraggingPlayer2(Input.mousePosition, gt);
                }
                break;
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            foreach (GameTouch gt in player1Touchs) {
                if (gt.gameObjectClicked == null) {
                    DragPlayer1End(Input.mousePosition);
                }
                else {
                    ClickedObject(gt.gameObjectClicked, true);
                }
                // Removing and then breaking at once keeps the foreach from advancing over a list
                // that has just changed.
                player1Touchs.Remove(gt);
                break;
            }
            foreach (GameTouch gt in player2Touchs) {
                if (gt.gameObjectClicked == null) {
                    DragPlayer2End(Input.mousePosition);
                }
                else {
                    ClickedObject(gt.gameObjectClicked, false);
                }
                player2Touchs.Remove(gt);
                break;
            }
        }
    }


    /// <summary>
    /// Each touch is matched to its recorded press by fingerId, so several fingers from both
    /// players can be tracked at once.
    /// </summary>
    private void DetectTouch() {
        foreach (Touch t in Input.touches) {
            if (t.phase == TouchPhase.Began) {
                GameTouch gt = new GameTouch();
                gt.fingerID = t.fingerId;
                gt.firstClickScreenPoint = (Vector3)t.position;
                // Unity's screen y grows upward, so the lower half goes to player 1.
                if (t.position.y < Screen.height / 2) {
                    gt.player1 = true;
                    gt.gameObjectClicked = this.ObjectClicked(t.position, true);
                    player1Touchs.Add (gt);
                }
                else {
                    gt.player1 = false;
                    gt.gameObjectClicked = this.ObjectClicked(t.position, false);
                    player2Touchs.Add (gt);
                }
            }
            else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) {
                foreach (GameTouch gt in player1Touchs) {
                    if (gt.fingerID == t.fingerId) {
                        if (gt.gameObjectClicked == null) {
                            DraggingPlayer1(t.position, gt);
                        }
                        break;
                    }
                }
                foreach (GameTouch gt in player2Touchs) {
                    if (gt.fingerID == t.fingerId) {
                        if (gt.gameObjectClicked == null) {
                            DraggingPlayer2(t.position, gt);
                        }
                        break;
                    }
                }
                print ("WARNING FINGER NOT FOUND");
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
                foreach (GameTouch gt in player1Touchs) {
                    if (gt.fingerID == t.fingerId) {
                        if (gt.gameObjectClicked == null) {
                            DragPlayer1End(t.position);
                        }
                        else {
                            this.ClickedObject(gt.gameObjectClicked, true);
                        }
                        player1Touchs.Remove(gt);
                        break;
                    }
                }
                foreach (GameTouch gt in player2Touchs) {
                    if (gt.fingerID == t.fingerId) {
                        if (gt.gameObjectClicked == null) {
                            DragPlayer2End(t.position);
                        }
                        else {
                            this.ClickedObject(gt.gameObjectClicked, false);
                        }
                        player2Touchs.Remove(gt);
                        break;
                    }
                }
                print ("WARNING FINGER NOT FOUND");
            }
        }
    }


    /// <summary>
    /// Casts with a zero direction, which tests only the point under the press, through that
    /// player's own camera; returns null when nothing is hit, and that null is what marks the press
    /// as a drag.
    /// </summary>
    private GameObject ObjectClicked(Vector3 curScreenPoint, bool player1) {

        RaycastHit2D hitInformation;
        if (player1) {
            hitInformation = Physics2D.Raycast(MainCharacter.player1.GetCamera().ScreenToWorldPoint(curScreenPoint), Vector2.zero, 50, -113665);
        }
        else {
            hitInformation = Physics2D.Raycast(MainCharacter.player2.GetCamera().ScreenToWorldPoint(curScreenPoint), Vector2.zero, 50, -113665);
        }

        if (hitInformation.collider == null) {
            return null;
        }
        else {
            return hitInformation.collider.gameObject;
        }
    }

    /// <summary>
    /// The offset from where the press started is the movement vector; MainCharacter.Dragging
    /// ignores offsets shorter than 10 pixels.
    /// </summary>
    private void DraggingPlayer1(Vector3 curScreenPoint, GameTouch gt) {
        Vector3 dir = curScreenPoint - gt.firstClickScreenPoint;
        MainCharacter.player1.Dragging(dir);
    }

    private void DraggingPlayer2(Vector3 curScreenPoint, GameTouch gt) {
        // Player 2's offset is taken the other way round, so the same finger motion gives the
        // opposite direction from player 1's.
        Vector3 dir = gt.firstClickScreenPoint - curScreenPoint;
        MainCharacter.player2.Dragging(dir);
    }

    /// <summary>
    /// Runs when a press that hit nothing is released. After the drag ends, a character still in
    /// MakingOrder either closes its open menu, places a defend target at the release point, or
    /// drops any other order.
    /// </summary>
    private void DragPlayer1End(Vector3 curScreenPoint) {
        MainCharacter.player1.DragEnd();

        if (MainCharacter.player1.GetState() == MainCharacter.CharacterStates.MakingOrder) {
            if (MainCharacter.player1.isMenuVisible) {
                MainCharacter.player1.HideMenu();
            }
            else {
                if (MainCharacter.player1.GetOrder() == MainCharacter.CharacterOrders.Defend) {
                    MainCharacter.player1.DefendAt(curScreenPoint, true);
                }
                else {
                    MainCharacter.player1.EndOrder();
                }
            }
        }
    }

    /// <summary>
    /// Same steps as DragPlayer1End, for player 2.
    /// </summary>
    private void DragPlayer2End(Vector3 curScreenPoint) {
        MainCharacter.player2.DragEnd();

        if (MainCharacter.player2.GetState() == MainCharacter.CharacterStates.MakingOrder) {
            if (MainCharacter.player2.isMenuVisible) {
                MainCharacter.player2.HideMenu();
            }
            else {
                if (MainCharacter.player2.GetOrder() == MainCharacter.CharacterOrders.Defend) {
                    MainCharacter.player2.DefendAt(curScreenPoint, true);
                }
                else {
                    MainCharacter.player2.EndOrder();
                }
            }
        }
    }

    private void StartClick() {
        return ;
    }

    /// <summary>
    /// Handles release of a press that began on an object. A stunned character's clicks are
    /// dropped; while choosing an order, an open menu is closed first, a Defend order targets the
    /// object's position, and any other order sends Clicked to the object and then ends the order,
    /// so a Steal reaches CollectionCenter.Clicked while the state is still MakingOrder.
    /// </summary>
    private void ClickedObject(GameObject gameObjectClicked, bool player) {
        if (player) {

            if (MainCharacter.player1.GetState () == MainCharacter.CharacterStates.Stunned) {
                return;
            }
            if (MainCharacter.player1.GetState() == MainCharacter.CharacterStates.MakingOrder) {
                if (MainCharacter.player1.isMenuVisible) {
                    MainCharacter.player1.HideMenu();
                }
                else {
                    if (MainCharacter.player1.GetOrder() == MainCharacter.CharacterOrders.Defend) {
                        MainCharacter.player1.DefendAt(gameObjectClicked.transform.position, false);
                    }
                    else {
                        gameObjectClicked.SendMessage("Clicked", player, SendMessageOptions.DontRequireReceiver);
                        MainCharacter.player1.EndOrder();
                    }
                }
                return;
            }
        }
        else {
            if (MainCharacter.player2.GetState () == MainCharacter.CharacterStates.Stunned) {
                return;
            }
            if (MainCharacter.player2.GetState() == MainCharacter.CharacterStates.MakingOrder) {
                if (MainCharacter.player2.isMenuVisible) {
                    MainCharacter.player2.HideMenu();
                }
                else {
                    if (MainCharacter.player2.GetOrder() == MainCharacter.CharacterOrders.Defend) {
                        MainCharacter.player2.DefendAt(gameObjectClicked.transform.position, false);
                    }
                    else {
                        gameObjectClicked.SendMessage("Clicked", player, SendMessageOptions.DontRequireReceiver);
                        MainCharacter.player2.EndOrder();
                    }
                }
                return;
            }
        }
        // Outside order mode the object reacts on its own, e.g. a MainCharacter toggles its menu
        // or takes a stun.
        gameObjectClicked.SendMessage("Clicked", player, SendMessageOptions.DontRequireReceiver);
    }
}
