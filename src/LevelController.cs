/*
 * Activates a random subset of a level's totems, offerings and barrels and shares which ones were
 * chosen with the other players. Start gives each object's controller its index in its array, so
 * the indices that Construct records name the same objects on every client. Construct switches on
 * inactive objects picked at random until each count is used up, reports the totem count to the
 * GameController, then sends the level id and all three index pools through a Photon RPC. The
 * terrain and map extents are read by the minimap to scale player positions.
 */
using SleekRender;
using UnityEngine;

public class LevelController : MonoBehaviour
{
    public SleekRenderSettings levelCameraSettings;

    public Transform monsterSpawn;
    public Transform huntersSpawn;

    public GameObject[] totems;
    public GameObject[] offerings;
    public GameObject[] barrels;


    public int totemCount;
    public int offeringCount;
    public int barrelCount;

    
    public GameController gameController;

    /// <summary>
    /// Hold the array indices of the objects that Construct activated, one entry per activated
    /// object.
    /// </summary>
    int[] totemIdPool;
    int[] offeringIdPool;
    int[] barrelIdPool;

    public Transform dot;
    public Sprite mapIcon;

    public float maxXOnTerra;
    public float maxZOnTerra;

    public float maxXOnMap;
    public float maxZOnMap;

    public void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

       

        for (int i = 0; i < totems.Length; i++)
        {

            totems[i].GetComponent<TotemController>().totemId = i;
        }

        for (int i = 0; i < offerings.Length; i++)
        {
            offerings[i].GetComponent<OfferController>().offerId = i;
        }

        for (int i = 0; i < barrels.Length; i++)
        {
            barrels[i].GetComponent<BarrelController>().barrelId = i;
        }
    }


    public void Construct()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        totemIdPool = new int[totemCount];
        offeringIdPool = new int[offeringCount];
        barrelIdPool = new int[barrelCount];

        gameController.countOfTotems = totemIdPool.Length;
        gameController.debugText.text = "count of totems: " + gameController.countOfTotems;

        // Retries until totemCount inactive totems are switched on, so the count must not exceed
        // the number of inactive totems, and it ends at zero.
        while (totemCount > 0)
        {
            int rand = Random.Range(0, totems.Length);

            if (!totems[rand].activeInHierarchy)
            {
                totems[rand].SetActive(true);
                totemCount--;
                // Filled from the end: with totemCount 3 the first pick goes to index 2 and the
                // last to index 0.
                totemIdPool[totemCount] = rand;
            }

        }

        while (offeringCount > 0)
        {
            int rand = Random.Range(0, offerings.Length);

            if (!offerings[rand].activeInHierarchy)
            {
                offerings[rand].SetActive(true);
                offeringCount--;
                offeringIdPool[offeringCount] = rand;
            }
        }


        while (barrelCount > 0)
        {
            int rand = Random.Range(0, barrels.Length);

            if (!barrels[rand].activeInHierarchy)
            {
                barrels[rand].SetActive(true);
                barrelCount--;
                barrelIdPool[barrelCount] = rand;
            }
        }


        gameController.photonView.RPC("GetLevelPool", PhotonTargets.Others, gameController.levelId, totemIdPool, offeringIdPool, barrelIdPool);
    }
}
