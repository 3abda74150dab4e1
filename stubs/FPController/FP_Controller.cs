// Stand-in for the mobile first-person controller asset: FP_Controller walks the player's CharacterController from the joystick.
using UnityEngine;

public class FP_Controller : MonoBehaviour
{
    public bool canControl = true;
    public float walkSpeed = 4f;
    public float runSpeed = 7f;
    // Runs straight ahead at runSpeed without the joystick.
    public bool runForrward;
    public bool cantRun;
    // Set by the game's scripts (aiming, attacking, slowed spine, free camera); the walk does not depend on them here.
    public bool aim;
    public bool attack;
    public bool spineSlow;
    public bool freeCam;

    CharacterController controller;
    FP_Input input;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        input = GetComponent<FP_Input>();
    }

    // Joystick up walks along the object's facing, right along its right side; speed walkSpeed.
    void Update()
    {
        if (!canControl)
            return;
        Vector2 stick = input != null ? (input.enabled ? input.MoveInput() : Vector2.zero) : FP_Input.StickAxes();
        float speed = walkSpeed;
        if (runForrward)
        {
            stick = new Vector2(0f, 1f);
            if (!cantRun)
                speed = runSpeed;
        }
        if (stick.magnitude > 1f)
            stick = stick.normalized;
        Vector3 forward = transform.forward;
        Vector3 right = transform.right;
        forward.y = 0f;
        right.y = 0f;
        Vector3 motion = (forward.normalized * stick.y + right.normalized * stick.x) * speed * Time.deltaTime;
        if (motion == Vector3.zero)
            return;
        if (controller != null)
            controller.Move(motion);
        else
            transform.position += motion;
    }
}
