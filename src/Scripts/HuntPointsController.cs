/*
 * Animates one hunt-point icon in two stages for the MenuController. GetStart lifts the icon to a
 * random spot and plays its SimpleAnim, and the icon whose id equals lastId then asks the menu to
 * start the final stage. StartFinal flies the icon to the target found in the first stage, reports
 * its value and destroys it, so GetStart must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HuntPointsController : MonoBehaviour
{
    public RectTransform target;
    public int value;
    public int lastId = -1;

    RectTransform myRect;
    public int id;

    public void GetStart()
    {
        StartCoroutine(Started());
    }

    public void StartFinal()
    {
        StartCoroutine(FinalTransform());
    }

    IEnumerator Started()
    {
        myRect = GetComponent<RectTransform>();

        target = GetComponentInParent<MenuController>().hunterPointsParent.GetChild(3).GetComponent<RectTransform>();

        // A point within 30 units of the start, shifted 60 units up; each id delays the start by a
        // further 0.1 s.
        Vector2 rndTarget = myRect.anchoredPosition + Random.insideUnitCircle * 30 + Vector2.up * 60;

        yield return new WaitForSeconds(0.1f * id);
        while (myRect.anchoredPosition != rndTarget)
        {
            myRect.anchoredPosition = Vector2.MoveTowards(myRect.anchoredPosition, rndTarget, Time.deltaTime * 450);
            yield return null;
        }
        GetComponent<SimpleAnim>().OnStart();

        if(id == lastId)
        {
            yield return new WaitForSeconds(1f);
            GetComponentInParent<MenuController>().GoToFinalPos();
        }
    }

    IEnumerator FinalTransform()
    {
        yield return new WaitForSeconds(0.05f * id);
        while (myRect.anchoredPosition != target.anchoredPosition)
        {
            myRect.anchoredPosition = Vector2.MoveTowards(myRect.anchoredPosition, target.anchoredPosition, Time.deltaTime * 1000);
            yield return null;
        }

        GetComponentInParent<MenuController>().OnFinalPos(value);

        Destroy(gameObject);
    }
}
