using I2.Loc;
using UnityEngine;

public class TotemController : MonoBehaviour
{
    public int totemId;

    public float hp = 1000f;

    float startHp;
    GameController gameController;

    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        startHp = hp;
    }

    public void GetDamage(float damage, int _from)
    {
        if (hp <= 0)
            return;

        hp -= damage;

        if (gameController.myPlayer.monster)
        {
            gameController.canvasController.ShowTotemArrow(transform);
        }

        if (hp <= 0)
        {
            gameController.countOfTotems--;
            gameController.debugText.text = "totems left: " + gameController.countOfTotems;

            if (gameController.myPlayer.monster)
            {
                ActivatePerk();
            }
            else if (_from == gameController.myPlayer.photonView.ownerId)
            {
                gameController.countForTotem++;
            }

            if (gameController.countOfTotems > 0)
            {
                gameController.canvasController.ShowMessage(LocalizationManager.GetTranslation("TotemDestroyed"), 0);
            }
            else
            {
                gameController.canvasController.ShowMessage(LocalizationManager.GetTranslation("AllTotemsDestroyed"), 0);

                if (gameController.tutorial)
                {
                    gameController.LateGameTutorial();
                }
            }

            Destroy(gameObject);
        }
    }

    public void GetHeal(float heal)
    {
        if (hp <= 0)
            return;

        hp += heal;

        if (hp > startHp)
        {
            hp = startHp;
        }
    }

    // The monster's perks open one by one as totems fall: perk 0 below 4 totems, 1 below 3, 2 below 2, 3 below 1.
    void ActivatePerk()
    {
        PlayerController monster = gameController.myPlayer;
        int perkId = 3 - gameController.countOfTotems;

        if (perkId < 0 || perkId >= monster.perks.Length)
            return;

        gameController.canvasController.OnActivatePerk(perkId, monster.perks[perkId].timer);

        switch (monster.characterType)
        {
            case PlayerController.Character.Butcher:
                if (perkId == 1)
                {
                    for (int i = 0; i < gameController.hunterPlayers.Count; i++)
                    {
                        if (gameController.hunterPlayers[i] != null)
                        {
                            gameController.hunterPlayers[i].OnShowPath();
                        }
                    }
                }
                else if (perkId == 3)
                {
                    monster.Berserk();
                }
                break;
            case PlayerController.Character.Hag:
                if (perkId == 0)
                {
                    gameController.HagTotemHeal();
                }
                break;
        }
    }
}
