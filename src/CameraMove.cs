/*
 * Positions the camera in one of two modes, advanced only when LateUpdateCamera is called. It
 * either blends toward a target transform set by TransformTo, or trails an object set by Follow
 * with offsets, zoom through field of view and optional look-at pitch. In follow mode, x is
 * clamped once the maxLeft or maxRight marker comes on screen. Reset returns to basePos and the
 * original rotation, and Shake rolls the camera in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class CameraMove : MonoBehaviour
{
	public GameObject	 follow;
	public Transform	 transformTo;
	public GameObject    maxLeft;
	public GameObject    maxRight;
	/// <summary>
	/// Lerp factor for TransformTo, multiplied up on each update.
	/// </summary>
	float				 transformTimer;
	float				 transformSpeedFactor;
	float				 zoom;
	float				 camY;
    float                camZ;
    float                initFOV;
    float				 moveX;
    float                angleY;
	public Vector3		 basePos;
	public Quaternion	 orgRotation;
	public bool			 hover = false;
	public bool 	 	 freeze = false;
	public float		 lerpFactor;
	public bool			 doLookat = false;

	/// <summary>
	/// Horizontal limits captured while an edge marker is visible; 0 means no limit.
	/// </summary>
	private float        maxXLeft = 0;
	private float        maxXRight = 0;

	void Awake()
	{
		orgRotation = transform.rotation;
		lerpFactor = 1;
	}

    void Start()
    {
        // Follow computes the field of view from this value, so it must run after Start.
        initFOV = GetComponent<Camera>().fieldOfView;
    }

	public float getMoveX()
	{
		return(moveX);
	}
    
	public void Reset()
    {        
		follow       = null;
        transformTo  = null;
		transform.position = basePos;
		transform.rotation = orgRotation;
		doLookat = false;
	}
    	
	public void TransformTo(Transform transformToCam, float initTimer=0.0f, float speedFactor=1.0f)
	{
		transformTo = transformToCam;
        transformTimer = initTimer;
        transformSpeedFactor = speedFactor;
        follow = null;
		doLookat = false;

		// Keeps a positive starting factor so the multiplicative growth can begin.
		if (transformTimer < 0.01f)
		{
			transformTimer = 0.01f;
		}
    }
    
	public void Follow(GameObject go, float zoomIn, float moveCamX, float camHeight, float camDistance, float camAngleY=0)
	{
		follow = go;
		zoom   = zoomIn;
		camY   = camHeight;
        camZ   = camDistance;
		moveX  = moveCamX;
        angleY = camAngleY;
		transformTo = null;
		hover       = false;
        GetComponent<Camera>().fieldOfView = initFOV - zoomIn * 2.0f;
    }

	public void LateUpdateCamera()
	{
		if (freeze)
		{
			return;
		}
        
		float deltaTimeFactor = Game.deltaTimeFactor;
        
		if (transformTo != null)
		{

			transform.position = Vector3.Lerp(transform.position, transformTo.position, transformTimer);
			transform.rotation = Quaternion.Lerp(transform.rotation, transformTo.rotation, transformTimer);
			// With all factors at 1 this grows by about 17% per update, so 0.01 reaches 1 after
			// about 29 updates and Lerp lands on the target. Growth needs the product of the three
			// factors to be above 1.
			transformTimer *= 1.1721023f * transformSpeedFactor * deltaTimeFactor;
		}
        else if (follow != null)
	    {
			Vector3 oldPos = transform.position;
            
			transform.position = follow.transform.position;
            // Offset right along the camera's own axis, then up and forward in world space.
            transform.Translate(Vector3.right * moveX, Space.Self);
			transform.Translate(Vector3.up * camY, Space.World);
            transform.Translate(Vector3.forward * camZ, Space.World);
            Vector3 followPos = transform.position;
			// Zoom moves the camera by up to 8 units, so zoom 3 lowers it by 6, but never to less
			// than 0.5 above the target.
			followPos.y += Mathf.Clamp(-zoom, -4.0f, 4.0f) * 2.0f;
			
			if (followPos.y < follow.transform.position.y + 0.5f) {
				followPos.y = follow.transform.position.y + 0.5f;
			}
			
			// Moves 10% of the way per update, scaled by lerpFactor and frame time.
			followPos = Vector3.Lerp(oldPos, followPos, 0.1f * lerpFactor * deltaTimeFactor);
							
			transform.position = followPos;
        
			if (hover)
			{
				transform.position += new Vector3(Mathf.Sin(Time.timeSinceLevelLoad * 0.7f) * 0.1f, 0, Mathf.Sin(Time.timeSinceLevelLoad * 0.4f) * 0.3f);
			}
			
			Vector3 angles = orgRotation.eulerAngles;
			angles.y = angleY;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(angles), 0.08f * lerpFactor * deltaTimeFactor);

			if (doLookat)
			{
				// Only pitch comes from LookAt; yaw and roll keep the lerped values.
				Quaternion oldRot = transform.rotation;
				transform.LookAt(follow.transform);
				Vector3 newAngles = transform.rotation.eulerAngles;
				transform.rotation = Quaternion.Euler(newAngles.x, oldRot.eulerAngles.y, oldRot.eulerAngles.z);
			}

			// While the left marker is on screen, the previous x becomes a limit the camera may
			// not pass.
			if (GetComponent<Camera>().WorldToScreenPoint(maxLeft.transform.position).x > 0) {
				maxXLeft = oldPos.x;
			}

			if (GetComponent<Camera>().WorldToScreenPoint(maxRight.transform.position).x < Screen.width) {
				maxXRight = oldPos.x;
			}

			if (maxXLeft != 0) {
				if (transform.position.x < maxXLeft) {
					transform.SetX(maxXLeft);
				}
			}
			if (maxXRight != 0) {
				if (transform.position.x > maxXRight) {
					transform.SetX(maxXRight);
				}
			}
			
			// Limits clear once the camera crosses to the other side of x = 0.
			if (transform.position.x > 0) {
				maxXLeft = 0;
			}
			if (transform.position.x < 0) {
				maxXRight = 0;
			}
		}
	}    
	
	public void Shake(float duration) {
		StartCoroutine(ShakeCoRoutine(duration));
	}
	/// <summary>
	/// Rolls with a sine oscillation whose amplitude drops linearly from 3 degrees to 0 over
	/// duration, then restores the starting roll.
	/// </summary>
	public IEnumerator ShakeCoRoutine(float duration) {
		var origRotation = transform.rotation.eulerAngles.z;

		float shake = 0;
		float remain = duration;

		while (remain > 0) {
			remain -= Game.deltaTime;
			shake += 0.5f * Game.deltaTimeFactor;
			transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, Mathf.Sin(shake) * (3.0f * remain / duration));
			yield return null;
		}
        
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, origRotation);
	}
}
