using UnityEngine;

/// <summary>
/// One sparkle of a GlitterManager: shown at a random point of the emitting area, it grows and
/// fades out, then hides itself so the manager can use it again.
/// </summary>
public class Glitter : MonoBehaviour
{
    const float kLifeTime = 0.6f;

    float delay;
    float age;

    public void Activate(float delay, float width, float height, float z)
    {
        this.delay = delay;
        age = 0;
        transform.localPosition = new Vector3(Random.Range(-width, width) * 0.5f, Random.Range(-height, height) * 0.5f, z);
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        age += Time.deltaTime;
        // Grows to full size at half its life, then shrinks away.
        float size = 1 - Mathf.Abs(age / kLifeTime * 2 - 1);
        transform.localScale = Vector3.one * Mathf.Max(0, size);
        if (age >= kLifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
