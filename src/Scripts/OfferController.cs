/*
 * Runs a damageable offering point. GetOffer attaches the buff prefab to the monster player, while
 * GetDamage calls DeactivateOffer once hp reaches zero, and that spawns the buff above the offer.
 * Both paths stop the fires, clear can, and start a 180-second coroutine that relights the fires,
 * restores hp to 650 and sets can back to true.
 */
using UnityEngine;
using System.Collections;

public class OfferController : MonoBehaviour
{
    public int offerId;

    public GameObject aimSphere;

    public ParticleSystem[] fires;

    public GameObject buff;

    public GameObject poof;

    public bool can = true;

    public float hp = 650f;

    void Start()
    {
        // Only the master client destroys the aim sphere; other clients keep it.
        if (PhotonNetwork.isMasterClient)
            Destroy(aimSphere);
    }

    public void GetOffer()
    {
        can = false;

        for (int i = 0; i < fires.Length; i ++)
        {
            fires[i].Stop();
        }

        GameObject monster = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().monsterPlayer.gameObject;

        // The buff is parented to the monster, then its local position is zeroed so it sits at the
        // monster's origin.
        GameObject newBuff = Instantiate(buff, monster.transform, true);
        newBuff.transform.localPosition = Vector3.zero;

        StartCoroutine(delay());
    }

    public void DeactivateOffer()
    {
        can = false;

        for (int i = 0; i < fires.Length; i++)
        {
            fires[i].Stop();
        }

        // The buff is spawned loose one unit above the offer, using the prefab's own rotation.
        Instantiate(buff, transform.position + Vector3.up, buff.transform.rotation);

        StartCoroutine(delay());
    }

    IEnumerator delay()
    {
        yield return new WaitForSeconds(180f);

        for (int i = 0; i < fires.Length; i++)
        {
            fires[i].Play();
        }

        hp = 650f;

        can = true;
    }

    public void GetDamage(float damage, int _from)
    {
        // A depleted offer ignores damage until the coroutine restores hp.
        if (hp <= 0)
            return;

        // This stays -1 when no hunter's Photon owner id matches _from; the hunter effects below
        // check for that.
        int i = -1;
        GameController gameController = GetComponentInParent<LevelController>().gameController;

        for(int j = 0; j < gameController.hunterPlayers.Count; j++)
        {
            if(gameController.hunterPlayers[j] != null && gameController.hunterPlayers[j].photonView.ownerId == _from)
            {
                i = j;
                break;
            }
        }

        // Example: hp 650 and damage 700 leave -50, which triggers deactivation below.
        hp -= damage;

        Instantiate(poof, transform.position, transform.rotation);

        if(hp <= 0)
        {
            DeactivateOffer();
            if(i >= 0 && gameController.hunterPlayers[i].curseLevel > 0 && gameController.monsterPlayer.abilityType == 2)
                gameController.hunterPlayers[i].HagCurseDisable();

            if (gameController.myPlayer.monster)
            {
                if(gameController.myPlayer.characterType == PlayerController.Character.Hag)
                {
                    if(i >= 0 && gameController.countOfTotems < 3)
                        gameController.hunterPlayers[i].OnShowWallVision();
                }
            }
            else if (_from == gameController.myPlayer.photonView.ownerId)
            {
                gameController.countForOffering++;
            }
        }
    }
}
