using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMessageTextController : MonoBehaviour
{
    Transform target;
    Camera cam;
    bool follow;
    GameController gameController;

    public void GetTarget(Transform _target, Camera _camera, GameController _gameController, int _id)
    {
        target = _target;
        cam = _camera;
        gameController = _gameController;
        follow = true;
    }

    public void WriteMessage(int id, string text, bool monster)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(Write(text));
    }

    IEnumerator Write(string message)
    {
        Text messageText = GetComponentInChildren<Text>();
        messageText.text = "";

        for (int i = 0; i < message.Length; i++)
        {
            messageText.text = messageText.text + message[i];
            yield return new WaitForSeconds(0.03f);
        }

        // The countdown starts with the match, not while the loading screen still waits.
        if (gameController == null)
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        while (!gameController.gameStart)
            yield return null;

        yield return new WaitForSeconds(4);

        Close();
    }

    void Update()
    {
        if (!follow)
            return;

        if (target == null)
        {
            Close();
            return;
        }

        transform.position = cam.WorldToScreenPoint(target.position + Vector3.up * 2);
    }

    // A world hint (with a target) goes for good; the interface hint only hides, to be written again.
    void Close()
    {
        if (follow)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
