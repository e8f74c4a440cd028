/*
 * Holds the shared behaviour for level platforms. It sets up collider and kinematic rigidbody, and
 * switches the layer so the player can jump up through pass-through platforms. It deals
 * environment damage from danger zones or touch, and moves kinematic platforms while reporting
 * contact to the player controller. Subclasses hook in through _Start and _Update, which run at
 * the end of Start and in the middle of Update.
 */
using UnityEngine;

public class Platform : Element {
  // Passthrough flag
  public bool passThrough;
  public bool isKinematic;
  public bool hurtPlayerOnTouch;
  public bool killPlayerOnTouch;
  
  // Layer setup constants
  static int passthroughLayer = 13;
  static int solidLayer = 12;
  
  public bool visible = true;
  
  public bool canCrunch = true;

  public bool dangerZoneKills;
  
  public bool hardcodedDangerZoneDirection;
  public Vector3 dangerZoneDirection = new Vector3(0, 1, 0);
  
  public Weapons dangerZoneType = Weapons.AXE;
  
  public bool conveyor;
  public float conveyorSpeed;
  
  /// <summary>
  /// These matrices hold the transform from the previous and the current Update. They are refreshed
  /// only for kinematic platforms.
  /// </summary>
  [System.NonSerialized]
  public Matrix4x4 lastWorldToLocalMatrix;
  
  [System.NonSerialized]
  public Matrix4x4 lastLocalToWorldMatrix;
  
  [System.NonSerialized]
  public Matrix4x4 currentWorldToLocalMatrix;
  
  [System.NonSerialized]
  public Matrix4x4 currentLocalToWorldMatrix;
  
  private Vector3 lastPosition;
 
  // Caching
  protected Transform _transform;

  // Passthrough-related variables
  private bool solid;
  private float height;

  // Keep the original position in memory
  private Vector3 originalPosition;
  
  public GameObject[] dangerZones;
  
  /// <summary>
  /// Moves the transform and the rigidbody together, so both agree on position and rotation.
  /// </summary>
  public void KinematicMove(Vector3 position) {
    transform.position = position;
    rigidbody.MovePosition(position);
    rigidbody.MoveRotation(transform.rotation);
  }
  
  /// <summary>
  /// With reset, any existing collider and rigidbody are destroyed and rebuilt: a MeshCollider when
  /// a MeshFilter exists, else a BoxCollider. Without reset, the existing collider is kept and only
  /// a missing rigidbody is added. Either way the rigidbody ends up kinematic with no gravity.
  /// </summary>
  public override void Setup(bool reset) {
    Collider collider = GetComponent<Collider>();
    if(reset && collider != null) {
      DestroyImmediate(collider);
      collider = null;
    }
    if(collider == null && reset) {
      MeshFilter meshFilter = GetComponent<MeshFilter>();
      
      if(meshFilter != null) {
        MeshCollider newCollider = gameObject.AddComponent<MeshCollider>();
        newCollider.sharedMesh = meshFilter.sharedMesh;
        collider = newCollider;
      }
      else {
        BoxCollider newCollider = gameObject.AddComponent<BoxCollider>();
        collider = newCollider;
      }
    }
    
    Rigidbody rigidbody = GetComponent<Rigidbody>();
    if(reset && rigidbody != null) {
      DestroyImmediate(rigidbody);
      rigidbody = null;
    }
    if(rigidbody == null) {
      rigidbody = gameObject.AddComponent<Rigidbody>();
    }
    rigidbody.mass = 1;
    rigidbody.drag = 0;
    rigidbody.useGravity = false;
    rigidbody.isKinematic = true;
    
    // The solid layer is assigned only on reset. Start sets it again through MakeSolid.
    if(reset) {
      gameObject.layer = solidLayer;
    }
    
    if(renderer != null) {   
      renderer.enabled = visible;
    }
  }
 
  public Transform GetCachedTransform() {
    if(_transform == null) {
      _transform = transform;
    }
    return _transform;
  }
 
  public Vector3 GetOriginalPosition() {
    return originalPosition;
  }
  
  /// <summary>
  /// Damage is 1, or 100000000 when dangerZoneKills is set. A ray from the platform toward the
  /// other collider's centre gives the hit point and normal. When the ray misses, the other
  /// object's position and dangerZoneDirection are used.
  /// </summary>
  public void OnTriggerEnter(Collider other) {
    // Objects on the platform's own layer are ignored, and nothing happens without a FightManager.
    if(other.gameObject.layer != gameObject.layer && FightManager.GetInstance() != null) {
      int damage = 1;
      if(dangerZoneKills) {
        damage = 100000000;
      }
      
      Vector3 hitNormal = dangerZoneDirection;
      Vector3 hitPoint = other.transform.position;
      
      if(other != null) {
        Ray ray = new Ray(_transform.position, (other.bounds.center - _transform.position).normalized);
        RaycastHit hit;
        
        if(other.Raycast(ray, out hit, Mathf.Infinity)) {
          hitPoint = hit.point;
          if(hardcodedDangerZoneDirection) {
            hitNormal = dangerZoneDirection;
          }
          else {
            // Negating the surface normal points the hit away from the platform, into the struck
            // object.
            hitNormal = -hit.normal;
          }
        }
      }
      
      FightManager.GetInstance().targetManager.HitElement(
        other.gameObject,
        hitNormal,
        hitPoint,
        damage,
        dangerZoneType,
        WeaponHitOrigin.ENVIRONMENT);
    }
  }
  
  void Start() {
    this._transform = transform;
    
    // Last and current matrices start equal, so the first kinematic Update sees no change.
    this.currentLocalToWorldMatrix = this._transform.localToWorldMatrix;
    this.currentWorldToLocalMatrix = this._transform.worldToLocalMatrix; 
    this.lastWorldToLocalMatrix  = this.currentWorldToLocalMatrix;
    this.lastLocalToWorldMatrix   = this.currentLocalToWorldMatrix;
    
    lastPosition = transform.position;
    // The height is captured once here and is the only value CheckHeight compares against.
    height = transform.position.y;
   
    MakeSolid();
    
    // Save the original position, useful for respawning
    originalPosition = transform.position;
    
    // Each danger zone gets a TriggerProxy whose target is this platform's GameObject.
    foreach(GameObject d in dangerZones) {
      d.AddComponent<TriggerProxy>().target = gameObject;
    }

    _Start();
  }
  
  // To be overriden
  protected virtual void _Start() {
  }
  
  /// <summary>
  /// The platform is solid while the player's y is at or above the stored height, and pass-through
  /// while the player is below it. A player at y 3 under a platform at height 5 can jump up through
  /// it, then lands on it once at or above 5.
  /// </summary>
  void CheckHeight() {
    
    if(solid && height > SceneInfo.GetInstance().playerTransform.position.y) {
      MakePassThrough();
    }
    
    if(!solid && height <= SceneInfo.GetInstance().playerTransform.position.y) {
      MakeSolid();
    }
  }
  
  void MakeSolid() {
    gameObject.layer = solidLayer;
    solid = true;
  }
  
  void MakePassThrough() {
    gameObject.layer = passthroughLayer;
    solid = false;
  }
  
  /// <summary>
  /// hurtPlayerOnTouch takes precedence: it deals 1 damage along the contact normal, or along
  /// dangerZoneDirection when that is hardcoded. killPlayerOnTouch deals 10000 along the contact
  /// normal.
  /// </summary>
  public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal) {
    if(hurtPlayerOnTouch) {
      Vector3 hitDirection = Vector3.up;
      if(hardcodedDangerZoneDirection) {
        hitDirection = dangerZoneDirection;
      }
      else {
        hitDirection = normal;
      }
    
      FightManager.GetInstance().targetManager.HitElement(
        player, // the hit gameObject
        hitDirection,
        point,
        1, // 1 PV (I know, that's puny)
        Weapons.AXE, // Weapon type
        WeaponHitOrigin.ENVIRONMENT);
    }
    else if(killPlayerOnTouch) {
      FightManager.GetInstance().targetManager.HitElement(
        player, // the hit gameObject
        normal,
        point,
        10000,
        Weapons.AXE, // Weapon type
        WeaponHitOrigin.ENVIRONMENT);
    }
  }

  protected override void OnCollisionStay(Collision collision) {
  }

  private bool hadFixedUpdate;
  void FixedUpdate() {
    hadFixedUpdate = true;
  }

  void Update() {
    if(passThrough) {
      CheckHeight();
    }

    _Update();

    // The platform is pulled back along its frame motion, extended by 0.4 units. From there a
    // sweep checks whether it would run into the player on the way to its new position.
    if(isKinematic) {
      this.lastWorldToLocalMatrix  = currentWorldToLocalMatrix;
      this.lastLocalToWorldMatrix = currentLocalToWorldMatrix;
      this.currentLocalToWorldMatrix = _transform.localToWorldMatrix;
      this.currentWorldToLocalMatrix = _transform.worldToLocalMatrix;

      float friction = 0.4f;

      // Simulate friction
      Vector3 newPosition = _transform.position;
      Vector3 motion = newPosition - lastPosition;


      // Put the platform in the middle of a tween between the last position and the new one
      motion += motion.normalized * friction;
      motion.z = 0;

      Debug.DrawLine(newPosition - motion, newPosition, Color.green);

      _transform.position = newPosition - motion;
      rigidbody.MovePosition(newPosition - motion);

      int oldLayer = gameObject.layer;
      // The layer is switched for the sweep only and restored below, whether or not the player was
      // hit.
      gameObject.layer = 20;
      RaycastHit contactPoint;
      if(rigidbody.SweepTest(motion.normalized, out contactPoint, motion.magnitude + 0.15f) && (contactPoint.collider.tag == "Player" || (contactPoint.collider.transform.parent != null && contactPoint.collider.transform.parent.tag == "Player"))) {
        rigidbody.MovePosition(newPosition);
        _transform.position = newPosition;
        rigidbody.MoveRotation(_transform.rotation);

        Vector3 contactPosition = contactPoint.point;
        contactPosition -= motion.normalized * 0.15f;
        contactPosition.z = 0;

        Debug.DrawLine(newPosition, contactPosition, Color.red);
        // The correction is how far the platform pushes into the player. In the example above, a
        // hit at distance 0.25 gives a correction of 0.4 in x.
        Vector3 correction = motion.normalized * (motion.magnitude + 0.15f - contactPoint.distance);
        correction.z = 0;
        Debug.DrawLine(contactPosition, contactPosition + correction, Color.green);

        PlatformerController.PlatformerMovingPlatformInfo pfi = PlayerManager.GetInstance().controller.AddOrUpdateMovingPlatform(this, collider);
        // The contact is stored in platform space, and its previous world position comes from last
        // frame's matrix. This lets the controller measure how far the platform carried the
        // player.
        pfi.localContact = transform.InverseTransformPoint(contactPosition);
        pfi.lastGlobalContact = lastLocalToWorldMatrix.MultiplyPoint(pfi.localContact);
        pfi.contactNormal = -contactPoint.normal;

        pfi.detectedDuringPhysicsStep = true;
        pfi.physicDelta = correction;
        pfi.lastUsed = -1;

        PlatformerController.ContactInfo contact = new PlatformerController.ContactInfo();
        contact.normal = -contactPoint.normal;
        contact.platform = this;
        PlayerManager.GetInstance().controller.AddContactNormal(contact);
      }
      else {
        rigidbody.MovePosition(newPosition);
        _transform.position = newPosition;
        rigidbody.MoveRotation(_transform.rotation);
      }
      gameObject.layer = oldLayer;
      
      lastPosition = newPosition;
    }

    if(hadFixedUpdate) {
      hadFixedUpdate = false;
    }

  }

  
  // To be overriden
  protected virtual void _Update() {
  }
}
