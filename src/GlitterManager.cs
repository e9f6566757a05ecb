/*
 * Keeps a fixed pool of 50 glitter objects, made from the prefab as children of this object and
 * deactivated in Start, and reactivates them at random while isEmitting is true. Each frame,
 * Update adds the elapsed time to collectedDeltaTime and runs one tick for every 0.01 s stored.
 * Each tick has a glitterChance in 100 chance to take the next pool slot in ring order, if that
 * slot is inactive, and start it over this object's scaled rect. InitGlitters must run before
 * Reset, because DeactivateAllGlitter reads every list slot.
 */
using System.Collections;
using UnityEngine;

public class GlitterManager : MonoBehaviour
{

    private const int MAX_CNT_GLITTER = 50;
    private const int STD_GLITTER_CHANCE = 4;
    public GameObject prefabGlitter;

    public bool isEmitting;

    /// <summary>
    /// Ring cursor into glitters; it is advanced before each read, so the first slot handed out is
    /// index 1.
    /// </summary>
    private int lastActivatedIndex = 0;
    private float collectedDeltaTime = 0;

    /// <summary>
    /// Untyped list filled once by InitGlitters; reads need a cast to GameObject.
    /// </summary>
    ArrayList glitters = new ArrayList(MAX_CNT_GLITTER);

    private int glitterChance = 10;
    private float activationDelta = 0.01f;

    // Use this for initialization
    void Start()
    {
        isEmitting = true;
        collectedDeltaTime = 0;
        InitGlitters();
        Reset();
    }

    private void Update()
    {
        if (isEmitting)
        {
            collectedDeltaTime += Time.deltaTime;
            // Whole ticks owed, e.g. 0.035 s stored gives 3 ticks; the 0.005 s left carries to the
            // next frame through the subtraction below.
            int calculatedCnt = (int)(collectedDeltaTime / activationDelta);

            for (int cnt = 0; cnt < calculatedCnt; cnt++)
            {
                // Integer Range excludes 100, so it yields 0–99 and a value of 10 gives a 10%
                // chance.
                if (UnityEngine.Random.Range(0, 100) < glitterChance)
                {
                    // A null here means the next slot is still active; that tick spawns nothing
                    // and no other slot is tried.
                    GameObject glitterObject = GetInactiveGlitter();
                    if (glitterObject != null)
                    {
                        glitterObject.SetActive(true);

                        Glitter glitter = glitterObject.GetComponent<Glitter>();

                        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

                        glitterObject.transform.SetParent(null);
                        glitterObject.transform.SetParent(gameObject.transform);
                        // The first sibling is drawn first, so in UI the glitter sits behind the
                        // other children.
                        glitterObject.transform.SetAsFirstSibling();

                        glitter.Activate(0, rectTransform.rect.width * gameObject.transform.localScale.x, rectTransform.rect.height * gameObject.transform.localScale.y, -50);
                    }
                }
                collectedDeltaTime -= activationDelta;
            }
        }
    }

    private GameObject GetInactiveGlitter()
    {
        // Wraps to 0 after slot 49.
        lastActivatedIndex = lastActivatedIndex + 1;
        if (lastActivatedIndex >= MAX_CNT_GLITTER)
        {
            lastActivatedIndex = 0;
        }
        GameObject glitterObject = (GameObject)glitters[lastActivatedIndex];
        if (glitterObject != null && !glitterObject.activeSelf)
        {
            return glitterObject;
        }

        return null;
    }

    private void InitGlitters()
    {
        for (int cnt = 0; cnt < MAX_CNT_GLITTER; cnt++)
        {
            GameObject glitterObject = Instantiate(prefabGlitter);
            glitters.Add(glitterObject);

            glitterObject.transform.SetParent(gameObject.transform);
        }
    }

    private void Reset()
    {
        DeactivateAllGlitter();
        isEmitting = true;
    }

    private void DeactivateAllGlitter()
    {
        for (int cnt = 0; cnt < MAX_CNT_GLITTER; cnt++)
        {
            GameObject glitterObject = (GameObject)glitters[cnt];
            glitterObject.SetActive(false);
        }
    }
}
