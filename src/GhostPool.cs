using UnityEngine;

/// <summary>
/// Holds no fields and runs no logic of its own.
/// </summary>
public class GhostPool : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
