/*
 * Runs a frame-rate-scaled motion simulation for UI particles spawned from a prefab under a given
 * parent. Each GameEngineUIParticle owns one GameObject with a random velocity, per-frame rotation
 * and gravity chosen at creation. It destroys that object once it falls below a height or, if
 * enabled, shrinks to zero scale. GameEngineUIParticleEffect ticks its list of particles each
 * frame and drops those whose object is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameEngineUIParticle
{
	GameObject gameObject;
	Vector3 speed;
	Vector3 rotation;
	float gravity;
	float scaleMod;
	Vector2 scaleChange;
	/// <summary>
	/// Off unless a caller sets it; createCustomEffect leaves it false.
	/// </summary>
	public bool destroyOnZeroScale;
	/// <summary>
	/// World-space height below which Tick destroys the particle's object.
	/// </summary>
	public float destroyPositionY = -1;

	public GameEngineUIParticle(GameObject go, float minSpeedX, float maxSpeedX, float minSpeedY, float maxSpeedY,
		float minRotationX, float maxRotationX, float minRotationY, float maxRotationY, float minRotationZ,
		float maxRotationZ, float minGravity, float maxGravity, float scaleChangeX, float scaleChangeY)
	{
		gameObject = go;
		speed = new Vector3(
			Random.Range(minSpeedX, maxSpeedX),
			Random.Range(minSpeedY, maxSpeedY),
			0);
		rotation = new Vector3(
			Random.Range(minRotationX, maxRotationX),
			Random.Range(minRotationY, maxRotationY),
			Random.Range(minRotationZ, maxRotationZ));
		gravity = Random.Range(minGravity, maxGravity);
		scaleChange = new Vector2(scaleChangeX, scaleChangeY);
	}

	public bool NeedsDestruction()
	{
		return gameObject == null;
	}

	/// <summary>
	/// Speed, gravity and scale changes are multiplied by 60 * deltaTime, so they act per frame at
	/// 60 fps and scale with frame time otherwise; at 30 fps the factor is about 2. Rotation is
	/// applied unscaled on each call. After the object is destroyed, later calls do nothing and
	/// NeedsDestruction stays true.
	/// </summary>
	public void Tick()
	{
		if (gameObject != null)
		{
			Transform transform = gameObject.transform;
			if (transform.position.y < destroyPositionY)
			{
				GameObject.Destroy(gameObject);
				gameObject = null;
			}
			else
			{
				speed.y += gravity * 60 * Time.deltaTime;
				Vector3 pos = transform.position;
				pos += speed * 60 * Time.deltaTime;
				transform.position = pos;

				transform.Rotate(rotation);

				Vector3 scale = transform.localScale;
				scale.x += scaleChange.x * 60 * Time.deltaTime;
				scale.y += scaleChange.y * 60 * Time.deltaTime;

				// destroy entire particle if x or y scale reach zero
				if (destroyOnZeroScale && (scale.x <= 0 || scale.y <= 0))
				{
					GameObject.Destroy(gameObject);
					gameObject = null;
				}
				else
				{
					transform.localScale = scale;
				}
			}
		}
	}

}

public class GameEngineUIParticleEffect : MonoBehaviour
{
	/// <summary>
	/// Holds GameEngineUIParticle entries; an ArrayList cannot be changed while foreach walks it,
	/// so Update removes entries only after the loop.
	/// </summary>
	ArrayList activeParticles;

	public GameObject prefabParticle;

	void Awake()
	{
		activeParticles = new ArrayList();
	}

	void Update()
	{
		GameEngineUIParticle destroyParticle = null;
		foreach (GameEngineUIParticle particle in activeParticles)
		{
			particle.Tick();
			if (particle.NeedsDestruction())
			{
				destroyParticle = particle;
			}
		}
		// Only the last particle found needing removal in a pass is taken out; any others keep
		// ticking as no-ops and are removed on later frames.
		if (destroyParticle != null)
		{
			activeParticles.Remove(destroyParticle);
		}

	}

	/// <summary>
	/// Spawns particles by passing a fixed set of ranges to createCustomEffect.
	/// </summary>
	void createExplodeAndFallDownEffect(int cntParticles, GameObject parent)
	{
		createCustomEffect(cntParticles, parent, -1.5f, 1.5f, -1.5f, 1.5f, 
			0, 0, 0, 0, -10, 10, -120, -80, -2.0f, 1.0f); // some default values
	}

	/// <summary>
	/// Does nothing when prefabParticle is unset. Each instance is parented under parent with
	/// worldPositionStays false, keeping the prefab's local transform, and gets random motion from
	/// the given ranges; parent must not be null.
	/// </summary>
	void createCustomEffect(int cntParticles, GameObject parent, float minSpeedX, float maxSpeedX, float minSpeedY, float maxSpeedY, 
		float minRotationX, float maxRotationX, float minRotationY, float maxRotationY, float minRotationZ, float maxRotationZ, 
		float minGravity, float maxGravity, float scaleChangeX, float scaleChangeY)
	{
		if (prefabParticle != null)
		{
			for (int i = 0; i < cntParticles; ++i)
			{
				GameObject particle = GameObject.Instantiate(prefabParticle);
				if (particle != null)
				{
					particle.transform.SetParent(parent.transform, false);
					var particleObj = new GameEngineUIParticle(particle, minSpeedX, maxSpeedX, minSpeedY, maxSpeedY, minRotationX, maxRotationX, 
						minRotationY, maxRotationY, minRotationZ, maxRotationZ, minGravity, maxGravity, scaleChangeX, scaleChangeY);
					activeParticles.Add(particleObj);
				}
			}

		}

	}
}
