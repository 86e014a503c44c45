/*
 * Offers four arrow packs and turns a click into a payment coroutine from SendManager.AppPay. Each
 * pack is wired to the payBtn under one of the children one to four. Each handler passes a fixed
 * pair of strings, the amount and the prop count, so changing a pack means editing these handlers.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 购买箭
/// </summary>
public class UIPayShopPanel : BasePanel
{
    void Start()
    {
        UIEventListener.Get(transform.Find("closeBtn").gameObject).onClick = OnClickBtn;
        UIEventListener.Get(transform.Find("one/payBtn").gameObject).onClick = OnClickOnePayBtn;
        UIEventListener.Get(transform.Find("two/payBtn").gameObject).onClick = OnClickTwoPayBtn;
        UIEventListener.Get(transform.Find("three/payBtn").gameObject).onClick = OnClickThreePayBtn;
        UIEventListener.Get(transform.Find("four/payBtn").gameObject).onClick = OnClickFourPayBtn;
    }

    void OnClickOnePayBtn(GameObject go)
    {
        OnPay("3", "3");
    }

    void OnClickTwoPayBtn(GameObject go)
    {
        // The pairs are (amount, count): 3→3, 10→11, 50→60 and 100→130, and both values are sent
        // as strings.
        OnPay("10", "11");
    }

    void OnClickThreePayBtn(GameObject go)
    {
        OnPay("50", "60");
    }

    void OnClickFourPayBtn(GameObject go)
    {
        OnPay("100", "130");
    }

    void OnPay(string money, string propCount)
    {
        // The coroutine runs on this component, so Unity stops it if the panel's GameObject is
        // deactivated, as OnExit does.
        StartCoroutine(SendManager.AppPay(DefineServerAction.AppPay, money, propCount));
    }

    void OnClickBtn(GameObject go)
    {
        // Only closeBtn is wired to this private handler, so the name check passes for every click
        // that reaches it.
        if (go.name.Equals("closeBtn"))
        {
            UIManager.Instance.PopPanel();
        }
    }

    void Update()
    {

    }

    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        gameObject.SetActive(true);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
    }

    public override void OnPause()
    {
        Debug.Log(gameObject.name + " OnPause");
    }

    public override void OnResume()
    {
        Debug.Log(gameObject.name + " OnResume");
    }

    public override void OnExit()
    {
        Debug.Log(gameObject.name + " OnExit");
        gameObject.SetActive(false);
    }
}
