using UnityEngine;

public class GunComponent : MonoBehaviour
{
    /// <summary>
    /// Holds anchor points and prefabs only. This component runs no logic of its own.
    /// </summary>
    public Transform flarePos;
    public Transform shellPos;
    public GameObject flare;
    public GameObject shell;
    public GameObject impact;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
