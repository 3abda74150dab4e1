// Stand-in for the mobile first-person controller asset: the lookpad, the camera look that turns the player, footsteps, fast turn.
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class FP_Lookpad : MonoBehaviour
{
    // The finger's drag this frame: the virtual axes "Mouse X" and "Mouse Y".
    public Vector2 LookInput()
    {
        return new Vector2(CrossPlatformInputManager.GetAxis("Mouse X"), CrossPlatformInputManager.GetAxis("Mouse Y"));
    }
}

public class FP_CameraLook : MonoBehaviour
{
    // The player's sensitivity setting (the match menu's slider).
    public float mySensSetting = 1f;

    const float MaxPitch = 80f;

    float pitch;

    // Each frame the lookpad's x turns the player round its up axis and its y sets the camera's tilt:
    // one degree per unit of drag, times mySensSetting.
    void Update()
    {
        FP_Input input = GetComponent<FP_Input>();
        if (input == null || input.mobileInputs == null || input.mobileInputs.lookPad == null)
            return;
        Vector2 look = input.mobileInputs.lookPad.LookInput() * mySensSetting;
        if (look.x != 0f)
            transform.Rotate(0f, look.x, 0f);
        Camera cam = GetComponentInChildren<Camera>();
        if (cam == null)
            return;
        pitch = Mathf.Clamp(pitch - look.y, -MaxPitch, MaxPitch);
        cam.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
    }
}

public class FP_FootSteps : MonoBehaviour
{
}

public class FP_FastTurn : MonoBehaviour
{
}
