// Stand-in for the MOBA health bar asset: a panel whose HealthBar holds a value between 0 and its maximum; nothing is drawn.
using System;
using UnityEngine;

public class MOBAHealthBarPanel : MonoBehaviour
{
    public MOBAHealthBar HealthBar = new MOBAHealthBar();
}

[Serializable]
public class MOBAHealthBar
{
    public float MaxValue = 1000f;
    [SerializeField] float value = 1000f;

    public float Value
    {
        get { return value; }
        set { this.value = Mathf.Clamp(value, 0f, MaxValue); }
    }
}
