using UnityEngine;

[RequireComponent( typeof( Rigidbody ) )]
public class CustomCharacterController : MonoBehaviour
{
	public bool isGrounded;
	// Should the character align itself to the floor ?
	public bool alignToFloor;
	
	public bool isOnPlayer;
	public bool isOnEnemy;
	
	// Skin depth to make sure we never cross an intersection ledge
	// Character will appear to float at a distance from other elements
	public float skinWidth = 0.15f;
	
	public float maximumStep = 0.1f;
	
	public LayerMask totallyIgnoreLayers = 0;
	
	public float angleLimit = 17.46f;
	
		
	// Internal attached rigidbody
	private Rigidbody _rigidbody;
	
	
	private Vector3 currentNormal = Vector3.up;
	private Vector3 currentNormalSmooth = Vector3.zero;
	
	// Transform cache for performances
	private Transform _transform;

	private void Awake()
	{
		isGrounded = false;
		
		// Cache Rigidbody
		_rigidbody = GetComponent<Rigidbody>();
		
		// Cache Transform target
		_transform = transform;
		
		// Force non gravity mode (we will be asking the controller to move using kinematic mode)
		_rigidbody.useGravity = false;
		_rigidbody.isKinematic = true;
	}
	
	
	
	// Recursion controller
	static int maximumRecursion = 10;
	int currentRecursion;
	
	/// <summary>
	/// Moves by delta with a rigidbody sweep; on a blocking hit it stops skinWidth short and slides
	/// the rest along the surface by recursing.
	/// </summary>
	private Vector3 _Move( Vector3 delta )
	{		
		// Recursion
		currentRecursion ++;
		
		// Direction to move
		Vector3 direction = delta.normalized;
		
		// Distance to move
		float mDistance = delta.magnitude;
		
		float deltaXDirection = Mathf.Abs( delta.x );
		
		Vector3 position = _transform.position;
		
		Vector3 finalPosition = position + delta;
		
		
		Debug.DrawRay( transform.position, delta, Color.green );
		
		
		// Force wake up (rigidbody can be the WORST)
		if ( _rigidbody.IsSleeping() )
		{
			_rigidbody.WakeUp();
		}
		
		RaycastHit hit;
		
		// Cast ray
		bool didHit = _rigidbody.SweepTest( direction, out hit, mDistance + skinWidth );
		
		if ( didHit )
		{
			Debug.DrawRay( hit.point, hit.normal, new Color( 0.8f, 0.3f, 0.4f ) );
			
			// hit.distance - skinWidth can be negative when already inside the skin, which pushes
			// the character back.
			Vector3 newDelta = direction * ( hit.distance - skinWidth );
			
			Vector3 newPosition = position + newDelta;
			
			if ( hit.normal.y > 0.1f )
			{
				isGrounded = true;
			}
			
			if ( hit.normal.y > 0.1f )
			{
				if ( hit.collider.gameObject.layer == LayerMask.NameToLayer( "Ennemy" ) )
				{
					isOnEnemy = true;
				}
				else if ( hit.collider.gameObject.layer == LayerMask.NameToLayer( "Player" ) || hit.collider.gameObject.layer == LayerMask.NameToLayer( "CharacterControllerHack" ) )
				{
					isOnPlayer = true;
				}
			}

			if ( Vector3.Dot( hit.normal, direction ) < 0 )
			{
				if ( hit.distance < 0 )
				{
					Debug.Log( "Distance to hit negative" );
				}
					
				// Sweep test to next position
				// If test results in hit ( hit again !, search for tangeant..)
				
				// = amount of delta left to do (to slide along the plane)
				float leftDeltaX = deltaXDirection - ( hit.distance - skinWidth );
				
				// After 10 nested slides the move is cancelled and the character stays at its
				// start position.
				if ( currentRecursion > maximumRecursion )
				{
					// Don't forget to cancel current move !!
					Debug.LogWarning( "Warning : Character controller recursion limit reached (should not happen !)");
					
					newPosition = position;
				}
				else if ( Mathf.Abs(hit.normal.y) > Mathf.Sin( angleLimit * Mathf.Deg2Rad ) 
					|| ( 
						// If normal is going backward, it doesn't prevent us from going forward ( well.. )
						Mathf.Sign( hit.normal.x ) == Mathf.Sign( direction.x ) ) 
						)
				{
					// Project normal onto XY plane
					Vector3 projec = Vector3.zero;
					// Tangent of the hit normal in the XY plane, flipped below to point the same X
					// way as the move.
					projec.y = -Mathf.Sign(delta.x)*hit.normal.x;
					projec.x = Mathf.Sign(delta.x)*hit.normal.y;
					
					if ( Mathf.Sign( direction.x ) != Mathf.Sign( projec.x ) )
					{
						projec = -projec;
					}
					
					projec.Normalize();
					projec *= leftDeltaX;
					
					// The position is committed before recursing because _Move measures from
					// _transform.position.
					_transform.position = newPosition;
					rigidbody.MovePosition( _transform.position );
					
					
					newPosition += projec;
					finalPosition = newPosition;
					
					return _Move( finalPosition - _transform.position );
				}
			}
			
			finalPosition = newPosition;
		}
		
		// Apply delta
		Vector3 ddelta = finalPosition - _transform.position;
		
		
		_transform.position = finalPosition;
		rigidbody.MovePosition( _transform.position );
		
		
		return ddelta;
	}
	
	
	/// <summary>
	/// Resets the contact flags and the recursion count on every call; the flags only describe this
	/// move.
	/// </summary>
	public Vector3 Move( Vector3 delta )
	{
		isGrounded = false;
		isOnPlayer = false;
		isOnEnemy = false;
		currentRecursion = 0;
		
		
		// Used to ignore shuriken !
		Physics.IgnoreLayerCollision( LayerMask.NameToLayer( "shuriken" ), gameObject.layer, true );
		
		Vector3 appliedDelta = _Move( delta );
		rigidbody.MovePosition( _transform.position );
		rigidbody.MoveRotation( _transform.rotation );
		
		if ( alignToFloor )
		{
			AlignToFloor();
		}
		
		// Used to ignore shuriken !
		Physics.IgnoreLayerCollision( LayerMask.NameToLayer( "shuriken" ), gameObject.layer, false );
		
		return appliedDelta;
	}
	
	
	private void AlignToFloor()
	{
		RaycastHit hit;
		Ray ray = new Ray( _transform.position, -_transform.up );
		if ( Physics.Raycast( ray, out hit, Mathf.Infinity ) )
		{
			Vector3 n = hit.normal;
			n.z = 0;
			n.Normalize();
			
			// Normal is flattened to XY and eased over 0.1 s so rotation follows slopes without
			// snapping.
			currentNormal = Vector3.SmoothDamp( currentNormal, n, ref currentNormalSmooth, 0.1f );
			_transform.rotation = Quaternion.FromToRotation( Vector3.up, currentNormal );
		}
	}
}
