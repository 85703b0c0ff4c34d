/*
 * Sets up a round at start: it collects every GhostData and every object tagged ImageTarget, then
 * gives each target a random object with a random symbol. Ghosts are paired with targets by index,
 * and each of the first ghosts asks for exactly the object placed on its target, so every target
 * has a ghost it can satisfy. Any extra ghosts ask for random pairs that may match nothing. There
 * must be at least as many ghosts as targets, or indexing the ghost data fails.
 */
using UnityEngine;

public class ObjectPoolGenerator : MonoBehaviour
{
    public GameObject[] _ObjectPrefabs;
    public GameObject[] _SymbolPrefabs;
    public GameObject[] _FoundObjects;
    public GameObject[] _GhostList;
    public GameObject _GhostPrefab;
    private Transform _GhostPoolTransform;
    public GhostData[] _GhostListData;

    public GameObject[] _ImageTargets;

    // Start is called before the first frame update
    void Start()
    {
        _GhostListData = FindObjectsOfType<GhostData>();
        _ImageTargets = GameObject.FindGameObjectsWithTag("ImageTarget");
        GenerateFoundObjects();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GenerateFoundObjects()
    {
        _FoundObjects = new GameObject[_ImageTargets.Length];
        _GhostList = new GameObject[_GhostListData.Length];
        //S'assurer que chaque ghost détruit un brouillon différent
        for (int i = 0; i < _ImageTargets.Length; i++)
        {     
            CreateObjAndGoodGhost(i);
        }
        //Associé à chaque brouillon des ghosts mauvais
		for (int i = _ImageTargets.Length; i < _GhostListData.Length; i++)
		{
            // Starts right after the last ghost paired with a target; it does nothing when ghosts
            // and targets are equal in number.
            AddBadGhost(i);
		}
    }

    private void CreateObjAndGoodGhost(int i)
    {
        int randObject = Random.Range(0, _ObjectPrefabs.Length);
        int randSymbol = Random.Range(0, _SymbolPrefabs.Length);

        //instanciate the object
        GameObject obj = Instantiate(_ObjectPrefabs[randObject], _ImageTargets[i].transform, false);

        //Set Object data
        obj.GetComponent<ObjectData>()._symbID = randSymbol;
        // _symbID must be set first, because SetSymbol picks the prefab by that index.
        obj.GetComponent<ObjectData>().SetSymbol();

        _FoundObjects[i] = obj;

        //Set GhostData 
        _GhostListData[i]._objectID = randObject;
        _GhostListData[i]._symbID = randSymbol;
        _GhostListData[i].SetSymbol();

        _GhostList[i] = _GhostListData[i].gameObject;
        _GhostList[i].GetComponent<GhostDiversifier>().GenerateGhostStyle();

        print(i);
    }

    private void AddBadGhost(int i)
    {
        int randObject = Random.Range(0, _ObjectPrefabs.Length);
        int randSymbol = Random.Range(0, _SymbolPrefabs.Length);

        //Set GhostData 
        _GhostListData[i]._objectID = randObject;
        _GhostListData[i]._symbID = randSymbol;
        _GhostListData[i].SetSymbol();

        _GhostList[i] = _GhostListData[i].gameObject;
        _GhostList[i].GetComponent<GhostDiversifier>().GenerateGhostStyle();

        print(i);
    }

    private int buildID(int objectID, int symbolID)
    {
        // Uses the same encoding as ObjectDetector: object 4 with symbol 1 gives 41.
        return objectID * 10 + symbolID;
    }
}
