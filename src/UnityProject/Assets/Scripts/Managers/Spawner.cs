/*
 * On Start, measures the attached 2D collider's bounds and instantiates resourceQuantity resource
 * prefabs and minionQuantity minion prefabs. Each is picked at random from its list and placed at
 * a random whole-number position inside those bounds. Both kinds are kept in the private
 * resourcesOnScreen list, not in the ResourcesOnScreen property.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Collider2D))]
public class Spawner : MonoBehaviour
{

	[SerializeField] private List<GameObject> availableResources;
	public List<GameObject> AvailableResources
	{
		get { return availableResources; }
	}

	[SerializeField] private List<GameObject> minions;

    public List<GameObject> ResourcesOnScreen { get; set; }

	[SerializeField] private int resourceQuantity = 0;
	[SerializeField] private int minionQuantity;
    List<GameObject> resourcesOnScreen;

	Vector2 topLeftBound;
	Vector2 bottomRightBound;

	// Use this for initialization
	void Start ()
	{
        resourcesOnScreen = new List<GameObject>();
		CalculateBoundaries();
		SpawnResources();
        SpawnMinions();
	}

	void SpawnResources()
	{
        for (int i = 0; i < resourceQuantity; ++i)
        {
            GameObject temp = (GameObject)Instantiate(availableResources[Random.Range(0, availableResources.Count)]);
            if (temp)
            {
                temp.transform.position = CalculateRandomPosition();
                resourcesOnScreen.Add(temp);
            }
        }
	}

    void SpawnMinions()
    {
		for (int i = 0; i < minionQuantity; ++i)
		{
            GameObject temp = (GameObject)Instantiate(minions[Random.Range(0, minions.Count)]);
            if (temp)
            {

                Vector3 pos = CalculateRandomPosition();
                // Minions get z = -1, while resources stay at z = 0.
                pos.z = -1;
                temp.transform.position = pos;
                resourcesOnScreen.Add(temp);
            }
		}
    }

	Vector3 CalculateRandomPosition()
	{
		// Bounds are cast to int, truncating toward zero, and the int Random.Range excludes its
		// max, e.g. x bounds of -4.5 to 4.5 give x from -4 to 3.
		int randomWidth = Random.Range ((int)topLeftBound.x, (int)bottomRightBound.x);
		int randomHeight = Random.Range ((int)topLeftBound.y, (int)bottomRightBound.y);
		
        return new Vector3(randomWidth, randomHeight, 0);
	}

	void CalculateBoundaries()
	{
		Vector3 center = collider2D.bounds.center;

		Rect bounds = new Rect(0, 0, collider2D.bounds.size.x, collider2D.bounds.size.y);
		// Moving the center of a size-only Rect yields the collider's world box.
		bounds.center = new Vector2(center.x, center.y);

		topLeftBound = new Vector2(bounds.xMin, bounds.yMax);
		bottomRightBound = new Vector2(bounds.xMax, bounds.yMin);
	}
}
