/*
 * Serializable references for one weapon: model, flare and shell spawn points and prefabs, impact
 * and trace effects, audio, plus special colors, materials and SleekRender camera settings.
 */
using UnityEngine;

[System.Serializable]
public class Weapon
{
    public GameObject body;

    public Transform flarePos;

    public Transform shellPos;

    public GameObject flare;

    public GameObject shell;

    public GameObject impact;

    public GameObject trace;

    public AudioSource audioFx;
    public GameObject specialFx;

    public Transform posBody;
    public Transform posHands;

    public Color[] specialColors;
    public Material[] specialMaterials;
    public SleekRender.SleekRenderSettings[] specialCameraSettings;
}
