using System.Collections.Generic;
using UnityEngine;

public class ThrowChainsawController : MonoBehaviour
{
    public Vector3 forward;

    float speed = 20f;
    float lifeTime = 1.5f;
    float radius = 1f;

    GameController gameController;
    List<PlayerController> touched = new List<PlayerController>();

    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        transform.position += forward * speed * Time.deltaTime;

        // Every client sees the saw fly; the monster's client (the thrower's) sends the damage.
        if (!gameController.myPlayer.monster)
            return;

        PlayerController monster = gameController.myPlayer;
        Collider[] cols = Physics.OverlapSphere(transform.position, radius);

        foreach (var col in cols)
        {
            if (col.CompareTag("Player"))
            {
                PlayerController hunter = col.GetComponent<PlayerController>();

                if (hunter != null && !hunter.monster && hunter.currHp > 0 && !touched.Contains(hunter))
                {
                    touched.Add(hunter);

                    float damage = Random.Range(monster.minDamage * 2, monster.maxDamage * 2);
                    damage *= hunter.getDmgMultiplicator;

                    var cloud = Instantiate(monster.damageCloud, gameController.canvasController.transform, false);
                    cloud.GetComponent<DamageCloudController>().GetSettings(damage, col.bounds.center, monster.mainCamera, 2);

                    col.GetComponent<PhotonView>().RPC("GetDamage", PhotonTargets.All, damage, monster.photonView.owner.ID);
                }
            }
        }
    }
}
