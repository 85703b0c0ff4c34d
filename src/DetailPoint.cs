using UnityEngine;

public class DetailPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Hides the mesh once at start so the marker is not drawn.
        GetComponent<MeshRenderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
