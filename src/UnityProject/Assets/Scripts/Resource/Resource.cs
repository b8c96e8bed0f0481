/*
 * Represents a harvestable resource whose health is the stock left. Collect hands out at most what
 * remains and hides the object and its collider at zero. Clicked sends every follower of the
 * clicking player to gather here, but only while that player is making a Gather order.
 */
using UnityEngine;

public class Resource : MonoBehaviour
{
    public enum ResourceType
    {
        coconut,
        donut,
        chicken,
        balloon,
        sheep,
        gunpowder,
        
    }

    [SerializeField]
    ResourceType type;

    public ResourceType Type
    {
        get { return type; }
    }

    [SerializeField]
    int health = 10;


    /// <summary>
    /// Returns the amount actually taken, e.g. health 3 and amount 5 returns 3 and empties the
    /// resource; an empty resource returns 0.
    /// </summary>
    public int Collect(int amount)
    {
        if (health <= 0)
        {
            return 0;
        }

        int damage = 0;
        if (amount > health)
        {
            damage = health;
          
        }
        else
        {
            damage = amount;
        }

        UpdateHealth(damage);

        return damage;
    }

    void UpdateHealth(int damage)
    {
        health -= damage;

        // Clamps at 0 so the hide step below runs once health is used up.
        if(health <= 0)
        {
            health = 0;
        }

        if (health == 0)
        {
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<Collider2D>().enabled = false;
        }
    }

    void Clicked(bool player)
    {
        Transform followers;

        if (player)
        {
            if (MainCharacter.player1.GetState() == MainCharacter.CharacterStates.MakingOrder)
            {
                if (MainCharacter.player1.GetOrder() == MainCharacter.CharacterOrders.Gather)
                {
                    followers = MainCharacter.player1.followers;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            if (MainCharacter.player2.GetState() == MainCharacter.CharacterStates.MakingOrder)
            {
                if (MainCharacter.player2.GetOrder() == MainCharacter.CharacterOrders.Gather)
                {
                    followers = MainCharacter.player2.followers;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        
        // Gather detaches each minion from followers, shrinking childCount, so i only advances
        // when a minion is still a child, which keeps the loop from spinning on it.
        for (int i = 0; i < followers.childCount;)
        {
            Minion min = followers.GetChild(i).GetComponent<Minion>();
            min.Gather(transform);
            if (min.transform.parent == followers)
            {
                ++i;
            }
           
        }
    }
}
