// Stand-in for the mobile first-person controller asset: FP_Input and the on-screen Inputs (joystick axes, lookpad, buttons).
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class FP_Input : MonoBehaviour
{
    public Inputs mobileInputs;

    // The joystick: the virtual axes "Horizontal" and "Vertical".
    public Vector2 MoveInput()
    {
        return StickAxes();
    }

    internal static Vector2 StickAxes()
    {
        return new Vector2(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
    }
}

public class Inputs : MonoBehaviour
{
    public FP_Lookpad lookPad;
    public Button crouchButton;
}
