/*
 * Runs one minion as a state machine ticked by Update. Commands such as Gather, Return, Defend,
 * Steal and Follow set target and call SwitchState, which sends every working state through Moving
 * first. When MoveToTarget or a trigger contact reports arrival, ForceNextState starts the stored
 * state. Gathering and stealing fill gatherLoad, transporting empties it into the master's
 * collection center, and each ends in Idle. The master, set by Clicked, decides which followers
 * list, collection center, layers and opposing player are used.
 */
using UnityEngine;
using System.Collections.Generic;

public class Minion : MonoBehaviour
{
    /// <summary>
    /// Order matters: SwitchState treats every value strictly between Idle and Moving as a
    /// destination to walk to first, so new working states belong inside that range.
    /// </summary>
    private enum MinionStates
    {
        Idle,
        Gathering,
        Transporting,
        Following,
        Defending,
        Stealing,
        Moving
    }
    Animator animator;
    MinionStates state = MinionStates.Idle;
    MinionStates nextState = MinionStates.Idle;

    /// <summary>
    /// Seconds of accumulated Time.deltaTime per gather or steal; with 10, each trip's work takes
    /// ten seconds.
    /// </summary>
    public float gatherRate = 10f;
    private float gatherProgress = 0f;

    public int gatherPower = 1;

    public int maxLoad = 1;
    int currentLoad = 0;
    Dictionary<Resource.ResourceType, int> gatherLoad;

    private Transform master;
    private Transform target;
    float positionTreshold = 0.1f;

    public int moveSpeed = 50;
    /// <summary>
    /// Random x and y in [-1, 1] added to every destination, so this minion stops at its own spot
    /// near the target.
    /// </summary>
    Vector3 targetOffset;
    float originalScale;

    private void Start()
    {
        animator = GetComponentInChildren<Animator>();
        SwitchState(MinionStates.Idle);
        targetOffset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
        originalScale = transform.GetChild(0).localScale.x;

        gatherLoad = new Dictionary<Resource.ResourceType, int>();
    }

    /// <summary>
    /// Working states are stored in nextState while state becomes Moving; Idle and Moving apply at
    /// once. A gather or steal with a full load drops to Idle instead, which cancels the walk;
    /// otherwise its timer restarts. Any other state stops the Gather animation. Only Following
    /// parents the minion under the master's followers, and that needs master to be set. Every
    /// other state detaches the minion, which Resource.Clicked relies on.
    /// </summary>
    private void SwitchState(MinionStates newState)
    {
        if (newState > MinionStates.Idle && newState < MinionStates.Moving)
        {
            nextState = newState;
            state = MinionStates.Moving;
        }
        else
        {
            state = newState;
        }

        if (newState == MinionStates.Gathering || newState == MinionStates.Stealing)
        {
            if (currentLoad >= maxLoad)
            {
                state = MinionStates.Idle;
            }
            else
            {
                gatherProgress = 0;
            }
        }
        else
        {
            animator.SetBool("Gather", false);
        }

        if (newState == MinionStates.Following)
        {
            transform.parent = master.GetComponent<MainCharacter>().followers;
        }
        else
        {
            transform.parent = null;
        }
    }

    private void ForceNextState()
    {
        state = nextState;
    }

    
    /// <summary>
    /// In Moving, MoveToTarget runs each frame, and nextState starts once it reports being within
    /// positionTreshold.
    /// </summary>
    private void Update()
    {
        if (state == MinionStates.Idle)
        {
            IdleState();
        }
        else if (state == MinionStates.Gathering)
        {
            GatherState();
        }
        else if (state == MinionStates.Transporting)
        {
            TransportState();
        }
        else if (state == MinionStates.Following)
        {
            FollowState();
        }else if (state == MinionStates.Moving)
        {
            if (!MoveToTarget())
            {
                ForceNextState();
            }
        }else if (state == MinionStates.Defending)
        {
            DefendState();
        }else if (state == MinionStates.Stealing)
        {
            StealState();
        }
    }

    void Clicked(bool player)
    {

        if (player)
        {
            master = MainCharacter.player1.transform;
            GetComponentInChildren<SpriteRenderer>().color = new Color(0.45f, 0.44f, 0.93f);
        }
        else
        {
            master = MainCharacter.player2.transform;
            GetComponentInChildren<SpriteRenderer>().color = new Color(1, 0.36f, 0.36f);
        }
        target = master;
        SwitchState(MinionStates.Following);
    }

    /// <summary>
    /// Touching the target's own collider also counts as arrival, even short of the offset spot, so
    /// the minion halts and starts its pending state.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (state == MinionStates.Moving)
        {
            if (collider.transform == target.transform)
            {
                rigidbody2D.velocity = Vector2.zero;
                ForceNextState();
            }
        }
    }

    public void Gather(Transform resource)
    {

        if (resource.GetComponent<Resource>() != null)
        {
            target = resource;
            SwitchState(MinionStates.Gathering);
        }
    }

    public void Follow(Transform player)
    {
        if(player == master)
        {
            target = master;
            SwitchState(MinionStates.Following);
        }
    }

    public void Return()
    {
        if(currentLoad > 0)
        {
            target = master.GetComponent<MainCharacter>().collectionCenter;
            SwitchState(MinionStates.Transporting);
        }
    }

    public void Defend(Transform position)
    {
        target = position;
        SwitchState(MinionStates.Defending);
    }

    public void Steal(Transform castle)
    {
        if (castle.GetComponent<CollectionCenter>() != null)
        {
            target = castle;
            SwitchState(MinionStates.Stealing);
        }
    }

    void IdleState()
    {
        
    }

    /// <summary>
    /// Runs only after arrival. Once gatherProgress reaches gatherRate it asks for at most the free
    /// space, e.g. gatherPower 3, maxLoad 5 and currentLoad 4 give power 1. Collect can return
    /// less, or 0 from an empty resource, and only that amount is added before returning to Idle.
    /// </summary>
    void GatherState()
    {
        gatherProgress += Time.deltaTime;

        animator.SetBool("Gather", true);
        if (gatherProgress >= gatherRate)
        {
            
            int power = gatherPower >= maxLoad - currentLoad ? maxLoad - currentLoad : gatherPower;
            int amount = target.GetComponent<Resource>().Collect(power);

            if (!gatherLoad.ContainsKey(target.GetComponent<Resource>().Type))
            {
                gatherLoad.Add(target.GetComponent<Resource>().Type, amount);
            }
            else
            {
                gatherLoad[target.GetComponent<Resource>().Type] += amount;
            }

            currentLoad += amount;
            if (currentLoad > 0)
            {
                animator.SetBool("Carry", true);
            }
            SwitchState(MinionStates.Idle);
        }
    }

    /// <summary>
    /// Runs on arrival at the collection center: hands over every carried type and amount, then
    /// empties the load and returns to Idle.
    /// </summary>
    void TransportState()
    {
        CollectionCenter center = master.GetComponent<MainCharacter>().collectionCenter.GetComponent<CollectionCenter>();

        foreach (KeyValuePair<Resource.ResourceType, int> pair in gatherLoad)
        {
            center.ReceiveResource(pair.Key, pair.Value);
        }
        gatherLoad.Clear();

        currentLoad = 0;
        animator.SetBool("Carry", false);

        SwitchState(MinionStates.Idle);
    }

    /// <summary>
    /// Calling SwitchState each frame turns Following back into Moving, so a follower keeps walking
    /// after its master rather than stopping once.
    /// </summary>
    void FollowState()
    {
        SwitchState(MinionStates.Following);
    }

    /// <summary>
    /// Returns true and sets velocity toward target plus targetOffset while farther than
    /// positionTreshold; otherwise stops the body and returns false.
    /// </summary>
    bool MoveToTarget()
    {
        bool alive = false;
        Vector3 dist = (target.position - transform.position);
        dist.z = 0;
        if(target.GetComponent<MainCharacter>())
        {
            dist -= target.GetComponent<MainCharacter>().GetFollowVector();
        }

        
        dist += targetOffset;
        if (dist.magnitude > positionTreshold)
        {
            dist.Normalize();

            // The larger axis picks the animation: horizontal uses Direction 2 and mirrors the
            // first child through its x scale, vertical uses 1 for up and 0 for down.
            if (Mathf.Abs(dist.x) > Mathf.Abs(dist.y))
            {
                Vector3 scale = transform.GetChild(0).localScale;
                if (dist.x > 0)
                {
                    scale.x = originalScale;
                }
                else
                {
                    scale.x = originalScale * -1;
                }
                transform.GetChild(0).localScale = scale;

                animator.SetInteger("Direction", 2);
            }
            else
            {
                if (dist.y > 0)
                {
                    animator.SetInteger("Direction", 1);
                }
                else
                {
                    animator.SetInteger("Direction", 0);
                }
            }

            // Speed is moveSpeed times the fixed timestep, e.g. 50 × 0.02 = 1 unit per second.
            rigidbody2D.velocity = (Vector2)dist * moveSpeed * Time.fixedDeltaTime;
            alive = true;
        }
        else
        {
            rigidbody2D.velocity = Vector2.zero;
        }

        return alive;
    }

    /// <summary>
    /// On the first tick after arrival the target object is destroyed and the direct children move
    /// to the master's player layer. Afterwards the minion waits until the opposing player is
    /// within 3 units, calls RecieveStun on them, and returns to Idle with its children back on the
    /// Minion layer.
    /// </summary>
    void DefendState()
    {
        

        if (target != null)
        {
            animator.SetTrigger("Burry");
           animator.SetInteger("Direction", -1);
            Destroy(target.gameObject);
            target = null;

            if (master == MainCharacter.player1.transform)
            {
                foreach (Transform t in transform)
                {
                    t.gameObject.layer = LayerMask.NameToLayer("Player1");
                }
            }
            else if (master == MainCharacter.player2.transform)
            {
                foreach (Transform t in transform)
                {
                    t.gameObject.layer = LayerMask.NameToLayer("Player2");
                }
            }
        }

        if (master == MainCharacter.player1.transform)
        {
            if (Vector2.Distance(transform.position, MainCharacter.player2.transform.position) < 3f)
            {

                MainCharacter.player2.RecieveStun();

                animator.SetInteger("Direction", 0);
                SwitchState(MinionStates.Idle);
                foreach (Transform t in transform)
                {
                    t.gameObject.layer = LayerMask.NameToLayer("Minion");
                }
            }
        }else if(master == MainCharacter.player2.transform)
        {
            if (Vector2.Distance(transform.position, MainCharacter.player1.transform.position) < 3f)
            {
                
                MainCharacter.player1.RecieveStun();
                
                animator.SetInteger("Direction", 0);
                SwitchState(MinionStates.Idle);
                foreach (Transform t in transform)
                {
                    t.gameObject.layer = LayerMask.NameToLayer("Minion");
                }
            }
        }
    }

    /// <summary>
    /// Same timing as GatherState, but the castle's GiveRandomResource chooses type and amount; a
    /// zero amount adds nothing, and the minion returns to Idle either way.
    /// </summary>
    void StealState()
    {
        gatherProgress += Time.deltaTime;

        animator.SetBool("Gather", true);
        if (gatherProgress >= gatherRate)
        {
            int amount = 0;
            Resource.ResourceType type = target.GetComponent<CollectionCenter>().GiveRandomResource(out amount);

            if (amount > 0)
            {
                if (!gatherLoad.ContainsKey(type))
                {
                    gatherLoad.Add(type, amount);
                }
                else
                {
                    gatherLoad[type] += amount;
                }

                currentLoad += amount;
            }
            if (currentLoad > 0)
            {
                animator.SetBool("Carry", true);
            }
            SwitchState(MinionStates.Idle);
        }
    }
}
