/*
 * Sets up a hag illusion that shows the same weapon and body skins as the current monster player
 * and is removed with an effect when hit. GetParameters hides every weapon body and skin, then
 * shows the ones selected by the skin ids of the monster player held by the GameController found
 * in Start, and stores the target. GetDamage spawns destroyFx at the illusion's position and
 * destroys the illusion.
 */
using UnityEngine;

public class HagIllusionController : MonoBehaviour
{
    public float damage;

    public Weapon[] abilityWeapon;
    public Weapon[] mainWeapon;
    public SkinnedMeshRenderer[] mainSkins;

    Transform target;

    public GameObject destroyFx;

    GameController gameController;

    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    public void GetParameters(Transform _target)
    {
        for (int i = 0; i < abilityWeapon.Length; i++)
        {
            if (abilityWeapon[i].body != null)
            {
                abilityWeapon[i].body.SetActive(false);
            }
        }

        for (int i = 0; i < mainWeapon.Length; i++)
        {
            if (mainWeapon[i].body != null)
            {
                mainWeapon[i].body.SetActive(false);
            }
        }

        for (int i = 0; i < mainSkins.Length; i++)
        {
            if(mainSkins[i].gameObject != null)
            {
                mainSkins[i].gameObject.SetActive(false);
            }
        }

        // The skin ids index the arrays directly, so each must be below its array's length.
        abilityWeapon[gameController.monsterPlayer.abilityWeaponSkinId].body.SetActive(true);
        mainWeapon[gameController.monsterPlayer.mainWeaponSkinId].body.SetActive(true);
        mainSkins[gameController.monsterPlayer.skinId].gameObject.SetActive(true);

        target = _target;
    }

    void Update()
    {
        if(target == null)
        {
            return;
        }
    }

    void OnAttack()
    {
    }
    public void GetDamage()
    {
        Instantiate(destroyFx, transform.position, destroyFx.transform.rotation);
        Destroy(gameObject);
    }
}
