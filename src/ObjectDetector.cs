/*
 * Judges each object that enters this trigger against the active ghost's request. Both sides are
 * encoded as objectID * 10 + symbID, so object 2 with symbol 3 gives 23; this keeps pairs distinct
 * while symbol IDs stay below 10. An exact match scores a point, a matching object with the wrong
 * symbol only dismisses the ghost, and anything else is just logged. Either dismissal hides the
 * object and the ghost and advances the manager's queue itself, not through NextGhost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObjectDetector : MonoBehaviour
{
    private GameManager _gm;
    public AudioSource _winAS, _wrongAS, _passAS;
    // Start is called before the first frame update
    void Start()
    {
        _gm = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // With no ghosts left there is no active ghost to compare against.
        if (_gm._ghosts.Count > 0)
        {
            // Expects the entering collider's parent to have an ObjectData somewhere below it.
            int objectID = other.transform.parent.GetComponentInChildren<ObjectData>()._objectID * 10 + other.transform.parent.GetComponentInChildren<ObjectData>()._symbID;
            int ghostID = _gm._activeGhost.GetComponentInChildren<GhostData>()._objectID * 10;
            ghostID += _gm._activeGhost.GetComponentInChildren<GhostData>()._symbID;

            if (objectID == ghostID)
            {
                Debug.Log("DETECTION");
                _winAS.Play();
                other.transform.parent.gameObject.SetActive(false);

                Debug.Log("GG");
                _gm._activeGhost.gameObject.SetActive(false);
                _gm._ghosts.Remove(_gm._activeGhost);
                _gm._activeGhost = null;
                if (_gm._ghosts.Count > 0)
                {
                    _gm.ActiveGhost(0);
                }
                else
                {
                    _gm._gameOverPanel.SetActive(true);
                }
                // The score rises only on an exact match, after the queue has already moved on.
                _gm._score++;
            }
            else if (other.transform.parent.GetComponentInChildren<ObjectData>()._objectID == _gm._activeGhost.GetComponentInChildren<GhostData>()._objectID)
            {
                Debug.Log("DETECTION");
                _wrongAS.Play();
                other.transform.parent.gameObject.SetActive(false);

                Debug.Log("GG");
                _gm._activeGhost.gameObject.SetActive(false);
                _gm._ghosts.Remove(_gm._activeGhost);
                _gm._activeGhost = null;
                if (_gm._ghosts.Count > 0)
                {
                    _gm.ActiveGhost(0);
                }
                else
                {
                    _gm._gameOverPanel.SetActive(true);
                }
            }
            else
            {
                Debug.Log("WRONG !");
            }
        }
    }

}
