// Plays Unity's part for the game's scripts: builds scene 0 as the editor would hold it, runs its
// frames, and turns typed commands into what the AR camera's tracking, the detector's physics trigger
// and the buttons would send.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// The counts size the built scene: GhostCount ghosts, CardCount tagged image targets, and
    /// ObjectCount object prefabs with as many asking icons. Each frame advances 1/FramesPerSecond
    /// seconds, so FramesPerSecond frames make one second.
    /// </summary>
    public const int ObjectCount = 3, SymbolCount = 3, GhostCount = 6, CardCount = 4, FramesPerSecond = 30;

    private const string Usage = "Commands: found, lost, card N (a listed card), pass, restart, wait.";

    public static void Main()
    {
        Load();
        ListCards();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The manager is looked up again for each line because restart loads the scene anew
            // and replaces it.
            var manager = Object.FindObjectOfType<GameManager>();
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int card = -1;
            // The index is checked against CardCount before use, so "card 7" or "card x" falls
            // through to the usage text instead of indexing _FoundObjects with it.
            bool isCard = words.Length == 2 && words[0] == "card" && int.TryParse(words[1], out card) && card >= 0 && card < CardCount;
            // A line with more or fewer than one word, other than a valid card command, becomes
            // the empty command. For example, "card 2" gives card and "pass now" gives the empty
            // command.
            string command = isCard ? "card" : words.Length == 1 ? words[0] : "";
            // Once the game-over panel shows, every command but restart is refused here, the empty
            // one included, before it reaches the scripts.
            if (manager._gameOverPanel.activeSelf && command != "restart")
            {
                Console.WriteLine("The game is over: only restart is taken.");
                continue;
            }
            switch (command)
            {
                case "found":
                    manager.SetGhostsTrackedStatusON();
                    break;
                case "lost":
                    manager.SetGhostsTrackedStatusOFF();
                    break;
                case "card":
                    Show(Object.FindObjectOfType<ObjectPoolGenerator>()._FoundObjects[card]);
                    break;
                case "pass":
                    manager.NextGhost();
                    break;
                case "restart":
                    manager.RestartGame();
                    // The first frame of the new scene deals the cards, so it must run before they
                    // are listed.
                    RunFrames(1);
                    ListCards();
                    break;
                case "wait":
                    break;
                default:
                    Console.WriteLine(Usage);
                    // continue skips the frames and the state print, so a line that is not
                    // understood costs no game time.
                    continue;
            }
            // Each accepted command, wait included, is followed by one second of frames, so moving
            // ghosts advance before the state is printed.
            RunFrames(FramesPerSecond);
            PrintState(Object.FindObjectOfType<GameManager>());
        }
    }

    /// <summary>
    /// Registers the builder as scene 0, loads it and runs the first frame, which deals the cards.
    /// </summary>
    public static void Load()
    {
        SceneManager.sceneBuilders = new Action[] { BuildScene };
        SceneManager.LoadScene(0);
        RunFrames(1);
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(1f / FramesPerSecond);
        }
    }

    // The card's object enters the detector's trigger; a card already taken away has no active collider.
    public static void Show(GameObject cardObject)
    {
        var collider = cardObject.GetComponentInChildren<Collider>();
        if (collider != null)
        {
            // The message goes to every behaviour on the detector's object, as the trigger's
            // collider would.
            Object.FindObjectOfType<ObjectDetector>().gameObject.SendMessage("OnTriggerEnter", collider);
        }
    }

    private static void ListCards()
    {
        GameObject[] cards = Object.FindObjectOfType<ObjectPoolGenerator>()._FoundObjects;
        for (int i = 0; i < cards.Length; i++)
        {
            var data = cards[i].GetComponent<ObjectData>();
            Console.WriteLine($"card {i}: object {data._objectID}, symbol {data._symbID}");
        }
    }

    private static void PrintState(GameManager manager)
    {
        GhostBehaviour ghost = manager._activeGhost;
        string state = "no active ghost";
        if (ghost != null)
        {
            var wanted = ghost.GetComponent<GhostData>();
            // The sprite name tells which icon the bubble shows. For example, "icon 2" is the icon
            // BuildScene made for object 2.
            string bubble = ghost._dialogueBubble.activeSelf ? "bubble shows " + ghost._objectSprite.sprite.name : "no bubble";
            state = $"{ghost.name} at {ghost.transform.position} wants object {wanted._objectID} with symbol {wanted._symbID}, {bubble}";
        }
        // The score text is shown only while the panel is up. After one of six ghosts was served
        // it reads "1/6".
        string over = manager._gameOverPanel.activeSelf ? "; game over: " + manager._scoreText.text : "";
        Console.WriteLine($"{state}; score {manager._score}; ghosts left {manager._ghosts.Count}{over}");
    }

    private static void BuildScene()
    {
        // Prefabs hang under an inactive root, so loading wakes none of their behaviours, frames
        // start and update none of them, and find calls skip them.
        GameObject prefabs = New("Prefabs", null);
        prefabs.SetActive(false);
        var manager = New("GameManager", null).AddComponent<GameManager>();
        manager._askingPos = New("Asking position", null).transform;
        // There is one icon per object ID, so icon k belongs to the prefab whose _objectID is k.
        manager._askingIcons = Enumerable.Range(0, ObjectCount).Select(k => new Sprite { name = "icon " + k }).ToArray();
        manager._gameOverPanel = New("Game over panel", null);
        // The panel stays hidden until the game ends; Main reads its activeSelf as the game-over
        // flag.
        manager._gameOverPanel.SetActive(false);
        manager._scoreText = New("Score text", manager._gameOverPanel).AddComponent<Text>();
        // List order matters: after the deal, the tests expect _ghosts[0] to be the active ghost.
        manager._ghosts = Enumerable.Range(0, GhostCount).Select(Ghost).ToList();

        var generator = New("Object pool generator", null).AddComponent<ObjectPoolGenerator>();
        // The symbols are named "Symbol k"; the tests find copies by that name.
        generator._SymbolPrefabs = Enumerable.Range(0, SymbolCount).Select(k => New("Symbol " + k, prefabs)).ToArray();
        generator._ObjectPrefabs = Enumerable.Range(0, ObjectCount).Select(k => ObjectPrefab(k, prefabs)).ToArray();
        for (int k = 0; k < CardCount; k++)
        {
            // Only the tag marks these objects as image targets, one per card.
            New("Image target " + k, null).tag = "ImageTarget";
        }

        GameObject detector = New("Object detector", null);
        var objectDetector = detector.AddComponent<ObjectDetector>();
        objectDetector._winAS = New("win", detector).AddComponent<AudioSource>();
        objectDetector._wrongAS = New("wrong", detector).AddComponent<AudioSource>();
        objectDetector._passAS = New("pass", detector).AddComponent<AudioSource>();
    }

    // Ghosts stand in a row five units behind the asking position.
    private static GhostBehaviour Ghost(int k)
    {
        GameObject ghost = New("ghost " + k, null);
        // k - 2.5 spreads the six ghosts from x = -2.5 (ghost 0) to x = 2.5 (ghost 5), one unit
        // apart.
        ghost.transform.position = new Vector3(k - 2.5f, 0, 5);
        var behaviour = ghost.AddComponent<GhostBehaviour>();
        behaviour._dialogueBubble = New("Dialogue bubble", ghost);
        behaviour._objectSprite = New("Object sprite", behaviour._dialogueBubble).AddComponent<SpriteRenderer>();
        ghost.AddComponent<GhostData>()._ActionPoints = ActionPoints(ghost);
        // The part order is fixed: the tests index Modifiers 0 to 4 in this order.
        ghost.AddComponent<GhostDiversifier>().Modifiers = new[] { "Body", "Eyes", "Glasses", "Moustache", "Glyph" }
            .Select(part => New(part, ghost).AddComponent<SkinnedMeshRenderer>()).ToArray();
        return behaviour;
    }

    // The collider sits below the object, so that its parent holds the ObjectData.
    private static GameObject ObjectPrefab(int k, GameObject prefabs)
    {
        GameObject obj = New("Object " + k, prefabs);
        var data = obj.AddComponent<ObjectData>();
        data._objectID = k;
        data._ActionPoints = ActionPoints(obj);
        New("Collider", obj).AddComponent<Collider>();
        return obj;
    }

    private static Transform[] ActionPoints(GameObject owner)
    {
        // Each owner gets two action points, each with a renderer and a DetailPoint; the tests
        // expect those renderers to be off after the deal.
        return Enumerable.Range(0, 2).Select(k =>
        {
            GameObject point = New("Action point " + k, owner);
            point.AddComponent<MeshRenderer>();
            point.AddComponent<DetailPoint>();
            return point.transform;
        }).ToArray();
    }

    private static GameObject New(string name, GameObject parent)
    {
        var created = new GameObject(name);
        // A null parent leaves the object at the scene root.
        created.transform.parent = parent?.transform;
        return created;
    }
}
