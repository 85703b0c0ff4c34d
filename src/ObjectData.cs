/*
 * Holds the object and symbol IDs of a spawned object and attaches its symbol prefab under one
 * action point chosen at random.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectData : MonoBehaviour
{
    private ObjectPoolGenerator OPG;

    public int _objectID;
    public int _symbID;

    private GameObject symb;
    public Transform[] _ActionPoints;

    private void Awake()
    {
        // Found in Awake so SetSymbol works when ObjectPoolGenerator's Start calls it right after
        // instantiating this object.
        OPG = FindObjectOfType<ObjectPoolGenerator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetSymbol()
    {
        //Randomise Action Point
        int randPoint = Random.Range(0, _ActionPoints.Length);

        //SetSymbol
        
        symb = Instantiate(OPG._SymbolPrefabs[_symbID], _ActionPoints[randPoint], false);
        // Resets the symbol to the action point's own orientation.
        symb.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    IEnumerator resetRotate()
    {
        yield return new WaitForEndOfFrame();
        symb.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
}
