/*
 * Drives the match ball as a Unity Rigidbody. The kick methods turn a target point and a power
 * into a launch velocity through SetAcceleration, which also refreshes the flight preview.
 * FixedUpdate either pulls the ball toward fixedPos while it is held or lets physics fly it. Each
 * physics step it also updates speed, trail colour, the goal-line crossing point and the preview.
 * Collision and trigger callbacks play sounds and set hitPole and bounce. Playback mode skips
 * simulation, and OnPlayback saves and restores the trail and kinematic state around it.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	public const		int PREV_STEPS = 60;
	public const float	HardShot = 50;
	/// <summary>
	/// Predicted positions spaced 1/60 s apart, filled by DoPreviews; preview[0] is the current
	/// position.
	/// </summary>
	public Vector3[]	preview;
	public float		speed    = 0;
	public float		flyTime  = 0;

	/// <summary>
	/// A nonzero value means the ball is held and steered toward this point each physics step;
	/// Vector3.zero means free flight.
	/// </summary>
	public Vector3		fixedPos;
	/// <summary>
	/// When nonzero, the held ball is kinematic and kept at this height; zero keeps its physics
	/// height.
	/// </summary>
	public float		fixedHeight;

	[Header("Audio Clips")]
	public AudioClip	audioClipBallKick;
	public AudioClip	audioClipBallBounce;
	public AudioClip	audioClipBallPole;
	public AudioClip	audioClipBallFence;
	public AudioClip	audioClipBallStop;
	public AudioClip	audioClipBallNet;

	public float x
	{
		get {return transform.position.x;}
		set {transform.position = new Vector3( value, transform.position.y, transform.position.z );}
	}

	public float y
	{
		get {return transform.position.y;}
		set {transform.position = new Vector3( transform.position.x, value, transform.position.z );}
	}

	public float z
	{
		get {return transform.position.z;}
		set {transform.position = new Vector3( transform.position.x, transform.position.y, value );}
	}

	/// <summary>
	/// accX, accY and accZ read and write the Rigidbody velocity components.
	/// </summary>
	public float accX
	{
		get {return rigid.velocity.x;}
		set {rigid.velocity = new Vector3( value, rigid.velocity.y, rigid.velocity.z );}
	}

	public float accY
	{
		get {return rigid.velocity.y;}
		set {rigid.velocity = new Vector3( rigid.velocity.x, value, rigid.velocity.z );}
	}

	public float accZ
	{
		get {return rigid.velocity.z;}
		set {rigid.velocity = new Vector3( rigid.velocity.x, rigid.velocity.y, value );}
	}

	public  Vector3	pos3dPrev;
	/// <summary>
	/// Midpoint of the two step positions on either side of the |x| = 54 line, set in FixedUpdate
	/// when the ball crosses it.
	/// </summary>
	public	Vector3	posOverGoalLine;
	public  Vector3	dir;
	public  bool	hitPole;
	public	bool	bounce;
	/// <summary>
	/// Horizontal velocity (x, z) from the end of the previous physics step, used to damp the ball
	/// after a hard grass bounce.
	/// </summary>
	public	Vector2	accPrev;
	public  bool	hideTrail;
	
	public	Transform	shadow1;
	public	ParticleSystem grasParticle;
	
	Rigidbody	rigid;	
	Color		trailTargetColor;
	Game		game;
	
	/// <summary>
	/// Cooldown shared by the net and fence sounds, so repeated contacts within 0.05 s play only
	/// once.
	/// </summary>
	float		audioNetTimer;
	GameProfile	pp;
	Quaternion	shadowRot1;

	bool		 playbackTrailWasEnabled;
	bool	     playbackWasKinematic;

	public Material	 ballMaterial;
	public Texture ballDefaultTexture;

	void Awake()
	{
		preview = new Vector3[PREV_STEPS];
		game = Global.global.game;
		pp = GameEngineSingleton<GameProfile>.Instance;
		rigid = GetComponent<Rigidbody>();
		// Caps spin so the torque added in FixedUpdate cannot turn the ball faster than 20 rad/s.
		rigid.maxAngularVelocity = 20;
		// Stores the shadow's start rotation so LateUpdate can undo any rotation inherited from
		// the ball.
		shadowRot1 = shadow1.rotation;

		ballMaterial.mainTexture = ballDefaultTexture;
	}

	public void SetTexture(Texture2D texture)
	{
		ballMaterial.mainTexture = texture;
	}

	// reset ball
	public void Reset(float px, float py, float pz)
	{
		flyTime = 0;
		hitPole = false;
		bounce = false;
		transform.position = new Vector3(px, py, pz);
		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;
		trailTargetColor = Color.white;
		fixedPos = Vector3.zero;
		posOverGoalLine = Vector3.zero;
		speed = 0;
	}
	
	// set acceleration
	public void SetAcceleration(float accX, float accY, float accZ)
	{
		// Clears fixedPos and the kinematic flag, so a held ball is released into free flight, and
		// recomputes the preview from the new velocity.
		flyTime = 0;		
		hitPole = false;
		bounce = false;
		fixedPos = Vector3.zero;
		rigid.isKinematic = false;
		rigid.velocity = new Vector3(accX, accY, accZ);		
		DoPreviews();
	}
	
	// direct shot
	public void ShotTo(float xx, float zz, float power, bool header=false, bool overGoal=false)
	{
		float inPower = power;
		// Example: power 1 gives a horizontal speed of 30 and a lift of 9 plus the random term,
		// since 0.5..1.5 maps to 1..17; headers get no lift, and overGoal adds 8.
		power *= 30;
		dir = new Vector3(xx - transform.position.x, 0, zz - transform.position.z);
		dir.Normalize();
		float smoothedPower = GameEngineMath.ScaleValueWithSourceClamped(inPower, 0.5f, 1.5f, 1, 17) + game.RandomRange(0, 1);
		SetAcceleration(dir.x * power, (header ? 0 : smoothedPower) + (overGoal ? 8 : 0), dir.z * power);
		Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, power);
	}
	
    // direct pass
    public void PassTo(float xx, float zz, float power, bool toHead=false, bool playSound=true)
    {
        dir = new Vector3(xx - transform.position.x, 0, zz - transform.position.z);
        // Distance is capped at 30, so targets further away do not get ever stronger passes.
        float magnitude = Mathf.Clamp(dir.magnitude, 0, 30);
        // Example: power 1 at distance 24 gives a height of 5, plus 6 for the distance beyond 18,
        // so 11; the horizontal speed is 20 + 21.6 - 8.25 = 33.35.
        float passHeight = Mathf.Clamp(-7 + power * 12, 0, 15);
        if(magnitude > 18) {
            passHeight += Mathf.Clamp(magnitude - 18, 0, 15);
        }
        if (toHead) passHeight += 8;

        power = power * 20 + magnitude * 0.9f - passHeight * 0.75f;
        dir.Normalize();
        SetAcceleration(dir.x * power, passHeight, dir.z * power);
        if (playSound) Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, Defs.kVolumeBallKick);
    }

	public void PassHigh(float xx, float zz, float power)
	{
		dir = new Vector3(xx - transform.position.x, 0, zz - transform.position.z);
		dir.Normalize();
		// Lob: horizontal speed is 18 per unit of power and vertical speed is 25 + 3·power, so
		// power 1 gives 18 and 28.
		SetAcceleration(dir.x * power * 18, 25 + power * 3, dir.z * power * 18);
		Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, Defs.kVolumeBallKick);
	}
	
	public void PassHeader(float xx, float zz, bool fallrueck)
	{
		dir = new Vector3(xx - transform.position.x, 0, zz - transform.position.z);
		float magnitude = dir.magnitude;
		dir.Normalize();
		// Aims at head height: 3 when fallrueck is set, 4.4 otherwise.
		Vector3 target = new Vector3(xx, 2.0f * (fallrueck ? 1.5f : 2.2f), zz);
		Vector3 dist   = target - transform.position;
		float dMag     = dist.magnitude;
		// Flight time grows with distance, from 0.5 s at 6 units to 0.9 s at 30.
		float t        = GameEngineMath.ScaleValueWithSource(dMag, 6, 30, 0.5f, 0.9f);
		// Vertical launch speed that covers dist.y in time t against gravity, v = (dy + g·t²/2) /
		// t; horizontal speed is distance over t, raised by 1%.
		float jMag     = (dist.y + 0.5f * Mathf.Abs(Physics.gravity.y) * t * t) / t;
		SetAcceleration(dist.x * 1.01f / t, jMag, dist.z * 1.01f / t);
		Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, Defs.kVolumeBallKick);
	}
	
	void FixedUpdate()
	{
		// During replay the transform is driven externally, so no simulation runs.
		if (Game.playbackModeActive) return;

		flyTime += Game.deltaTime;
		audioNetTimer -= Game.deltaTime;

		if( fixedPos != Vector3.zero )
		{
			if( fixedHeight != 0 )
			{
				fixedPos.y = fixedHeight;
			}
			else
			{
				fixedPos.y = rigid.position.y;
			}

			// Kinematic only at a fixed height, so a ball held on the ground still responds to
			// gravity and collisions.
			rigid.isKinematic = fixedHeight != 0;
			// Moves half the remaining distance each step, which smooths the approach.
			rigid.position = Vector3.Lerp(rigid.position, fixedPos, 0.5f);
			dir = new Vector3(fixedPos.x - pos3dPrev.x, 0, fixedPos.z - pos3dPrev.z);
			dir.Normalize();

			if ((y > 1.25f) && (accY > 0))
			{
				accY = -1; // ball raised and falling further
			}
			if( fixedHeight == 0 )
			{
				// Rolls the ball in its travel direction.
				rigid.AddTorque( dir.z * 25, 0, -dir.x * 25, ForceMode.Impulse);
			}
		}
		else
		{
			rigid.isKinematic = false;
			// Free-flight spin is added only above speed 15 and grows with speed.
			if (speed > 15)
				rigid.AddTorque(accZ * 5 * (speed - 3), 0, -accX * 5 * (speed - 3), ForceMode.Impulse);							
		
			// Keeps the ball from sinking below the pitch plane.
			if( transform.position.y < 0 )
				transform.SetY(0);
		}
		
		// Update speed
		Vector2 linV = new Vector2(rigid.velocity.x, rigid.velocity.z);
		// Speed is horizontal only; vertical motion does not count toward the trail, sounds or
		// HardShot.
		speed = linV.magnitude;
		
		if (speed > HardShot)
			trailTargetColor = new Color (0.9f, 0.3f, 0.3f);		
		else
			trailTargetColor = Color.white;

		// Update trail renderer
		TrailRenderer tr = GetComponent<TrailRenderer>();		
		Color trailColor = Color.Lerp(tr.material.color, trailTargetColor, 0.08f);
		// The trail fades out 0.75 s into an out state or when hideTrail is set. Otherwise its
		// alpha is speed·0.05 - 0.1, clamped: speed 10 gives 0.4, 22 or more gives 1, and 2 or
		// less gives 0.
		if ((game.out_ != (int)(Game.OutState.kOutState_Inactive) && game.timer > 0.75f) || hideTrail)
			tr.material.color = new Color(trailColor.r, trailColor.g, trailColor.b, 0);
		else
			tr.material.color = new Color(trailColor.r, trailColor.g, trailColor.b, Mathf.Clamp01(speed*0.05f - 0.1f));
		
		DoPreviews();

		// trick, calculate ball position where it crosses goal line
		if (Mathf.Abs (pos3dPrev.x) < 54)
		{
			// The midpoint of the step's endpoints approximates where the ball crossed the |x| =
			// 54 line.
			if (Mathf.Abs (transform.position.x) >= 54)
			{
				posOverGoalLine = (pos3dPrev + transform.position) * 0.5f;
			}
		}

		pos3dPrev = transform.position;
		accPrev = new Vector2(accX, accZ);
		// Settles a nearly stopped ball by zeroing any leftover vertical velocity between 0.01 and
		// 0.5.
		if (speed < 0.2f)
		{
			if (Mathf.Abs(rigid.velocity.y) > 0.01f)
			{
				if (Mathf.Abs(rigid.velocity.y) < 0.5f)
				{
					rigid.velocity = Vector3.zero;
				}
			}
		}
	}

	// lateUpdate
	void LateUpdate()
	{
		// Keeps the shadow on the ground plane under the ball, with its original rotation.
		shadow1.transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
		shadow1.rotation = shadowRot1;
	}

	void OnTriggerEnter(Collider other) {
		// net
		Collider c = other.gameObject.GetComponent<Collider>();
		// The net sound scales with speed and reaches full volume at 10.
		if (c && c.material && c.material.name.StartsWith("Net"))
		{
			if (audioNetTimer < 0) {
				audioNetTimer = 0.05f;
				Game.PlayRecordableAudioClip(audioClipBallNet, Vector3.zero, Mathf.Clamp01(speed * 0.1f));
			}
		}
	}

	void OnCollisionEnter(Collision other) {
		if(other.collider.material.name.StartsWith("Pole")) // pole
		{
			// Pole volume is speed·0.375 kept within 0.675..1, so speed 2 gives 0.75.
			float volume = Mathf.Clamp(speed * 0.375f, 0.675f, 1.0f);
			Game.PlayRecordableAudioClip(audioClipBallPole, Vector3.zero, volume);
			hitPole = true;
		}
		else
		{
			// if ball bounces onto grass
			if( flyTime > 0.1f && Mathf.Abs(rigid.velocity.y) > 5 && other.gameObject.name == "LawnPhysic" )
			{
				// A bounce counts only after 0.1 s of flight with vertical speed above 5. Volume
				// is |vy|·0.0625, capped at 0.925, so 8 gives 0.5.
				Game.PlayRecordableAudioClip(audioClipBallBounce, Vector3.zero, Mathf.Clamp(Mathf.Abs(rigid.velocity.y)*0.0625f, 0, 0.925f));
				bounce = true;

				if (speed > 10)
				{
					// Grass particles only appear inside the pitch bounds |x| < 54 and |z| < 30.
					if (Mathf.Abs (transform.position.x) < 54 && Mathf.Abs (transform.position.z) < 30)
					{
						grasParticle.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
						grasParticle.transform.rotation = Quaternion.Euler(300,0,0);
						grasParticle.Play();
					}

					// reduced the speed of the ball after touchdown
					accX = accPrev.x * 0.6f;
					accZ = accPrev.y * 0.6f;
				}
			}
			// fence
			else if (other.gameObject.CompareTag("Fence"))
			{
				if (audioNetTimer < 0) {
					audioNetTimer = 0.05f;
					Game.PlayRecordableAudioClip(audioClipBallFence, Vector3.zero, Mathf.Clamp01(speed * 0.1f));
				}
			}
		}
	}

	/// <summary>
	/// Predicts 60 positions one frame (1/60 s) apart. Each horizontal step adds velocity/60, and
	/// height follows a parabola from the last ground contact. When a point drops below 0.335, the
	/// arc restarts at 0.335 with an upward speed of 65% of the last step's fall rate, and
	/// horizontal velocity is cut to 65%.
	/// </summary>
	void DoPreviews()
	{		
		preview[0] = transform.position;
		Vector3 velocity = rigid.velocity/60.0f;
		float gravity =-Physics.gravity.y*0.5f;
		float y     = transform.position.y;
		float accYY = accY;
		float prevTime = 0;
		for (int i=1; i<PREV_STEPS; i++)
		{
			preview[i] = preview[i-1] + velocity;	
			// Time since the last predicted bounce, so each arc starts fresh from that contact.
			float curTime = i/60.0f - prevTime;
			preview[i].y    = y + accYY * curTime - gravity * curTime * curTime;
		
			if (preview[i].y < 0.335f && i > 0)
			{
				accYY = -(preview[i].y - preview[i - 1].y) * 60 * 0.65f;
				velocity *= 0.65f;
				prevTime = i/60.0f;
				y = 0.335f;				
			}			
		}
	}
	
	void OnDrawGizmos()
	{
	}

	public void OnPlayback(bool playbackMode)
	{
		if (playbackMode) // enter playback mode
		{
			// Saves the trail and kinematic state. Enter and exit calls must alternate, or the
			// restore brings back the playback state.
			playbackTrailWasEnabled = GetComponent<TrailRenderer>().enabled;
			playbackWasKinematic = GetComponent<Rigidbody>().isKinematic;
			GetComponent<TrailRenderer>().enabled = false;
			GetComponent<Rigidbody>().isKinematic = true;
		}
		else // exit playback mode
		{
			GetComponent<TrailRenderer>().enabled = playbackTrailWasEnabled;
			GetComponent<Rigidbody>().isKinematic = playbackWasKinematic;
		} 
	}

	public void DisableBallKinematic() {
		return;
	}
}
