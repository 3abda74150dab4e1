/*
 * Subtracts a random amount between 75 and 100 from the linked health bar.
 */
using UnityEngine;

public class HpBar : MonoBehaviour
{
    public MOBAHealthBarPanel bar;

    public void Calculated()
    {
        bar.HealthBar.Value -= Random.Range(75f, 100f);
    }
}
