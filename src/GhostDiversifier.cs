/*
 * Gives a ghost a random look by setting blend-shape weights on the five meshes in Modifiers, with
 * one setter per mesh. GenerateGhostStyle clears all the weights first, so calling it again
 * replaces the previous style instead of adding to it.
 */
using UnityEngine;

public class GhostDiversifier : MonoBehaviour
{
    public SkinnedMeshRenderer[] Modifiers;

    // Start is called before the first frame update
    void Start()
    {
        GenerateGhostStyle();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GenerateGhostStyle()
    {
        ResetStyle();
        SetBody();
        SetEyes();
        SetGlasses();
        SetStach();
        SetGlyph();
    }

    void SetBody()
    {
        // The int overloads exclude the upper bound, so the shape is 0 to 3 and the weight is 0 to
        // 99, even though the weight is stored as a float.
        int randModif = Random.Range(0, 4);

        float randValue = Random.Range(0, 100);

        Modifiers[0].SetBlendShapeWeight(randModif, randValue);
    }

    void SetEyes()
    {
        // Picks only shapes 2, 3 and 4, though ResetStyle clears 0 to 4.
        int randModif = Random.Range(2, 5);

        float randValue = Random.Range(0, 100);

        Modifiers[1].SetBlendShapeWeight(randModif, randValue);
    }

    void SetGlasses()
    {
        int randPalette = Random.Range(-1, 2);

        // Range(-1, 2) yields -1, 0 or 1, so the mesh is hidden in two cases out of three.
        if(randPalette <= 0)
        {
            Modifiers[2].gameObject.SetActive(false);
        }
        else
        {
            float randValue = Random.Range(0, 100);
            Modifiers[2].SetBlendShapeWeight(0, randValue);
        }
    }

    void SetStach()
    {
        int randPalette = Random.Range(-1, 4);

        // -1 means no shape; 0 to 3 sets one shape at full weight, so one ghost in five gets none.
        if (randPalette >= 0)
        {
            Modifiers[3].SetBlendShapeWeight(randPalette, 100);
        }
    }

    void SetGlyph()
    {
        int randPalette = Random.Range(-1, 2);

        if (randPalette >= 0)
        {
            Modifiers[4].SetBlendShapeWeight(randPalette, 100);
        }
    }

    public void ResetStyle()
    {
        for (int i = 0; i < 4; i++)
        {
            Modifiers[0].SetBlendShapeWeight(i, 0);
        }
        for (int i = 0; i < 5; i++)
        {
            Modifiers[1].SetBlendShapeWeight(i, 0);
        }
        // Re-enabled here because SetGlasses may have hidden it on an earlier call.
        Modifiers[2].gameObject.SetActive(true);
        Modifiers[2].SetBlendShapeWeight(0, 0);
        for (int i = 0; i < 4; i++)
        {
            Modifiers[3].SetBlendShapeWeight(i, 0);
        }
        for (int i = 0; i < 2; i++)
        {
            Modifiers[4].SetBlendShapeWeight(i, 0);
        }
    }
}
