/*
 * Holds per-coin animation values and its UI image; no behaviour here.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coin : MonoBehaviour {
	public float time;
	public float speed;
	public float amplitude;
	public float sinBase;
	public Image image;
}
