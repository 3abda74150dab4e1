using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does, with its own PlayerPrefs file and a seeded Random.
public abstract class Play : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    readonly string prefsPath = Path.Combine(Path.GetTempPath(), "talrotia-" + Guid.NewGuid() + ".prefs");

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        Engine.Reset();
        PhotonServer.Reset();
        CrossPlatformInputManager.SetAxisZero("Horizontal");
        CrossPlatformInputManager.SetAxisZero("Vertical");
        UnityEngine.Random.InitState(1);
        Engine.Output = output;
        Console.SetOut(output);
        Program.Start();
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Program.Run(line);
        }
    }

    protected static T Get<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    protected static string Text(string name)
    {
        return Find(name)?.GetComponent<Text>().text;
    }

    protected static int Count<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Length;
    }

    protected static void Save(params (string key, int value)[] prefs)
    {
        foreach (var p in prefs)
        {
            ObscuredPrefs.SetInt(p.key, p.value);
        }
    }

    protected static int Pref(string key)
    {
        return ObscuredPrefs.GetInt(key);
    }

    // The menu started, on layer id (1 hunters, 2 monsters, 4 settings, 5 battle pass).
    protected void Layer(int id)
    {
        Run("wait 1", "tap MenuController.OnChangeLayer " + id, "wait 1");
    }

    // The app closed and started again on the same prefs.
    protected static void Restart()
    {
        Engine.Reset();
        PhotonServer.Reset();
        Program.Start();
    }

    protected static MenuController Menu => Get<MenuController>();
    protected static GameController Game => Get<GameController>();
    protected static PlayerController Me => Game.myPlayer;

    protected static PlayerController Player(int viewId)
    {
        return UnityEngine.Object.FindObjectsOfType<PlayerController>().First(p => p.photonView.viewID == viewId);
    }

    protected void NoErrors()
    {
        Assert.DoesNotContain("[error]", output.ToString());
        Assert.DoesNotContain("[exception]", output.ToString());
    }

    // This client is the monster (4 Butcher, 5 Hag, 6 Plague) with the given talent; four remote hunters
    // join: Bob William (view 2001), Ann JamesNet (3001), Cid RitaMorgan (4001), Dan TrevorMarsh (5001).
    protected void MonsterMatch(int charId, int talent = 0, int ready = 4)
    {
        Save(("Char_" + charId + "CurTalant", talent));
        Run("wait 0.5", "tap MenuController.OnChangeCharacter " + charId, "tap MenuController.OnStart", "wait 2");
        string[] nicks = { "Bob", "Ann", "Cid", "Dan" };
        string[] hunters = { "William", "JamesNet", "RitaMorgan", "TrevorMarsh" };
        for (int i = 0; i < 4; i++)
        {
            Run("remote join " + nicks[i]);
        }
        Run("wait 1");
        for (int i = 0; i < 4; i++)
        {
            Run("remote spawn " + nicks[i] + " " + hunters[i] + " " + (i * 3 - 4) + ",0,-20",
                "remote rpc " + (2001 + i * 1000) + " GetCharacterSettings " + nicks[i] + " 10.5 14.5 100.5 0 0 0 0");
        }
        for (int i = 0; i < ready; i++)
        {
            Run("remote rpc 1 PlayerReady");
        }
        Run("wait 6");
    }

    // This client is a hunter (0-3, view 2001) in the room of Mon, a remote Butcher (view 1001);
    // with party, Bob, a remote JamesNet (view 3001), is in it too. Level Old Farm: totems 0-4, offerings 0-2, barrels 0-3.
    protected void HunterMatch(int charId, bool party = false)
    {
        Run("wait 0.5", "tap MenuController.OnChangeCharacter " + charId, "remote room Mon " + (party ? 3 : 2),
            "tap MenuController.OnStart", "wait 2");
        if (party)
        {
            Run("remote join Bob");
        }
        Run("remote load Game", "wait 0.5", "remote spawn Mon Butcher 0,0,20",
            "remote rpc 1001 GetCharacterSettings Mon 25.5 35.5 1000.5 0 0 0 0",
            "remote rpc 1 GetLevelPool 0 [0,1,2,3,4] [0,1,2] [0,1,2,3]", "remote rpc 1 PlayerReady");
        if (party)
        {
            Run("remote spawn Bob JamesNet 0,0,-25", "remote rpc 3001 GetCharacterSettings Bob 10.5 14.5 100.5 0 0 0 0",
                "remote rpc 1 PlayerReady");
        }
        Run("wait 3");
    }

    public void Dispose()
    {
        Engine.Output = Console.Out;
        File.Delete(prefsPath);
    }
}
