/*
 * Builds a 31-cell daily sign-in grid and records each claim. Start instantiates the cells once.
 * Each cell's look and clickability depend on the streak stored in PlayerPrefs under
 * Constant.signinDay and on the code returned by Constant.JudgmentSignInDate. Start then writes
 * the streak into signinLabel. Clicking an enabled cell advances the streak, stores the sign-in
 * date, reports the reward to the server and shows a tip. Cells are built only in Start, so
 * OnEnter and OnExit merely show and hide them.
 */
using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// 签到界面
/// </summary>

public class UISignInPanel : BasePanel
{
    GameObject closeBtn;//关闭按钮
    Transform parent;//格子列表的父物体
    UILabel signinLabel;//连续签到天数

    #region---启动函数
    void Start()
    {
        parent = transform.Find("Scroll View");
        signinLabel = transform.Find("signinLabel").GetComponent<UILabel>();
        closeBtn = transform.Find("closeBtn").gameObject;
        UIEventListener.Get(closeBtn).onClick = OnClickClose;
        // loadDayItem runs first because it can reset the stored streak to 0, and SetSigninDay
        // must show the value after that reset.
        loadDayItem();
        SetSigninDay();
    }
    #endregion

    #region---关闭界面
    void OnClickClose(GameObject go)
    {
        UIManager.Instance.PopPanel();//关闭界面
    }
    #endregion

    #region---加载签到奖品格子
    /// <summary>
    /// 签到天数格子
    /// </summary>
    void loadDayItem()
    {
        int singinDate = Constant.JudgmentSignInDate();
        Debug.Log("singinDate:" + singinDate);//调试语句
        // Cell i stands for day i+1. Cells fill rows of seven, with x = -360 + column*120 and each
        // row 128 lower than the last, so i=9 lands in row 1, column 2, at (-120, -28).
        for (int i = 0; i < 31; i++)
        {
            //加载格子
            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("UIPanel/signin/dayItem")) as GameObject;
            go.transform.parent = parent;//父物体
            if (i <= 6)//周一到周日
            {
                go.transform.localPosition = new Vector3(-360 + i * 120, 100, 0);//位置
                go.transform.localScale = Vector3.one;//缩放
            }
            else if (i > 6 && i <= 13)//周一到周日
            {
                go.transform.localPosition = new Vector3(-360 + (i - 7) * 120, -28, 0);//位置
                go.transform.localScale = Vector3.one;//缩放
            }
            else if (i > 13 && i <= 20)//周一到周日
            {
                go.transform.localPosition = new Vector3(-360 + (i - 14) * 120, -156, 0);//位置
                go.transform.localScale = Vector3.one;//缩放
            }
            else if (i > 20 && i <= 27)//周一到周日
            {
                go.transform.localPosition = new Vector3(-360 + (i - 21) * 120, -284, 0);//位置
                go.transform.localScale = Vector3.one;//缩放
            }
            else if (i > 27 && i <= 30)//周一到周日
            {
                go.transform.localPosition = new Vector3(-360 + (i - 28) * 120, -412, 0);//位置
                go.transform.localScale = Vector3.one;//缩放
            }
            // The rewards shown are x1 for cells 0-9, x2 for 10-19, x3 for 20-29 and x10 for cell
            // 30. They match the counts OnClick sends for days 1-10, 11-20, 21-30 and 31.
            if (i < 10)
            {
                go.transform.Find("jian/Label").GetComponent<UILabel>().text = "x1";
            }
            else if (i > 9 && i < 20)
            {
                go.transform.Find("jian/Label").GetComponent<UILabel>().text = "x2";
            }
            else if (i > 19 && i < 30)
            {
                go.transform.Find("jian/Label").GetComponent<UILabel>().text = "x3";
            }
            else if (i > 29)
            {
                go.transform.Find("jian/Label").GetComponent<UILabel>().text = "x10";
            }

            go.transform.Find("day").GetComponent<UILabel>().text = (i + 1) + "天";//天数
            // The name holds the day number, but OnClick works out the day from PlayerPrefs and
            // does not read it.
            go.name = (i + 1) + string.Empty;//名称：标记签到的天数
            //注册点击事件
            UIEventListener.Get(go).onClick = OnClick;
            //判断是否为第一次签到
            if (PlayerPrefs.GetInt(Constant.signinDay) != 0)//不是第一次签到
            {
                // A stored streak of n marks cell n%31 as the next one. For example, n=5 makes
                // cell 5 (day 6) the match, and a streak of 31 wraps to cell 0, whose loop below
                // then does nothing.
                if (PlayerPrefs.GetInt(Constant.signinDay) % 31 == i)//如果已经签过到
                {
                    // The earlier cells already sit under parent at indexes 0..i-1, because each
                    // new cell is appended, so they can be restyled here as claimed.
                    for (int j = 0; j <= i - 1; j++)//遍历0-当前签到天数的格子显示为已签到
                    {
                        //白色不透明
                        parent.GetChild(j).GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 1f);
                        //关闭该格子碰撞
                        parent.GetChild(j).GetComponent<BoxCollider>().enabled = false;
                        //隐藏箭
                        HideJian(parent.GetChild(j).gameObject);
                    }
                    Debug.Log("signindate:" + singinDate);
                    // Code 4 shows the next cell but keeps it unclickable. Any code other than 2,
                    // 3 or 4 leaves this cell with the prefab's own color and collider.
                    if (singinDate == 4)
                    {
                        //白色半透明
                        go.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 0.5f);
                        //关闭该格子碰撞
                        go.GetComponent<BoxCollider>().enabled = false;
                    }
                    else if (singinDate == 2 || singinDate == 3)//超过签到时间领取 
                    {
                        // Resetting here means the later cells see a streak of 0 and take the
                        // first-sign-in branch, which disables all of them.
                        PlayerPrefs.SetInt(Constant.signinDay, 0);
                        // j runs through i, so the matching cell itself is included.
                        for (int j = 0; j <= i; j++)//遍历0-当前签到天数的格子置为未签到状态
                        {
                            //白色半透明
                            parent.GetChild(j).GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 0.5f);
                            //关闭该格子碰撞
                            parent.GetChild(j).GetComponent<BoxCollider>().enabled = false;
                            //显示箭
                            ShowJian(parent.GetChild(j).gameObject);
                        }
                        //格子一打开，可领取
                        parent.GetChild(0).GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 1f);
                        //开启该格子碰撞
                        parent.GetChild(0).GetComponent<BoxCollider>().enabled = true;
                        //显示箭
                        ShowJian(parent.GetChild(0).gameObject);
                    }
                }
                else//还没有签到过进来
                {
                    //白色半透明
                    go.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 0.5f);
                    //关闭该格子碰撞
                    go.GetComponent<BoxCollider>().enabled = false;
                }
            }
            else//第一次签到
            {
                // With no stored streak, only cell 0 can be claimed.
                if (i == 0)
                {
                    //白色
                    go.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 1f);
                    //开启格子碰撞
                    go.GetComponent<BoxCollider>().enabled = true;
                }
                else//其余格子不可领取
                {
                    //白色半透明
                    go.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 0.5f);
                    //关闭该格子碰撞
                    go.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
    }
    /// <summary>
    /// 设置签到天数
    /// </summary>
    void SetSigninDay()
    {
        // The streak is read afresh on each call, so the label reflects any reset or click made
        // before it.
        signinLabel.text = "连续签到" + PlayerPrefs.GetInt(Constant.signinDay) + "天";
    }
    #endregion

    #region---点击签到格子
    /// <summary>
    /// 签到奖品格子点击事件
    /// </summary>
    /// <param name="go">当前签到格子</param>
    void OnClick(GameObject go)
    {
        // HideJian also disables the cell's collider, so the same cell can't be clicked twice.
        HideJian(go);//隐藏箭
        //记录签到天数
        int singinDay = PlayerPrefs.GetInt(Constant.signinDay, 0) % 31 + 1;
        PlayerPrefs.SetInt(Constant.signinDay, singinDay);//签到天数
        Debug.Log("signinDay:" + singinDay);
        //记录本次签到时间
        PlayerPrefs.SetString(Constant.saveSignInDate, Convert.ToDateTime(Constant.GetNetDateTime()).ToShortDateString());
        Debug.Log("saveSignInDate:" + PlayerPrefs.GetString(Constant.saveSignInDate));
        // The reward tier follows the new streak: 1-10 gives 1 arrow, 11-20 gives 2, 21-30 gives 3
        // and 31 gives 10. The same count goes to the server as a string, to the tip and to
        // TDManager.instance.SingIn.
        if (singinDay < 11)//第1-10日
        {
            //签到发送数据
            SendManager.SendServerData(DefineServerAction.RecordUserProp,
                PlayerPrefs.GetString(Constant.weixinOpenID), "1", string.Empty);
            TipsManager.Instance().OnShowTips("恭喜您本次签到获得1支箭，继续加油", 3, -300);
            TDManager.instance.SingIn(1);
        }
        else if (singinDay > 10 && singinDay < 21)//第11-20日
        {
            SendManager.SendServerData(DefineServerAction.RecordUserProp,
                PlayerPrefs.GetString(Constant.weixinOpenID), "2", string.Empty);
            TipsManager.Instance().OnShowTips("恭喜您本次签到获得2支箭，继续加油", 3, -300);
            TDManager.instance.SingIn(2);
        }
        else if (singinDay > 20 && singinDay < 31)//第21-30日
        {
            SendManager.SendServerData(DefineServerAction.RecordUserProp,
                PlayerPrefs.GetString(Constant.weixinOpenID), "3", string.Empty);
            TipsManager.Instance().OnShowTips("恭喜您本次签到获得3支箭，继续加油", 3, -300);
            TDManager.instance.SingIn(3);
        }
        else if (singinDay > 30)//第31日
        {
            SendManager.SendServerData(DefineServerAction.RecordUserProp,
                PlayerPrefs.GetString(Constant.weixinOpenID), "10", string.Empty);
            TipsManager.Instance().OnShowTips("恭喜您本次签到获得10支箭，继续加油", 3, -300);
            TDManager.instance.SingIn(10);
        }
        // Refreshes the label with the streak just saved.
        SetSigninDay();
    }
    /// <summary>
    /// 隐藏箭
    /// </summary>
    /// <param name="go"></param>
    void HideJian(GameObject go)
    {
        //隐藏箭
        go.transform.Find("jian").gameObject.SetActive(false);
        //OK展示
        go.transform.Find("ok").gameObject.SetActive(true);
        //关闭碰撞体
        go.transform.GetComponent<BoxCollider>().enabled = false;
    }
    /// <summary>
    /// 显示箭
    /// </summary>
    /// <param name="go"></param>
    void ShowJian(GameObject go)
    {
        //显示箭
        go.transform.Find("jian").gameObject.SetActive(true);
        //OK隐藏
        go.transform.Find("ok").gameObject.SetActive(false);
    }
    #endregion

    void Update()
    {

    }

    #region---界面实现：进入，暂停，恢复，退出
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
    #endregion
}
