/*
 * Checks the game's scripts against the host's scene. xUnit builds a new instance for each test,
 * so the constructor reloads scene 0, which drops every object and runs the first frame that deals
 * the cards. Each test thus starts from a fresh deal. The tests drive the scripts as Program does:
 * they call GameManager directly, use Program.Show for the detector's trigger and
 * Program.RunFrames for time. They then read fields of the manager, the generator and the detector
 * to check dealing, ghost styling, movement, scoring, passing, game over and restart.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One class, so that the tests, which share the engine's one scene, never run in parallel.
public class GameTests
{
    /// <summary>
    /// These fields hold the scene of one test. After RestartGame they point at the replaced scene,
    /// so the restart test finds the new manager itself.
    /// </summary>
    private readonly GameManager _manager;
    private readonly ObjectPoolGenerator _generator;
    private readonly ObjectDetector _detector;

    public GameTests()
    {
        Program.Load();
        _manager = Object.FindObjectOfType<GameManager>();
        _generator = Object.FindObjectOfType<ObjectPoolGenerator>();
        _detector = Object.FindObjectOfType<ObjectDetector>();
    }

    [Fact]
    public void DealGivesEachCardItsGhostsObjectAndSymbol()
    {
        for (int i = 0; i < Program.CardCount; i++)
        {
            GameObject target = _generator._ImageTargets[i];
            // Exactly one card sits directly under each image target, and its object and symbol
            // must match the ghost dealt for that index.
            ObjectData card = Assert.Single(Object.FindObjectsOfType<ObjectData>(), data => data.transform.parent == target.transform);
            Assert.Equal(_generator._GhostListData[i]._objectID, card._objectID);
            Assert.Equal(_generator._GhostListData[i]._symbID, card._symbID);
        }
        Transform[] all = Object.FindObjectsOfType<Transform>();
        var holders = Object.FindObjectsOfType<ObjectData>().Select(card => (card.transform, card._ActionPoints, card._symbID))
            .Concat(_generator._GhostListData.Select(ghost => (ghost.transform, ghost._ActionPoints, ghost._symbID)));
        foreach ((Transform owner, Transform[] points, int symbol) in holders)
        {
            // A symbol copy named after the holder's symbol must hang under one of the holder's
            // action points, which sit directly under the holder.
            Assert.Contains(all, t => t.name == "Symbol " + symbol && points.Contains(t.parent) && t.parent.parent == owner);
        }
        Assert.Same(_manager._ghosts[0], _manager._activeGhost);
        Assert.True(_manager._activeGhost._isActive);
        Assert.All(Object.FindObjectsOfType<DetailPoint>(), point => Assert.False(point.GetComponent<MeshRenderer>().enabled));
    }

    [Fact]
    public void GhostStyleKeepsToItsRulesAndResets()
    {
        var diversifier = _manager._ghosts[0].GetComponent<GhostDiversifier>();
        SkinnedMeshRenderer[] parts = diversifier.Modifiers;
        // A hundred random rolls check that each rule holds over many styles, not just one draw.
        for (int roll = 0; roll < 100; roll++)
        {
            diversifier.GenerateGhostStyle();
            Assert.Equal(0, parts[1].GetBlendShapeWeight(0) + parts[1].GetBlendShapeWeight(1));
            Assert.True(!parts[2].gameObject.activeSelf || parts[2].GetBlendShapeWeight(0) < 100);
            Assert.InRange(Enumerable.Range(0, 4).Count(i => parts[0].GetBlendShapeWeight(i) > 0), 0, 1);
            // Moustache uses shapes 0 to 3 and glyph 0 to 1. Each of the first five weights must
            // be 0 or 100, at most one may be 100, and shapes past the count stay 0.
            foreach ((SkinnedMeshRenderer part, int shapes) in new[] { (parts[3], 4), (parts[4], 2) })
            {
                float[] weights = Enumerable.Range(0, 5).Select(part.GetBlendShapeWeight).ToArray();
                Assert.All(weights, weight => Assert.Contains(weight, new[] { 0f, 100f }));
                Assert.InRange(weights.Count(weight => weight == 100), 0, 1);
                Assert.All(weights.Skip(shapes), weight => Assert.Equal(0, weight));
            }
        }
        diversifier.ResetStyle();
        Assert.True(parts[2].gameObject.activeSelf);
        Assert.All(parts, part => Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(0, part.GetBlendShapeWeight(i))));
    }

    [Fact]
    public void TrackedActiveGhostComesForwardAndAsksForItsObject()
    {
        GhostBehaviour ghost = _manager._activeGhost;
        Vector3 start = ghost.transform.position;
        Vector3 waiting = _manager._ghosts[1].transform.position;
        _manager.SetGhostsTrackedStatusON();
        // Ten frames are a third of a second: the active ghost must have moved, while the waiting
        // ghost stays put.
        Program.RunFrames(10);
        Vector3 halfway = ghost.transform.position;
        Assert.NotEqual(start, halfway);
        Assert.Equal(waiting, _manager._ghosts[1].transform.position);
        _manager.SetGhostsTrackedStatusOFF();
        // With tracking lost, another second leaves the ghost where it stopped and shows no
        // bubble.
        Program.RunFrames(Program.FramesPerSecond);
        Assert.Equal(halfway, ghost.transform.position);
        Assert.False(ghost._dialogueBubble.activeSelf);
        ghost.SetPlayingModeON();
        // Three seconds in playing mode bring the ghost onto the asking position and show the icon
        // of the object it wants.
        Program.RunFrames(90);
        Assert.Equal(_manager._askingPos.position, ghost.transform.position);
        Assert.True(ghost._dialogueBubble.activeSelf);
        Assert.Same(_manager._askingIcons[ghost.GetComponent<GhostData>()._objectID], ghost._objectSprite.sprite);
    }

    [Fact]
    public void DetectorScoresTheMatchServesTheWrongSymbolAndIgnoresOtherObjects()
    {
        GhostBehaviour first = _manager._activeGhost;
        // The ghost's index in _GhostListData is also the index of the card dealt for it.
        int match = Array.IndexOf(_generator._GhostListData, first.GetComponent<GhostData>());
        var card = _generator._FoundObjects[match].GetComponent<ObjectData>();
        var other = _generator._FoundObjects[(match + 1) % Program.CardCount].GetComponent<ObjectData>();

        // The other card gets a different object ID, so showing it must change nothing: the same
        // ghost stays, the card stays active and no sound plays.
        other._objectID = (card._objectID + 1) % Program.ObjectCount;
        Program.Show(other.gameObject);
        Assert.Same(first, _manager._activeGhost);
        Assert.True(other.gameObject.activeSelf);
        Assert.False(_detector._winAS.isPlaying || _detector._wrongAS.isPlaying);

        // The matching card scores one point, plays the win sound, hides both card and ghost, and
        // makes another ghost active, now _ghosts[0].
        Program.Show(card.gameObject);
        Assert.Equal(1, _manager._score);
        Assert.True(_detector._winAS.isPlaying);
        Assert.False(card.gameObject.activeSelf);
        Assert.False(first.gameObject.activeSelf);
        GhostBehaviour second = _manager._activeGhost;
        Assert.Same(_manager._ghosts[0], second);
        Assert.NotSame(first, second);

        var wanted = second.GetComponent<GhostData>();
        // With the right object and the wrong symbol the player gets no point and the wrong sound,
        // yet card and ghost still go, leaving GhostCount - 2 ghosts.
        other._objectID = wanted._objectID;
        other._symbID = (wanted._symbID + 1) % Program.SymbolCount;
        Program.Show(other.gameObject);
        Assert.Equal(1, _manager._score);
        Assert.True(_detector._wrongAS.isPlaying);
        Assert.False(other.gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf);
        Assert.Equal(Program.GhostCount - 2, _manager._ghosts.Count);
        Assert.True(_manager._activeGhost._isActive);
    }

    [Fact]
    public void PassMovesToTheNextGhostWithNoPoint()
    {
        GhostBehaviour first = _manager._activeGhost;
        _manager.NextGhost();
        Assert.True(_detector._passAS.isPlaying);
        Assert.False(first.gameObject.activeSelf);
        Assert.DoesNotContain(first, _manager._ghosts);
        Assert.Same(_manager._ghosts[0], _manager._activeGhost);
        Assert.True(_manager._activeGhost._isActive);
        Assert.Equal(0, _manager._score);
    }

    [Fact]
    public void ServingTheLastGhostEndsTheGameWithTheScore()
    {
        // Passing all but one ghost leaves a single ghost, which card 0, rewritten to match it,
        // then serves.
        while (_manager._ghosts.Count > 1)
        {
            _manager.NextGhost();
        }
        var last = _manager._activeGhost.GetComponent<GhostData>();
        var card = _generator._FoundObjects[0].GetComponent<ObjectData>();
        card._objectID = last._objectID;
        card._symbID = last._symbID;
        Program.Show(card.gameObject);
        // One frame lets the game-over panel appear. "1/6" means one served ghost out of six.
        Program.RunFrames(1);
        Assert.True(_manager._gameOverPanel.activeSelf);
        Assert.Equal("1/6", _manager._scoreText.text);
    }

    [Fact]
    public void RestartDealsAFreshGame()
    {
        // The card matching the active ghost is shown and the next ghost is passed, so the score
        // is 1 before the restart.
        Program.Show(_generator._FoundObjects[Array.IndexOf(_generator._GhostListData, _manager._activeGhost.GetComponent<GhostData>())]);
        _manager.NextGhost();
        Assert.Equal(1, _manager._score);
        _manager.RestartGame();
        // The frame after restart runs the new scene. A different GameManager with score 0 and all
        // six ghosts active shows the scene was rebuilt.
        Program.RunFrames(1);
        var fresh = Object.FindObjectOfType<GameManager>();
        Assert.NotSame(_manager, fresh);
        Assert.Equal(0, fresh._score);
        Assert.Equal(Program.GhostCount, fresh._ghosts.Count);
        Assert.All(fresh._ghosts, ghost => Assert.True(ghost.gameObject.activeSelf));
        Assert.False(fresh._gameOverPanel.activeSelf);
        Assert.Same(fresh._ghosts[0], fresh._activeGhost);
    }
}
