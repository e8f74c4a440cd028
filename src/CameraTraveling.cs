/*
 * Moves a camera rig after a target. Each ForceUpdate step builds a goal from the target plus
 * offsets, clamps it inside the active camera zone, and smooths toward it, or snaps there when
 * teleporting. Zones come from SetBoundaries or from a custom override. Entering one sets its
 * position and rotation offsets, flips water visuals when the underwater flag changes, and
 * remeasures how much world the view spans. The clamp then keeps view edges inside the zone's
 * closed sides. hammerVerticalOffset and Rumble add a short downward shift and a random shake on
 * top.
 */
using UnityEngine;

public class CameraTraveling : MonoBehaviour {

	private static CameraTraveling instance;
	
	public Transform cameraTransform;
	public Transform target;
	public Transform alternateTarget;
	public FullScreenFader fullScreenFader;
	public bool travel = true;
	public float cameraDampSpeed = 0.18f;
	public float offsetDampSpeed = 0.4f;
	public GameObject[] waterPlanes;

	public bool useRealTime;
	public bool lookUp;
	public float lookUpDelta;
	/// <summary>
	/// Overrides zone selection in RestrictPosition while it is non-null.
	/// </summary>
	private EditableLevel.CameraBoundaries customCameraBoundaries;
	public Vector3 morePositionOffset = Vector3.zero;
	public Vector3 moreRotationOffset = Vector3.zero;
	public float hammerVerticalOffset;
	
	public Transform targetTransform;

	private Vector2 cameraHorizontalOffset;
	private Vector2 cameraVerticalOffset;
	private float cameraDistance;
	
	private EditableLevel.CameraBoundaries[] _boundaries;
	/// <summary>
	/// Index of the zone now applied, or -1 when none is.
	/// </summary>
	private int lastBoundary = -1;
	
	private bool realBoundaries;
	
	private Vector3 positionOffset = Vector3.zero;
	private Vector3 rotationOffset = Vector3.zero;
	private Vector3 currentPositionOffset = Vector3.zero;
	private Vector3 currentRotationOffset = Vector3.zero;
	private Vector3 currentRotation = Vector3.zero;
	private Camera _camera;
	
	private Vector3 positionVelocity = Vector3.zero;
	private Vector3 rotationVelocity = Vector3.zero;
	private Vector3 positionOffsetVelocity = Vector3.zero;
	private Vector3 rotationOffsetVelocity = Vector3.zero;
	
	private float lastRealTime;

	private bool rumble = false;
	private float rumbleForce = 0.2f;
	private Timer rumbleTimer = new Timer ();
	private Vector3 rumbleDelta;
	
	/// <summary>
	/// Awake normally sets the instance. The scene search only runs if this is asked for before
	/// that.
	/// </summary>
	public static CameraTraveling GetInstance() {
		if (instance == null) {
			instance = (CameraTraveling) FindObjectOfType(typeof(CameraTraveling));
		}
		return instance;
	}

	/// <summary>
	/// Out-of-range indexes are ignored. SetBoundaries must have run first, since the array is
	/// read.
	/// </summary>
	public void SetZoneEnabled(int index, bool en) {
		if (index >= 0 && index < _boundaries.Length) {
			_boundaries[index].enabled = en;
		}
	}
	
	void Awake() {
		instance = this;
	    _camera = Camera.main;
	}

	/// <summary>
	/// Drops custom bounds and extra offsets and forgets the current zone. It then snaps the
	/// camera, which can be skipped under ForceUpdate's early-out conditions.
	/// </summary>
	public void ResetAllSettings() {
		lastBoundary = -1;
		DisableCustomBoundaries ();
		morePositionOffset = Vector3.zero;
		moreRotationOffset = Vector3.zero;
		targetTransform = null;
		alternateTarget = null;
		Teleport ();
	}
	
	void Start() {
		lastRealTime = Time.realtimeSinceStartup;
		
	    _camera = Camera.main;
		// Zeroes the main camera's local pose. ComputeCameraMargins moves this transform and then
		// reads the camera's position, so the camera is expected to sit on the rig.
		_camera.transform.localPosition = Vector3.zero;
		_camera.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// The previous custom bounds, or else the current zone, serve as the old state, so underwater
	/// switching compares against what was really active.
	/// </summary>
	public void SetCustomBoundaries(EditableLevel.CameraBoundaries b) {
		EditableLevel.CameraBoundaries old = customCameraBoundaries;
		if (old == null && lastBoundary >= 0)
			old = _boundaries [lastBoundary];
		customCameraBoundaries = b;
		ApplyNewBoundary (old, b);
	}

	/// <summary>
	/// Reapplies the current zone, with the custom bounds as the old state, before clearing them.
	/// </summary>
	public void DisableCustomBoundaries() {
		if (lastBoundary >= 0) {
			ApplyNewBoundary (customCameraBoundaries, _boundaries [lastBoundary]);
		}
		if (customCameraBoundaries != null)
			customCameraBoundaries = null;
	}
	
	public void Rumble() {
		Rumble (0.2f, 0.5f);
	}

	public void Rumble(float force, float time) {
		rumbleForce = force;
		rumbleTimer.realTime = true;
		rumbleTimer.SetInterval (time);
		rumbleTimer.ReStart ();
		rumble = true;
	}
	
	/// <summary>
	/// Copies the array, not the zone objects, so SetZoneEnabled changes the caller's zone
	/// instances too.
	/// </summary>
	public void SetBoundaries(EditableLevel.CameraBoundaries[] boundaries) {
		ResetAllSettings ();
		_boundaries = new EditableLevel.CameraBoundaries[boundaries.Length];
		for (int i = 0; i < _boundaries.Length; i++)
			_boundaries [i] = boundaries [i];
		lastBoundary = -1;
	}

	public void SetDistance(float dst) {
		cameraDistance = dst;
	}
	
	public void Teleport() {
		ForceUpdate (true);
	}
	
	/// <summary>
	/// Temporarily poses the rig at the unsmoothed goal, measures, then restores the pose. This
	/// also calls ComputeTargetPosition, which decays hammerVerticalOffset once more.
	/// </summary>
	private void ComputeCameraMargins (float planeDepth, bool realBounds) {
		Quaternion q = transform.rotation;
		Vector3 prevPos = transform.position;
		
		Vector3 targetPosition = ComputeTargetPosition();
		targetPosition += positionOffset + morePositionOffset;
		Quaternion aimRotation = Quaternion.Euler(rotationOffset + moreRotationOffset);

		transform.position = targetPosition;
		transform.rotation = aimRotation;
		
		if (realBounds) {
			
			// Casts rays through the four screen corners onto the plane z = planeDepth. Unity
			// screen y = 0 is the bottom edge, so .x of the vertical offset is the bottom margin
			// and .y the top. A ray that misses the plane leaves its corner at the zero vector.
			Plane cameraPositionPlane = new Plane(Vector3.back, new Vector3(0f, 0f, planeDepth));
			Vector3 topLeftPoint = Vector3.zero;
			Vector3 topRightPoint = Vector3.zero;
			Vector3 bottomRightPoint = Vector3.zero;
			Vector3 bottomLeftPoint = Vector3.zero;
			
			Vector3 cp = _camera.transform.position;
			
			Ray r = _camera.ScreenPointToRay(new Vector3(0f, 0f, 0f));
			float enter;
			if (cameraPositionPlane.Raycast(r, out enter)) {
				topLeftPoint = r.GetPoint(enter);
			}
			r = _camera.ScreenPointToRay(new Vector3(Screen.width, 0f, 0f));
			if (cameraPositionPlane.Raycast(r, out enter)) {
				topRightPoint = r.GetPoint(enter);
			}
			r = _camera.ScreenPointToRay(new Vector3(Screen.width, Screen.height, 0f));
			if (cameraPositionPlane.Raycast(r, out enter)) {
				bottomRightPoint = r.GetPoint(enter);
			}
			r = _camera.ScreenPointToRay(new Vector3(0f, Screen.height, 0f));
			if (cameraPositionPlane.Raycast(r, out enter)) {
				bottomLeftPoint = r.GetPoint(enter);
			}
			
			float da = Mathf.Abs(cp.x - topLeftPoint.x);
			float db = Mathf.Abs(cp.x - bottomLeftPoint.x);
			// Each side takes the larger gap of its two corners, so a tilted view still fits.
			cameraHorizontalOffset.x = Mathf.Max(da, db);
			da = Mathf.Abs(cp.x - topRightPoint.x);
			db = Mathf.Abs(cp.x - bottomRightPoint.x);
			cameraHorizontalOffset.y = Mathf.Max(da, db);
			
			da = Mathf.Abs(cp.y - topLeftPoint.y);
			db = Mathf.Abs(cp.y - topRightPoint.y);
			cameraVerticalOffset.x = Mathf.Max(da, db);
			da = Mathf.Abs(cp.y - bottomRightPoint.y);
			db = Mathf.Abs(cp.y - bottomLeftPoint.y);
			cameraVerticalOffset.y = Mathf.Max(da, db);
			
		} else {
			// Measures the full screen width and height at depth −nearClipPlane and uses the same
			// value for both sides.
			float nearDepth = -_camera.nearClipPlane;
			cameraHorizontalOffset.x = Vector3.Distance(_camera.ScreenToWorldPoint(new Vector3(0f, 0f, nearDepth)), _camera.ScreenToWorldPoint(new Vector3(Screen.width, 0f, nearDepth)));
			cameraHorizontalOffset.y = cameraHorizontalOffset.x;
			
			cameraVerticalOffset.x = Vector3.Distance(_camera.ScreenToWorldPoint(new Vector3(0f, 0f, nearDepth)), _camera.ScreenToWorldPoint(new Vector3(0f, Screen.height, nearDepth)));
			cameraVerticalOffset.y = cameraVerticalOffset.x;
		}

		transform.rotation = q;
		transform.position = prevPos;
	}
	
	/// <summary>
	/// Besides building the goal, this decays hammerVerticalOffset on every call. The decay rate is
	/// cameraDampSpeed × 50 per second: 9 units per second at 0.18, so an offset of 4 clears in
	/// about 0.44 s.
	/// </summary>
	private Vector3 ComputeTargetPosition() {
		Vector3 targetPosition;
		if (alternateTarget != null)
			targetPosition = alternateTarget.position;
		else
			targetPosition = target.position;
		
		if (lookUp)
			targetPosition.y += lookUpDelta;
		
		targetPosition.y -= hammerVerticalOffset;
		if (hammerVerticalOffset > 0f)
			hammerVerticalOffset -= Time.deltaTime * cameraDampSpeed * 50f;
		if (hammerVerticalOffset < 0f)
			hammerVerticalOffset = 0f;

		// Fixes depth at −cameraDistance. The position offset's z is added afterwards in
		// ForceUpdate.
		targetPosition.z = -cameraDistance;
		
		return targetPosition;
	}

	public void ForceUpdate(bool teleport) {
		if (!gameObject.active) return;
		// Frozen while the game is paused unless real time is used, and when there is no target.
		if ((!useRealTime && Time.timeScale == 0f) || target == null) return;

		float dt;
		if (useRealTime) {
			// lastRealTime is refreshed before the travel check, so re-enabling travel does not
			// produce one huge step.
			dt = Time.realtimeSinceStartup - lastRealTime;
			lastRealTime = Time.realtimeSinceStartup;
		} else {
			dt = Time.deltaTime;
		}
		
		if (!travel)
			return;

		Vector3 targetPosition;

		if (targetTransform != null) {
			targetPosition = targetTransform.position;
			currentRotationOffset = targetTransform.rotation.eulerAngles;
			// Wraps the angles into −180..180 so SmoothDamp turns the short way. For example, 350
			// becomes −10 instead of sweeping back through 0.
			if (currentRotationOffset.x > 180f) currentRotationOffset.x -= 360f;
			if (currentRotationOffset.y > 180f) currentRotationOffset.y -= 360f;
			if (currentRotationOffset.z > 180f) currentRotationOffset.z -= 360f;
		} else {
			targetPosition = ComputeTargetPosition();
			if (teleport) {
				currentPositionOffset = positionOffset + morePositionOffset;
				currentRotationOffset = rotationOffset + moreRotationOffset;
			} else {
				currentPositionOffset = Vector3.SmoothDamp(currentPositionOffset, positionOffset + morePositionOffset, ref positionOffsetVelocity, offsetDampSpeed, Mathf.Infinity, dt);
				currentRotationOffset = Vector3.SmoothDamp(currentRotationOffset, rotationOffset + moreRotationOffset, ref rotationOffsetVelocity, offsetDampSpeed, Mathf.Infinity, dt);
			}

			targetPosition.x += currentPositionOffset.x;
			targetPosition.y += currentPositionOffset.y;
			targetPosition.z += currentPositionOffset.z;
			// Only this branch is clamped. A fixed targetTransform pose is used as it is.
			targetPosition = RestrictPosition(targetPosition);
		}
		
		
		if (teleport) {
			transform.position = targetPosition;
			transform.rotation = Quaternion.Euler(currentRotationOffset);
			currentRotation = currentRotationOffset;
			positionVelocity = Vector3.zero;
			rotationVelocity = Vector3.zero;
			positionOffsetVelocity = Vector3.zero;
			// Zeroed so the next smooth step starts from rest instead of carrying old momentum.
			rotationOffsetVelocity = Vector3.zero;
		} else {
			Vector3 p = transform.position;
			p = Vector3.SmoothDamp(p, targetPosition, ref positionVelocity, cameraDampSpeed, Mathf.Infinity, dt);
			transform.position = p;
			currentRotation = Vector3.SmoothDamp(currentRotation, currentRotationOffset, ref rotationVelocity, cameraDampSpeed, Mathf.Infinity, dt);
			transform.rotation = Quaternion.Euler(currentRotation);
		}
				
		if (rumble) {
			if (rumbleTimer.Update()) {
				rumble = false;
			} else {
				// Shakes up to ±rumbleForce on each axis, added after smoothing.
				rumbleDelta = new Vector3((UnityEngine.Random.Range (-1f, 1f) * rumbleForce), (UnityEngine.Random.Range (-1f, 1f) * rumbleForce), (UnityEngine.Random.Range (-1f, 1f) * rumbleForce));
				transform.position += rumbleDelta;
			}
		}
	}

	private void ApplyNewBoundary(EditableLevel.CameraBoundaries oldBoundaries, EditableLevel.CameraBoundaries newBoundaries) {
		
		// Expects a non-null new zone. When the underwater flag flips, water planes get a negative
		// y scale while underwater, and the underwater effect follows the flag.
		if (oldBoundaries != null && oldBoundaries.underwater != newBoundaries.underwater) {
			// Sink planes !
			foreach (GameObject p in waterPlanes) {
				Vector3 scale = p.transform.localScale;
				scale.y = Mathf.Abs(scale.y) * Mathf.Sign(newBoundaries.underwater ? -1 : 1);
				p.transform.localScale = scale;
			}
			Water3UnderwaterEffect underwaterEffect = _camera.GetComponent<Water3UnderwaterEffect>();
			if(underwaterEffect != null) {
				underwaterEffect.enabled = newBoundaries.underwater;
			}
		}
		if (newBoundaries.enableOffset) {
			positionOffset = newBoundaries.positionOffset;
			rotationOffset = newBoundaries.rotationOffset;
		} else {
			positionOffset = Vector3.zero;
			rotationOffset = Vector3.zero;
		}
		realBoundaries = newBoundaries.realBounds;
		
		ComputeCameraMargins (newBoundaries.realBoundsDepth, realBoundaries);
	}
	
	/// <summary>
	/// With custom bounds the zone search is skipped. Otherwise the current zone is kept while it
	/// is enabled and still contains the point, so overlapping zones don't flicker. Failing that,
	/// the first enabled zone in array order that contains the point is chosen. If none does, the
	/// last zone still clamps.
	/// </summary>
	private Vector3 RestrictPosition(Vector3 pos) {
		if (_boundaries == null || _boundaries.Length <= 0) {
			return pos;
		}
		bool found = false;
		Vector3 rPos = pos;

		if (customCameraBoundaries != null)
			found = true;
		
		Rect currentBounds;
		if (!found && lastBoundary >= 0 && lastBoundary < _boundaries.Length) {
			currentBounds = _boundaries[lastBoundary].bounds;
			if (_boundaries[lastBoundary].enabled && currentBounds.Contains(pos)) {
				found = true;
			}
		}
		
		if (!found) {
			for (int i = 0; i < _boundaries.Length; i++) {
				if (!_boundaries[i].enabled)
					continue;
				
				currentBounds = _boundaries[i].bounds;
				if (currentBounds.Contains(pos)) {
					if (i != lastBoundary) {

						EditableLevel.CameraBoundaries old = null;
						if (lastBoundary >= 0)
							old = _boundaries[lastBoundary];
						EditableLevel.CameraBoundaries newone = _boundaries[i];
						ApplyNewBoundary(old, newone);
						
						lastBoundary = i;
					}
					found = true;
					break;
				}
			}
		}
		
		EditableLevel.CameraBoundaries cBoundaries = null;
		if (customCameraBoundaries != null)
			cBoundaries = customCameraBoundaries;
		else if (lastBoundary >= 0 && lastBoundary < _boundaries.Length)
			cBoundaries = _boundaries[lastBoundary];
		
		if (cBoundaries != null) {
			
			Rect bounds = cBoundaries.bounds;
			// Shrinks each closed side by the view margin. For example, bounds x = 0, width = 100
			// with margins 10 left and 12 right gives x clamped to 10..88.
			if (!cBoundaries.openLeft) {
				bounds.x += cameraHorizontalOffset.x;
				bounds.width -= cameraHorizontalOffset.x;
			}
			if (!cBoundaries.openRight) {
				bounds.width -= cameraHorizontalOffset.y;
			}
			if (!cBoundaries.openBottom) {
				bounds.y += cameraVerticalOffset.x;
				bounds.height -= cameraVerticalOffset.x;
			}
			if (!cBoundaries.openTop) {
				bounds.height -= cameraVerticalOffset.y;
			}
			rPos.x = Mathf.Min(rPos.x, bounds.xMax);
			// Max runs last, so if the shrunk rect ends up narrower than the view, its left or
			// bottom edge wins.
			rPos.x = Mathf.Max(rPos.x, bounds.xMin);
			rPos.y = Mathf.Min(rPos.y, bounds.yMax);
			rPos.y = Mathf.Max(rPos.y, bounds.yMin);
		}

		return rPos;
	}
}
