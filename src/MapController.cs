/*
 * Moves the minimap image under a fixed player icon and turns the icon with the player's heading,
 * using the extents from the LevelController passed to OnStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapController : MonoBehaviour
{
    public RectTransform playerIcon;
    public RectTransform mapIcon;
    public Transform player;

    Transform playerDot;

    LevelController levelController;

    public void OnStart(LevelController level)
    {
        levelController = level;
        playerDot = level.dot;
        mapIcon.GetComponent<Image>().sprite = level.mapIcon;
    }

    void Update()
    {
        if (player == null || levelController == null)
        {
            return;
        }

        playerDot.position = new Vector3(player.position.x, 0, player.position.z);

        // Map X is maxXOnMap times local x over maxZOnTerra: local x 50, maxZOnTerra 100 and
        // maxXOnMap 200 give 100.
        float dotOnTerraX = playerDot.localPosition.z / levelController.maxXOnTerra;
        float dotOnTerraZ = playerDot.localPosition.x / levelController.maxZOnTerra;

        mapIcon.anchoredPosition = new Vector2(levelController.maxXOnMap * dotOnTerraZ, levelController.maxZOnMap * dotOnTerraX);


        playerIcon.eulerAngles = new Vector3(0 , 0, -player.eulerAngles.y);
    }
}
