/*
 * Moves a CharacterController in the x/y plane from the shared CharacterControls input. While jump
 * is held, vertical speed grows; otherwise velocity eases toward zero. Each physics step pins z to
 * 0. UpdateMovements runs only when another script calls it.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]    	
public class VehicleController : MonoBehaviour {
    private CharacterController controller;
    private Vector2 currentVelocity = Vector2.zero;

    //Class that stores settings for the movements of the character.
    public PlatformerController.PlatformerControllerMovement movements = new PlatformerController.PlatformerControllerMovement();
    public PlatformerController.PlatformerControllerJumping jump = new PlatformerController.PlatformerControllerJumping();

	void Awake() {
        controller = GetComponent<CharacterController>();
	}

    void FixedUpdate()
    {
        Vector3 newPos = transform.position;
        newPos.z = 0;
        transform.position = newPos;
    }

    public void UpdateMovements()
    {
        CharacterControls input = CharacterControls.GetInstance();
        
        if (input.jumpInput) {
            // Adds 10 units per second each second held, e.g. about 0.167 per frame at 60 fps.
            currentVelocity.y += 10 * Time.deltaTime;
        }
        else {
            // With t equal to deltaTime, about 1.7% of the remaining velocity is removed per frame
            // at 60 fps.
            currentVelocity = Vector2.Lerp(currentVelocity, Vector2.zero, 1 * Time.deltaTime);
        }

        controller.Move((Vector3)(currentVelocity * Time.deltaTime));
    }
}
