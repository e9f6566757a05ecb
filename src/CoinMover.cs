using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies coins from one point of the screen to another, as a fee or a prize changes hands. The
/// coins leave one after another along an arc and have all arrived when the given time is over.
/// </summary>
public class CoinMover : MonoBehaviour
{
    public Coin prefabCoin;
    public int coinCount = 10;
    public float arcHeight = 60f;

    List<Coin> coins = new List<Coin>();
    Vector3 from;
    Vector3 to;

    public void Move(Vector3 from_, Vector3 to_, float duration)
    {
        Reset();
        from = from_;
        to = to_;
        for (int i = 0; i < coinCount; i++)
        {
            Coin coin = Instantiate(prefabCoin.gameObject, transform).GetComponent<Coin>();
            coin.gameObject.SetActive(true);
            coin.transform.position = from;
            // A coin flies for half the time; their starts spread over the other half (a negative
            // time waits).
            coin.speed = 2f / duration;
            coin.time = -(float)i / coinCount;
            coin.amplitude = Random.Range(-arcHeight, arcHeight);
            coins.Add(coin);
        }
    }

    public bool IsActive()
    {
        return coins.Count > 0;
    }

    /// <summary>
    /// Removes the coins still in flight.
    /// </summary>
    public void Reset()
    {
        foreach (Coin coin in coins)
        {
            Destroy(coin.gameObject);
        }
        coins.Clear();
    }

    void Update()
    {
        for (int i = coins.Count - 1; i >= 0; i--)
        {
            Coin coin = coins[i];
            coin.time += Time.unscaledDeltaTime * coin.speed;
            if (coin.time >= 1f)
            {
                Destroy(coin.gameObject);
                coins.RemoveAt(i);
                continue;
            }
            float t = Mathf.Clamp01(coin.time);
            coin.transform.position = Vector3.Lerp(from, to, t) + Vector3.up * (Mathf.Sin(t * Mathf.PI) * coin.amplitude);
        }
    }
}
