using UnityEngine;

public class TurrelController : MonoBehaviour
{
    public string specialId;

    public GameObject mainPart;
    public GameObject autoAim;

    public PlayerController ownerPlayer;
    public bool main;

    public float minDamage;
    public float maxDamage;

    float hp = 500f;
    float range = 20f;
    bool opened;

    Animator anim;
    GameController gameController;

    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        anim = mainPart.GetComponent<Animator>();
    }

    void Update()
    {
        if (!opened)
            return;

        bool see = MonsterInRange();

        if (see)
        {
            Vector3 direction = gameController.monsterPlayer.transform.position - transform.position;
            direction.y = 0;

            if (direction != Vector3.zero)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 360);
            }
        }

        anim.SetBool("Attack", see);
    }

    bool MonsterInRange()
    {
        PlayerController monster = gameController.monsterPlayer;

        return monster != null && monster.currHp > 0 &&
            Vector3.Distance(transform.position, monster.transform.position) < range;
    }

    // Animation event (AnimationReffer): the turret has unfolded.
    public void Open()
    {
        opened = true;
    }

    // Animation event (AnimationReffer): one shot; the owner's client sends the damage.
    public void Attack()
    {
        if (!main || !MonsterInRange())
            return;

        PlayerController monster = gameController.monsterPlayer;
        float damage = Random.Range(minDamage, maxDamage);

        if (gameController.countOfTotems > 0)
        {
            damage /= 10;
        }

        damage *= monster.getDmgMultiplicator;

        var cloud = Instantiate(ownerPlayer.damageCloud, gameController.canvasController.transform, false);
        cloud.GetComponent<DamageCloudController>().GetSettings(damage, monster.transform.position + Vector3.up, ownerPlayer.mainCamera, 0);

        monster.GetComponent<PhotonView>().RPC("GetDamage", PhotonTargets.All, damage, ownerPlayer.photonView.owner.ID);
    }

    public void GetDamage(float damage)
    {
        if (hp <= 0)
            return;

        hp -= damage;

        if (hp <= 0)
        {
            Destroy(gameObject);
        }
    }
}
