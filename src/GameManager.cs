/*
 * Runs the ghost queue: the first Update activates the ghost at _ghostIndex, and each later step
 * removes the active ghost and activates whichever ghost is then first in _ghosts. GhostBehaviour
 * and ObjectDetector read and write _activeGhost, _ghosts and _score directly, so the list is
 * shared state. When the list is empty, Update shows the game-over panel with the score.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private bool _isInitialized;
    
    public bool _isStarted;
    public List<GhostBehaviour> _ghosts;
    public GhostBehaviour _activeGhost;
    public int _ghostIndex;

    public Transform _askingPos;
    public Sprite[] _askingIcons;

    public int _score;
    public GameObject _gameOverPanel;
    public Text _scoreText;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // StartGame sets the flag only when no ghost is active yet, so this retries on later
        // frames until activation happens.
        if(!_isInitialized)
        {
            StartGame();
        }
        // Runs on every frame once the list is empty, rewriting the text and showing the panel
        // again each time.
        if (_ghosts.Count <= 0)
        {
            _scoreText.text = _score + "/6";
            _gameOverPanel.SetActive(true);
        }
    }

    //DEBUT DE JEU
    public void StartGame()
    {
        if(_activeGhost == null)
        {
            ActiveGhost(_ghostIndex);
            _isInitialized = true;
        }
    }

    public void ActiveGhost(int ghostIndex)
    {
        Debug.Log("Activate Ghost");
        _activeGhost = _ghosts[ghostIndex];
        _activeGhost._isActive = true;          
    }

    public void SetGhostsTrackedStatusON()
    {
        foreach (var ghost in _ghosts)
        {
            ghost._isTracked = true;
        }
    }

    public void SetGhostsTrackedStatusOFF()
    {
        foreach (var ghost in _ghosts)
        {
            ghost._isTracked = false;
        }
    }

    public void NextGhost()
    {
        FindObjectOfType<ObjectDetector>()._passAS.Play();
        _activeGhost.gameObject.SetActive(false);
        Debug.Log("NEXT");
        if (_ghosts.Count > 0)
        {
            _activeGhost.gameObject.SetActive(false);
        }
        // Removal shifts the remaining ghosts down, so index 0 below is the next ghost in list
        // order.
        _ghosts.Remove(_activeGhost);
        _activeGhost = null;
        if (_ghosts.Count > 0)
        {
            ActiveGhost(0);
        }
    }

    //RESTART GAME
    public void RestartGame()
    {
        SceneManager.LoadScene(0);
    }
}
