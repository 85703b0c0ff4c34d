/*
 * Drives one ghost: while it is both tracked and active it glides toward the manager's asking
 * position, and on arrival it shows a dialogue bubble with the icon of the object it wants.
 */
using UnityEngine;

public class GhostBehaviour : MonoBehaviour
{
    private GameManager _gm;
    
    public bool _isTracked;
    public bool _isActive;

    public bool _isAsking;
    public GameObject _dialogueBubble;
    public SpriteRenderer _objectSprite;



    // Start is called before the first frame update
    void Start()
    {
        _gm = FindObjectOfType<GameManager>();
        _dialogueBubble.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (_isTracked && _isActive)
        {
            // Moves at most 3 units per second and stops exactly on the target instead of
            // overshooting.
            transform.position = Vector3.MoveTowards(transform.position, _gm._askingPos.position, 3f * Time.deltaTime);
        }

        // The _isAsking flag means the bubble is set up only once per arrival.
        if (transform.position == _gm._askingPos.position && !_isAsking)
        {
            _objectSprite.sprite = _gm._askingIcons[GetComponentInChildren<GhostData>()._objectID];
            _dialogueBubble.SetActive(true);
            _isAsking = true;
        }

        if(_isActive && _isTracked && _gm._activeGhost != this)
        {
            _gm._activeGhost = this;
        }
    }

    public void SetPlayingModeON()
    {
        _isTracked = true;
    }

    public void SetPlayingModeOFF()
    {
        _isTracked = false;
    }
}
