/*
 * Keeps, for each of playerQuantity players, a randomly drawn requirement plus an empty
 * current-resources dictionary. Each requirement is resourcesTypeQuantity distinct resource types
 * whose amounts add up to resourcesRequirementQuantityTotal. Start builds the arrays and the pool
 * of types, then Initialize draws the requirements; the sprite list is indexed by resource type
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayersResourceManager : Singleton<PlayersResourceManager>
{
    private Dictionary<Resource.ResourceType, int>[] playerResourcesRequirements;

    private Dictionary<Resource.ResourceType, int>[] playerCurrentResources;

    public Dictionary<Resource.ResourceType, int>[] PlayerResourcesRequirements
    {
        get { return playerResourcesRequirements; }
    }

    public Dictionary<Resource.ResourceType, int>[] PlayerCurrentResources
    {
        get { return playerCurrentResources; }
    }

    [SerializeField] private int playerQuantity = 2;



	private int resourcesRequirementQuantityMin = 5;
	private int resourcesRequirementQuantityMax = 10;
    private int resourcesRequirementQuantityTotal = 20;
    [SerializeField] private int resourcesTypeQuantity = 3;

    [SerializeField]
    private List<Sprite> availableSprites;

    public List<Sprite> AvailableSprites
    {
        get { return availableSprites; }
    }

    private List<Resource.ResourceType> resources;
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        playerResourcesRequirements = new Dictionary<Resource.ResourceType, int>[playerQuantity];
        playerCurrentResources = new Dictionary<Resource.ResourceType, int>[playerQuantity];

        for (int i = 0; i < playerQuantity; ++i)
        {
            playerResourcesRequirements[i] = new Dictionary<Resource.ResourceType, int>();
            playerCurrentResources[i] = new Dictionary<Resource.ResourceType, int>();
        }


        resources = new List<Resource.ResourceType>();
        // Only type values 1 to 5 enter the pool, so value 0 is never required.
        for (int i = 1; i < 6; ++i)
            resources.Add((Resource.ResourceType)i);

        Initialize();
    }

    public void Initialize()
    {
        CalculateResourcesRequirements();
    }

    void ClearData()
    {
        for (int i = 0; i < playerQuantity; ++i)
        {
            playerResourcesRequirements[i].Clear();
            playerCurrentResources[i].Clear();
        }
    }

    /// <summary>
    /// Each draw removes its type from a copy of the pool, keeping types distinct. This needs
    /// resourcesTypeQuantity of at most 5, and it needs empty dictionaries because Add throws on a
    /// repeated key.
    /// </summary>
    void CalculateResourcesRequirements()
    {
        for (int i = 0; i < playerQuantity; ++i)
        {
			List<Resource.ResourceType> tempResources = new List<Resource.ResourceType>(resources);

            int totalAmount = 0;

            for (int j = 0; j < resourcesTypeQuantity; ++j)
            {
				int randomType = Random.Range(0, tempResources.Count);
                int randomAmount = 0;

                if (j < resourcesTypeQuantity - 1)
                {
					// Random.Range with ints excludes the maximum, so these amounts are 5 to 9.
					randomAmount = Random.Range(resourcesRequirementQuantityMin, resourcesRequirementQuantityMax);
                }
                else
                {
                    // The last type takes the remainder, e.g. draws of 7 and 9 leave 20 - 16 = 4;
                    // with three types it ranges from 2 to 10.
                    randomAmount = resourcesRequirementQuantityTotal - totalAmount;
                }

				playerResourcesRequirements[i].Add(tempResources[randomType], randomAmount);

                totalAmount += randomAmount;

				tempResources.RemoveAt(randomType);
            }
        }
    }
}
