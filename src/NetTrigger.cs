/*
 * Changes the ball's motion at a goal net. BallInGoal arms the entry check; the first Ball-tagged
 * entry disarms it and, for the side set below, arms one boost on exit. Reset also binds the
 * ball's sphere collider to the cloth, and 0.2 s after an entry that binding is cleared.
 */
using UnityEngine;

public class NetTrigger : MonoBehaviour 
{
	enum 				EnterDirection
	{
		FromLeft,
		FromRight
	}

	private bool 		allowEnter	= false;
	private bool 		allowExit	= false;
	public GoalPosition	position;
	public BoxCollider 	colliderBack;
	public Cloth        cloth;

	public void Reset()
	{
		allowEnter  			= false;
		allowExit 				= false;

		AssignBallSphereCollider();
	}

	public void BallInGoal()
	{
		allowEnter  			= true;
		allowExit				= false;
	}

	void Start() 
	{
		Reset();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (allowEnter && other.gameObject.CompareTag("Ball"))
		{
			Rigidbody 		ourRigidBody 	= other.gameObject.GetComponent<Rigidbody>();

			// Determine direction
			EnterDirection	direction		= (ourRigidBody.position.x > this.transform.position.x) ? EnterDirection.FromLeft : EnterDirection.FromRight;

			// Determine speed factor
			float			ballSpeed		= Mathf.Abs(ourRigidBody.velocity.x);

			float			ballSpeedFactor	= GameEngineMath.ScaleValueInvertedWithSourceClamped(ballSpeed, 0f, 25f, 0.8f, 0.7f);

			// Only the side named by the second condition arms the exit boost; the first side
			// leaves the ball unchanged.
			if ((position == GoalPosition.Right && direction == EnterDirection.FromRight) || 
				(position == GoalPosition.Left && direction == EnterDirection.FromLeft))
			{
				// Do nothing, momentum is already in the right direction
			}
			else if ((position == GoalPosition.Right && direction == EnterDirection.FromLeft) || 
					 (position == GoalPosition.Left && direction == EnterDirection.FromRight))
			{
				// Allow for exit
				allowExit   			 = true;
			}

			allowEnter 						= false;

			Invoke("RemoveSphereCollider", 0.2f);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (allowExit && other.gameObject.CompareTag("Ball"))
		{
			// Get velocity
			Rigidbody	ourRigidBody	= other.gameObject.GetComponent<Rigidbody>();

			Vector3		velocity		= ourRigidBody.velocity;

			// The exit boost multiplies x speed by 1.25, capped at 10 toward one side. For a Right
			// goal, -9 becomes -11.25 and is then held at -10.
			velocity.x					*= 1.25f;

			if (position == GoalPosition.Right)
			{
				if (velocity.x < -10f)
				{
					velocity.x 			= -10f;
				}
			}
			else if (position == GoalPosition.Left)
			{
				if (velocity.x > 10f)
				{
					velocity.x          = 10f;
				}
			}
			
			// Give the ball its new velocity
			ourRigidBody.velocity 			=  velocity;

			allowExit   					= false;
		}
	}
	

	private void AssignBallSphereCollider()
	{
		// Binds the ball only when the cloth has a slot and the first slot is empty; the array is
		// replaced by one pair.
		if (cloth.sphereColliders.Length > 0 && cloth.sphereColliders[0].first == null)
		{
			GameObject 	ball				= Global.global.game.ball.gameObject;

			if (ball != null)
			{
				cloth.sphereColliders		= new ClothSphereColliderPair[1] {new ClothSphereColliderPair(ball.GetComponent<SphereCollider>())};
			}
		}
	}

	private void RemoveSphereCollider()
	{
		if (cloth.sphereColliders.Length > 0 && cloth.sphereColliders[0].first != null)
		{
			// Puts back an empty pair so the next Reset can bind the ball again.
			cloth.sphereColliders		= new ClothSphereColliderPair[1] {default(ClothSphereColliderPair)};
		}
	}
}
