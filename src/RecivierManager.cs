/*
 * Turns server responses and calls from the native side into shared static state on Constant and
 * into UI panel changes. OnEnable subscribes fourteen handlers to Messenger string events keyed by
 * DefineServerAction names, and OnDisable removes the same fourteen. Each handler parses the JSON
 * text with LitJson, acts only when its "action" field matches the expected action, and then
 * rebuilds or appends to a Constant list. Most handlers also set a load or finish flag on Constant
 * once the list or value is filled. The public Recivier_* methods take comma-separated strings,
 * write parts of them into Constant, and route the result to panels through UIManager or
 * FindObjectOfType.
 */
using UnityEngine;
using System;
using LitJson;
using System.Net.NetworkInformation;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;


/// <summary>
/// Has no fields of its own: every parsed result is written to static members of Constant, so the
/// data outlives this component being disabled.
/// </summary>
public class RecivierManager : MonoBehaviour
{

    /// <summary>
    /// 注销订阅
    /// </summary>
    void OnDisable()
    {
        Debug.Log("OnDisable....");
        // Removes the same fourteen handlers that OnEnable adds. Pairing removal with OnEnable's
        // additions means a disabled component gets no further callbacks, and enabling it again
        // does not register each handler twice.
        Messenger.RemoveListener<string>(DefineServerAction.AllUserGetRedPacket, OnReciverAllUserGetRedPacket);
        Messenger.RemoveListener<string>(DefineServerAction.CurrentCityMerchantRedPacket, OnReciverCurrentCityMerchantRedPacket);
        Messenger.RemoveListener<string>(DefineServerAction.GetCurrentMerchantReds, OnReciverCurrentMerchantReds);
        Messenger.RemoveListener<string>(DefineServerAction.UserProps, OnReciverUserProps);
        Messenger.RemoveListener<string>(DefineServerAction.GetUserReds, OnGetUserRedPacket);
        Messenger.RemoveListener<string>(DefineServerAction.GetUserCommission, OnGetUserCommission);
        Messenger.RemoveListener<string>(DefineServerAction.GetUserSubLevel, OnGetUserSubLevel);
        Messenger.RemoveListener<string>(DefineServerAction.GetUserCommissionByMerchant, OnGetUserCommissionByMerchant);
        Messenger.RemoveListener<string>(DefineServerAction.GetDetailCommissionByMerchant, OnGetDetailCommissionByMerchant);
        Messenger.RemoveListener<string>(DefineServerAction.IncCurrentCityMerchantRedPacket, OnIncCurrentCityMerchantRedPacket);
        Messenger.RemoveListener<string>(DefineServerAction.IncGetCurrentMerchantReds, OnIncGetCurrentMerchantReds);
        Messenger.RemoveListener<string>(DefineServerAction.RedNotice, OnRedNotice);
        Messenger.RemoveListener<string>(DefineServerAction.ChangeRed, OnChangeRed);
        Messenger.RemoveListener<string>(DefineServerAction.GetUserAccount, OnGetUserAccount);
    }

    /// <summary>
    /// 注册订阅
    /// </summary>
    void OnEnable()
    {
        Debug.Log("OnEnable.....");
        // Each event key is bound to exactly one handler, and the handler still checks the
        // "action" field in the payload before doing anything.
        Messenger.AddListener<string>(DefineServerAction.CurrentCityMerchantRedPacket, OnReciverCurrentCityMerchantRedPacket);
        Messenger.AddListener<string>(DefineServerAction.AllUserGetRedPacket, OnReciverAllUserGetRedPacket);
        Messenger.AddListener<string>(DefineServerAction.GetCurrentMerchantReds, OnReciverCurrentMerchantReds);
        Messenger.AddListener<string>(DefineServerAction.UserProps, OnReciverUserProps);
        Messenger.AddListener<string>(DefineServerAction.GetUserReds, OnGetUserRedPacket);
        Messenger.AddListener<string>(DefineServerAction.GetUserCommission, OnGetUserCommission);
        Messenger.AddListener<string>(DefineServerAction.GetUserSubLevel, OnGetUserSubLevel);
        Messenger.AddListener<string>(DefineServerAction.GetUserCommissionByMerchant, OnGetUserCommissionByMerchant);
        Messenger.AddListener<string>(DefineServerAction.GetDetailCommissionByMerchant, OnGetDetailCommissionByMerchant);
        Messenger.AddListener<string>(DefineServerAction.IncCurrentCityMerchantRedPacket, OnIncCurrentCityMerchantRedPacket);
        Messenger.AddListener<string>(DefineServerAction.IncGetCurrentMerchantReds, OnIncGetCurrentMerchantReds);
        Messenger.AddListener<string>(DefineServerAction.RedNotice, OnRedNotice);
        Messenger.AddListener<string>(DefineServerAction.ChangeRed, OnChangeRed);
        Messenger.AddListener<string>(DefineServerAction.GetUserAccount, OnGetUserAccount);


    }

    /// <summary>
    /// Prunes the current merchant red-packet list by serial number. The serial is read from the
    /// key "redSN:", written exactly as it appears, colon included.
    /// </summary>
    private void OnRedNotice(string serverData)
    {

        JsonData jd = JsonMapper.ToObject(serverData);
        // This log reads "redSN:" before the action check, so a payload without that key fails
        // here even if its action differs.
        Debug.Log("jd :" + jd["redSN:"]);
        if (jd["action"].ToString().Equals(DefineServerAction.RedNotice))
        {
            for (int i = 0; i < Constant._merchantRedPacketdInfo.Count; i++)
            {
                if (Constant._merchantRedPacketdInfo[i].redSn.Equals(jd["redSN:"].ToString()))
                {
                    Constant._merchantRedPacketdInfo.Remove(Constant._merchantRedPacketdInfo[i]);
                    // Steps back after a removal so the element that shifted into slot i is tested
                    // next. For example, with [A,B,B] and target B: i=1 removes the first B and
                    // leaves [A,B]; i drops back to 0, then the loop moves to i=1 and removes the
                    // second B. Without the step back, adjacent matches would be skipped.
                    i--;
                    Debug.Log("del  redPacket:" + jd["redSN:"].ToString());
                }

            }
        }

        Debug.Log(" Constant._merchantRedPacketdInfo.count:" + Constant._merchantRedPacketdInfo.Count);
    }

    /// <summary>
    /// 定位
    /// </summary>
    /// <param name="info"></param>
    public void Recivier_LocationInfo(string info)
    {
        // Only the first successful fix is used; once isLocationSuccess is true, every later
        // location string is ignored.
        if (Constant.isLocationSuccess)
        {
            return;
        }

        Debug.Log("unity 接收android定位数据:" + info);
        // The payload is "lat,lon,city". The log above labels it as location data from Android.
        string[] strs = info.Split(',');
        // A failure string shows a tip asking the user to grant location permission and leaves the
        // flag false, so a later call can still succeed.
        if (strs[0].Equals("location Error"))
        {
            TipsManager.Instance().OnShowTips("请授权应用定位权限...", 3f, -300f);
            return;

        }
        string lat = strs[0];

        string lon = strs[1];
        string city = strs[2];
        // Of the three fields, only the city is kept. It is stored and handed to TDManager to
        // start with.
        Constant.isLocationSuccess = true;
        Constant.currentLoaction = city;

        TDManager.instance.OnStart(city);

    }


    /// <summary>
    /// 进入游戏界面
    /// </summary>
    /// <param name="str"></param>
    public void RecivierEnterGameScene(string str)
    {
        // The argument is ignored. The top panel is popped before UIGamePanel is pushed, so the
        // game panel replaces the current panel instead of stacking on it.
        Debug.Log("RecivierEnterGameScene..");
        Constant.HideTransparentBG();
        UIManager.Instance.PopPanel();
        UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
    }


    //android隐藏
    public void HideTransparentBGPanel()
    {
        Constant.HideTransparentBG();
    }

    /// <summary>
    /// 当前城市红包
    /// </summary>
    /// <param name="serverData"></param>
    private void OnReciverCurrentCityMerchantRedPacket(string serverData)
    {

        // Rebuilds _merchantRedPacketList from two arrays in one payload: merchant entries first,
        // then user entries. Both kinds share the same record type.
        JsonData jsonObj = JsonMapper.ToObject(serverData);

        if (jsonObj["action"].ToString().Equals(DefineServerAction.CurrentCityMerchantRedPacket))
        {
            Constant._merchantRedPacketList.Clear();
            // The flag stays false while the list is being rebuilt and becomes true only after
            // both arrays are read.
            Constant.isLoadCurrentCityMerchantRedPacket = false;

            //商户红包
            int j = jsonObj["merchantredpacketitem"].Count;
            for (int i = 0; i < j; i++)
            {
                Recivier_CurrentCityMerchantRedPacket re = new Recivier_CurrentCityMerchantRedPacket();
                re.merchantName = jsonObj["merchantredpacketitem"][i]["Name"].ToString();
                re.merchantUnionID = jsonObj["merchantredpacketitem"][i]["unionId"].ToString();
                re.merchantCode = jsonObj["merchantredpacketitem"][i]["merchantCode"].ToString();
                re.merchantAddress = jsonObj["merchantredpacketitem"][i]["merchantAddress"].ToString();

                // Positions are copied only when positionX is non-empty.
                if (!string.IsNullOrEmpty(jsonObj["merchantredpacketitem"][i]["positionX"].ToString()))
                {
                    re.positionX = jsonObj["merchantredpacketitem"][i]["positionX"].ToString();
                    re.positionY = jsonObj["merchantredpacketitem"][i]["positionY"].ToString();
                }
                // int.Parse throws on a non-integer redCount, which stops the rebuild partway with
                // the load flag still false.
                re.redCount = int.Parse(jsonObj["merchantredpacketitem"][i]["redCount"].ToString());
                // MerchantOrUser marks the source array: 1 for merchantredpacketitem entries, 2
                // for userredpacketitem entries.
                re.MerchantOrUser = 1;
                // Negative counts are clamped, so -3 becomes 0, and the entry is still kept.
                if (re.redCount < 0)
                {
                    re.redCount = 0;
                }
                // Merchants without a positionX are left out of the list entirely.
                if (!string.IsNullOrEmpty(jsonObj["merchantredpacketitem"][i]["positionX"].ToString()))
                {
                    Constant._merchantRedPacketList.Add(re);
                }

            }

            //用户红包
            int r = jsonObj["userredpacketitem"].Count;
            for (int i = 0; i < r; i++)
            {
                Recivier_CurrentCityMerchantRedPacket re = new Recivier_CurrentCityMerchantRedPacket();
                // For user entries the user id goes into the merchantUnionID slot. positionY is
                // copied unconditionally, but positionX and the Add happen only when positionX is
                // non-empty.
                re.merchantUnionID = jsonObj["userredpacketitem"][i]["userId"].ToString();
                re.positionY = jsonObj["userredpacketitem"][i]["positionY"].ToString();
                re.redCount = int.Parse(jsonObj["userredpacketitem"][i]["redCount"].ToString());
                re.MerchantOrUser = 2;
                if (re.redCount < 0)
                {
                    re.redCount = 0;
                }
                if (!string.IsNullOrEmpty(jsonObj["userredpacketitem"][i]["positionX"].ToString()))
                {
                    re.positionX = jsonObj["userredpacketitem"][i]["positionX"].ToString();
                    Constant._merchantRedPacketList.Add(re);
                }

                re.merchantName = jsonObj["userredpacketitem"][i]["Name"].ToString();


            }

            Constant.isLoadCurrentCityMerchantRedPacket = true;
            // Also signals that the loading panel may be hidden, since this payload has been
            // applied.
            Constant.isHideUILoadingPanel = true;

        }

    }

    /// <summary>
    /// 所有用户领取红包
    /// </summary>
    /// <param name="serverData"></param>
    private void OnReciverAllUserGetRedPacket(string serverData)
    {
        // Unlike most handlers here, this one never clears _allUserGetRedPacket, so each matching
        // response appends its entries to those already there.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.AllUserGetRedPacket))
        {
            int j = jsonObj["allusergetredpacket"].Count;
            Debug.Log("Count:" + j);
            for (int i = 0; i < j; i++)
            {
                Recivier_AllUserGetRedPacket re = new Recivier_AllUserGetRedPacket();
                re.userId = jsonObj["allusergetredpacket"][i]["userId"].ToString();
                // float.Parse throws on a non-numeric redMoney, which stops the loop after the
                // entries already added.
                re.redMoney = float.Parse(jsonObj["allusergetredpacket"][i]["redMoney"].ToString());
                re.NickName = jsonObj["allusergetredpacket"][i]["NickName"].ToString();
                Constant._allUserGetRedPacket.Add(re);
            }
        }
    }



    /// <summary>
    /// 当前商家红包
    /// </summary>
    /// <param name="serverData"></param>
    private void OnReciverCurrentMerchantReds(string serverData)
    {
        // Replaces _merchantRedPacketdInfo with the redItem entries. OnRedNotice removes items
        // from this same list, OnIncCurrentCityMerchantRedPacket clears it, and
        // OnIncGetCurrentMerchantReds appends to it.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.GetCurrentMerchantReds))
        {
            Constant.isLoadCurrentMerchantRedPacketInfo = false;
            int j = jsonObj["redItem"].Count;
            Debug.Log("RedPackageCount:" + j);
            Constant._merchantRedPacketdInfo.Clear();
            for (int i = 0; i < j; i++)
            {
                MerchantRedsInfo re = new MerchantRedsInfo();
                re.redSn = jsonObj["redItem"][i]["redSn"].ToString();
                re.isMoney = int.Parse(jsonObj["redItem"][i]["isMoney"].ToString());
                // The amount is normalised to two decimals through decimal: "5" becomes "5.00" and
                // "3.456" becomes "3.46".
                re.redMoney = Convert.ToDecimal(jsonObj["redItem"][i]["redMoney"].ToString()).ToString("0.00");
                re.instruction = jsonObj["redItem"][i]["instruction"].ToString();
                re.propCount = jsonObj["redItem"][i]["propCount"].ToString();
                re.msg = jsonObj["redItem"][i]["Remark"].ToString();
                re.pic = jsonObj["redItem"][i]["redPic"].ToString();
                re.name = jsonObj["redItem"][i]["Name"].ToString();
                re.giveType = jsonObj["redItem"][i]["giveType"].ToString();

                Constant._merchantRedPacketdInfo.Add(re);
            }
            Constant.isLoadCurrentMerchantRedPacketInfo = true;
        }
    }
    private void OnGetUserRedPacket(string serverData)
    {


        // Rebuilds _GetUserRedPacket with every field kept as raw text, with no number parsing or
        // money formatting. The "receiveState" key is stored in recivierState.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.GetUserReds))
        {
            // The flag is false during the rebuild and true once every redItem has been added.
            Constant.isLoadGetUserRedPacketFinish = false;
            Constant._GetUserRedPacket.Clear();

            int j = jsonObj["redItem"].Count;
            for (int i = 0; i < j; i++)


            {
                Recivier_GetUserReds re = new Recivier_GetUserReds();
                re.redSn = jsonObj["redItem"][i]["redSn"].ToString();
                re.isMoney = jsonObj["redItem"][i]["isMoney"].ToString();
                re.redMoney = jsonObj["redItem"][i]["redMoney"].ToString();
                re.instruction = jsonObj["redItem"][i]["instruction"].ToString();
                re.merchantPhone = jsonObj["redItem"][i]["merchantPhone"].ToString();
                re.recivierState = jsonObj["redItem"][i]["receiveState"].ToString();
                re.merchantdName = jsonObj["redItem"][i]["merchantName"].ToString();
                re.merchantAddress = jsonObj["redItem"][i]["merchantAddress"].ToString();
                re.merchanCode = jsonObj["redItem"][i]["merchantCode"].ToString();
                re.redType = jsonObj["redItem"][i]["redType"].ToString();
                re.msg = jsonObj["redItem"][i]["remark"].ToString();
                re.picUrl = jsonObj["redItem"][i]["picUrl"].ToString();
                re.useDate = jsonObj["redItem"][i]["useDate"].ToString();
                Constant._GetUserRedPacket.Add(re);
            }
            Constant.isLoadGetUserRedPacketFinish = true;
        }
    }

    /// <summary>
    /// 获取道具数量
    /// </summary>
    /// <param name="serverData"></param>
    public void OnReciverUserProps(string serverData)
    {
        // Stores the user's prop count. This handler only ever sets isUserPropsFinish to true; it
        // never resets it.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.UserProps))
        {
            Constant.propCount = int.Parse(jsonObj["propCount"].ToString());
            Constant.isUserPropsFinish = true;
        }
    }

    /// <summary>
    /// 总佣金
    /// </summary>
    /// <param name="serverData"></param>
    private void OnGetUserCommission(string serverData)
    {
        // Replaces the commission summary and its per-level list together.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.GetUserCommission))
        {
            // The summary is nulled first and assigned only after the list is filled, so a
            // non-null _recivierGetUserCommission means the list belongs to the same response.
            Constant._recivierGetUserCommission = null;
            Constant._memberCommissionList.Clear();

            Recivier_GetUserCommission recivierGetUserCommission = new Recivier_GetUserCommission();
            // The three money totals are formatted to two decimals (for example "12.5" becomes
            // "12.50"), while the level counts are kept as the server sent them.
            recivierGetUserCommission.TotalCommison = Convert.ToDecimal(jsonObj["TotalCommison"].ToString()).ToString("0.00");
            recivierGetUserCommission.TotalExtract = Convert.ToDecimal(jsonObj["TotalExtract"].ToString()).ToString("0.00");
            recivierGetUserCommission.CanExtract = Convert.ToDecimal(jsonObj["CanExtract"].ToString()).ToString("0.00");
            recivierGetUserCommission.LevelACount = jsonObj["LevelACount"].ToString();
            recivierGetUserCommission.LevelBCount = jsonObj["LevelBCount"].ToString();
            recivierGetUserCommission.LevelCCount = jsonObj["LevelCCount"].ToString();


            for (int i = 0; i < jsonObj["commissionItem"].Count; i++)
            {

                MemberCommission memberCommission = new MemberCommission();
                memberCommission.TotalMoeny = jsonObj["commissionItem"][i]["TotalMoeny"].ToString();
                memberCommission.SubLevel = jsonObj["commissionItem"][i]["SubLevel"].ToString();
                Constant._memberCommissionList.Add(memberCommission);
            }

            Constant._recivierGetUserCommission = recivierGetUserCommission;
            Debug.Log("OnGetUserCommission...load...ok");
        }

    }

    private void OnGetUserSubLevel(string serverData)
    {
        // Rebuilds _getUserSubLevelList. CreateTime is filled from the "InvalidTime" field. This
        // handler sets no finish flag.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.GetUserSubLevel))
        {
            Constant._getUserSubLevelList.Clear();

            for (int i = 0; i < jsonObj["subLevelItem"].Count; i++)
            {

                Recivier_GetUserSubLevel recivierGetUserSubLevel = new Recivier_GetUserSubLevel();
                recivierGetUserSubLevel.GetMoney = Convert.ToDecimal(jsonObj["subLevelItem"][i]["GetMoney"].ToString()).ToString("0.00");
                recivierGetUserSubLevel.NickName = jsonObj["subLevelItem"][i]["NickName"].ToString();
                recivierGetUserSubLevel.CreateTime = jsonObj["subLevelItem"][i]["InvalidTime"].ToString();
                recivierGetUserSubLevel.State = jsonObj["subLevelItem"][i]["State"].ToString();
                Constant._getUserSubLevelList.Add(recivierGetUserSubLevel);
            }
        }

    }

    public void OnGetUserCommissionByMerchant(string serverData)
    {
        // Rebuilds _getUserCommissionByMerchantList. Only Extract is formatted to two decimals;
        // TotalMoeny is stored raw. The finish flag is set true here but never reset to false in
        // this handler.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.GetUserCommissionByMerchant))
        {
            Constant._getUserCommissionByMerchantList.Clear();

            for (int i = 0; i < jsonObj["CommissionItem"].Count; i++)
            {

                Recivier_GetUserCommissionByMerchant recivierGetUserCommissionByMerchant = new Recivier_GetUserCommissionByMerchant();
                recivierGetUserCommissionByMerchant.TotalMoeny = jsonObj["CommissionItem"][i]["TotalMoeny"].ToString();
                recivierGetUserCommissionByMerchant.MerchantPhone = jsonObj["CommissionItem"][i]["MerchantPhone"].ToString();
                recivierGetUserCommissionByMerchant.MerchantName = jsonObj["CommissionItem"][i]["MerchantName"].ToString();
                recivierGetUserCommissionByMerchant.MerchantAddress = jsonObj["CommissionItem"][i]["MerchantAddress"].ToString();
                recivierGetUserCommissionByMerchant.Extract = Convert.ToDecimal(jsonObj["CommissionItem"][i]["Extract"].ToString()).ToString("0.00");
                Constant._getUserCommissionByMerchantList.Add(recivierGetUserCommissionByMerchant);
            }
            Constant.isLoadGetUserCommissionByMerchantFinish = true;
        }
    }


    public void OnGetDetailCommissionByMerchant(string serverData)
    {
        // Same shape as the sub-level handler but reads "DetailItem". CreateTime again comes from
        // "InvalidTime", and no finish flag is set.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.GetDetailCommissionByMerchant))
        {
            Constant._getDetailCommissionByMerchant.Clear();

            for (int i = 0; i < jsonObj["DetailItem"].Count; i++)
            {

                Recivier_GetDetailCommissionByMerchant recivierGetDetailCommissionByMerchant = new Recivier_GetDetailCommissionByMerchant();
                recivierGetDetailCommissionByMerchant.GetMoney = Convert.ToDecimal(jsonObj["DetailItem"][i]["GetMoney"].ToString()).ToString("0.00");
                recivierGetDetailCommissionByMerchant.NickName = jsonObj["DetailItem"][i]["NickName"].ToString();
                recivierGetDetailCommissionByMerchant.CreateTime = jsonObj["DetailItem"][i]["InvalidTime"].ToString();
                recivierGetDetailCommissionByMerchant.State = jsonObj["DetailItem"][i]["State"].ToString();
                Constant._getDetailCommissionByMerchant.Add(recivierGetDetailCommissionByMerchant);
            }
        }
    }

    public void OnIncCurrentCityMerchantRedPacket(string serverData)
    {
        // Rebuilds _IncCurrentCityMerchantRedPacketList. It also empties _merchantRedPacketdInfo,
        // which drops red-packet details from earlier responses before OnIncGetCurrentMerchantReds
        // appends new ones.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.IncCurrentCityMerchantRedPacket))
        {
            Debug.Log("IncCurrentCityMerchantRedPacket count :" + jsonObj["merchantredpacketitem"].Count);
            Constant.isLoadIncCurrentCityMerchantRedPacket = false;
            Constant._IncCurrentCityMerchantRedPacketList.Clear();
            Constant._merchantRedPacketdInfo.Clear();
            int j = jsonObj["merchantredpacketitem"].Count;
            for (int i = 0; i < j; i++)
            {
                Recivier_CurrentCityMerchantRedPacket re = new Recivier_CurrentCityMerchantRedPacket();
                // The merchant name is read from "merchantName", whereas the full city handler
                // reads "Name".
                re.merchantName = jsonObj["merchantredpacketitem"][i]["merchantName"].ToString();
                re.merchantCode = jsonObj["merchantredpacketitem"][i]["merchantCode"].ToString();
                re.merchantPhone = jsonObj["merchantredpacketitem"][i]["merchantPhone"].ToString();
                re.positionX = jsonObj["merchantredpacketitem"][i]["positionX"].ToString();
                re.positionY = jsonObj["merchantredpacketitem"][i]["positionY"].ToString();
                re.redCount = int.Parse(jsonObj["merchantredpacketitem"][i]["redCount"].ToString());
                re.merchantAddress = jsonObj["merchantredpacketitem"][i]["merchantAddress"].ToString();
                // Only merchants with a positive count are kept, so counts [3,0,-1] keep just the
                // first entry.
                if (re.redCount > 0)
                {
                    Constant._IncCurrentCityMerchantRedPacketList.Add(re);
                }
            }
            Debug.Log("Constant._IncCurrentCityMerchantRedPacketList count :" + Constant._IncCurrentCityMerchantRedPacketList.Count);
            Constant.isLoadIncCurrentCityMerchantRedPacket = true;
        }
    }



    public void OnIncGetCurrentMerchantReds(string serverData)
    {
        // Appends redItem entries to _merchantRedPacketdInfo without clearing it, unlike
        // OnReciverCurrentMerchantReds. It also records each item's map position.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.IncGetCurrentMerchantReds))
        {

            int j = jsonObj["redItem"].Count;
            Debug.Log("IncGetCurrentMerchantRedsCount:" + j);
            // The counter is incremented here and set back to 0 further down in the same call, so
            // once the call finishes it reads 0.
            Constant.IncMerchantRedPacketCount++;
            Constant.isLoadIncMerchantRedPacketFinish = false;

            for (int i = 0; i < j; i++)
            {
                MerchantRedsInfo re = new MerchantRedsInfo();
                re.redSn = jsonObj["redItem"][i]["redSn"].ToString();
                re.isMoney = int.Parse(jsonObj["redItem"][i]["isMoney"].ToString());
                re.redMoney = Convert.ToDecimal(jsonObj["redItem"][i]["redMoney"].ToString()).ToString("0.00");
                re.instruction = jsonObj["redItem"][i]["instruction"].ToString();
                // double.Parse throws on an empty or non-numeric position. That leaves
                // isLoadIncMerchantRedPacketFinish false and the list partly appended.
                re.positionx = double.Parse(jsonObj["redItem"][i]["positionX"].ToString());
                re.positiony = double.Parse(jsonObj["redItem"][i]["positionY"].ToString());
                re.propCount = jsonObj["redItem"][i]["propCount"].ToString();
                Constant._merchantRedPacketdInfo.Add(re);
            }
            Debug.Log("请求数量相同");
            Constant.IncMerchantRedPacketCount = 0;
            Constant.isLoadIncMerchantRedPacketFinish = true;
            // The finish flag goes true, and publicRedPacketCount is reset alongside
            // IncMerchantRedPacketCount.
            Constant.publicRedPacketCount = 0;
        }
    }

    public void OnChangeRed(string serverData)
    {
        // The message is the success text only when "result" is exactly "success"; any other value
        // gives the failure text. isChangeRedFinish is set in both cases.
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.ChangeRed))
        {
            if (jsonObj["result"].ToString().Equals("success"))
            {
                Constant.changeRedMsg = "兑换成功";
            }
            else
            {
                Constant.changeRedMsg = "兑换失败";
            }
            Constant.isChangeRedFinish = true;
        }
    }

    /// <summary>
    /// On success the list becomes exactly two entries, UserAccount at index 0 and UserCash at
    /// index 1, so readers depend on that order.
    /// </summary>
    public void OnGetUserAccount(string serverData)
    {
        JsonData jsonObj = JsonMapper.ToObject(serverData);
        if (jsonObj["action"].ToString().Equals(DefineServerAction.GetUserAccount))
        {
            if (jsonObj["result"].ToString().Equals("success"))
            {
                Constant._getUserAccountList.Clear();
                Constant._getUserAccountList.Add(jsonObj["UserAccount"].ToString());
                Constant._getUserAccountList.Add(jsonObj["UserCash"].ToString());
            }
            else
            {
                // On failure the previous list contents are left untouched, yet the finish flag
                // below is still set. The flag therefore means a response arrived, not that it
                // succeeded.
                Debug.Log("获取钱包失败");
            }
            Constant.isGetUserAccountFinish = true;
        }
    }


    /// <summary>
    /// Swaps the top panel for UIGamePanel, like RecivierEnterGameScene but without hiding the
    /// transparent background.
    /// </summary>
    public void OpenScanCodePanel()
    {
        UIManager.Instance.PopPanel();
        UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
    }



    /// <summary>
    /// 支付回调
    /// </summary>
    /// <param name="callbackCode"></param>
    public void Recivier_AppPayCallback(string callbackCode)
    {
        // Only the code "0" does anything. The panels are then tried in a fixed order: user money
        // red packet, merchant money red packet, user info, game panel. The first active one
        // handles the callback and the rest are skipped.
        if (callbackCode.Equals("0"))
        {
            UIUserMoneyRedPacketPanel p1 = FindObjectOfType<UIUserMoneyRedPacketPanel>();
            if (p1 != null && p1.gameObject.activeSelf)
            {
                p1.sendRedPacket();
                return;
            }
            UIMerchantMoneyRedPacketPanel p2 = FindObjectOfType<UIMerchantMoneyRedPacketPanel>();
            if (p2 != null && p2.gameObject.activeSelf)
            {
                p2.sendRedPacket();
                return;
            }
            UIUserInfoPanel p3 = FindObjectOfType<UIUserInfoPanel>();
            if (p3 != null && p3.gameObject.activeSelf)
            {
                // For the user info and game panels, the arrow purchase is ended through TDManager
                // before the prop count is requested again.
                TDManager.instance.EndBuyArrow();
                p3.SendUserProps();
                return;
            }
            UIGamePanel p4 = FindObjectOfType<UIGamePanel>();
            if (p4 != null && p4.gameObject.activeSelf)
            {
                TDManager.instance.EndBuyArrow();
                p4.SendUserProps();
                return;
            }
        }
    }

    public void Recivier_ClickBtn(string clickBtn)
    {
        // The loading panel is hidden before anything else, even for an unknown button name.
        UILoadingPanel.Init.Hide();
        Debug.Log("android click Btn:" + clickBtn);
        //广告地图的红包个数
        Constant.showMapRedPacketCount = clickBtn.Split(',')[1];
        switch (clickBtn.Split(',')[0])
        {
            case "userBtn":
                UIManager.Instance.PopPanel();
                UIManager.Instance.PushPanel(UIPanelType.UIUserInfoPanel);
                break;
            case "scanBtn":
                UIManager.Instance.PopPanel();
                UIManager.Instance.PushPanel(UIPanelType.UINearbyMerchantPanel);
                break;
            case "redpacketBtn":
                // The current panel is popped before checking ReviewState. In the final branch no
                // panel is pushed here; a merchant lookup coroutine starts with the stored
                // weixinOpenID instead.
                UIManager.Instance.PopPanel();
                // ReviewState 1 opens the merchant data panel, and 0, 2 or 3 open the user money
                // red packet panel. Any other value, for example 4, falls to the merchant lookup.
                if (Constant.ReviewState == 1)
                {
                    UIManager.Instance.PushPanel(UIPanelType.UIMerchantDataPanel);
                }
                else if (Constant.ReviewState == 3 || Constant.ReviewState == 2 || Constant.ReviewState == 0)
                {
                    UIManager.Instance.PushPanel(UIPanelType.UIUserMoneyRedPacketPanel);
                    // FindObjectOfType here relies on the PushPanel call just above having made
                    // the panel findable. If it is not found, the result is null and ShowOrHide
                    // throws.
                    FindObjectOfType<UIUserMoneyRedPacketPanel>().ShowOrHide(true);
                }
                else
                {
                    StartCoroutine(SendManager.GetMerchant(PlayerPrefs.GetString(Constant.weixinOpenID)));
                }
                break;
        }
    }


    /// <summary>
    /// 接收照片
    /// </summary>
    /// <param name="filepath"></param>
    public void Recivier_PicFilePath(string filepath)
    {
        Debug.Log("filepath:" + filepath);
        // An empty path shows a "select a photo" tip and stops before splitting.
        if (filepath.Length == 0)
        {
            TipsManager.Instance().OnShowTips("请选择一张照片", 3f, -300f);
            return;
        }
        // The payload is "path,kind" with kind 1 to 4 choosing the target panel. Any other kind is
        // ignored.
        string[] strs = filepath.Split(',');

        if (strs[1].Equals("1"))//用户端红包创建所使用的照片上传
        {
            // Each ShowPic coroutine is started on this component, so it follows this GameObject's
            // lifetime rather than the panel's. The matching panel must exist, or FindObjectOfType
            // returns null and the call throws.
            StartCoroutine(FindObjectOfType<UIUserMoneyRedPacketPanel>().ShowPic(strs[0]));
        }
        else if (strs[1].Equals("2"))//商户端商家信息所使用的照片上传
        {
            StartCoroutine(FindObjectOfType<UIApplyMerchantPanel>().ShowPic(strs[0]));
        }
        else if (strs[1].Equals("3"))//商户端红包所使用的照片上传
        {
            StartCoroutine(FindObjectOfType<UIMerchantMoneyRedPacketPanel>().ShowPic(strs[0]));
        }
        else if (strs[1].Equals("4"))//商户端优惠劵所使用的照片上传
        {
            StartCoroutine(FindObjectOfType<UIMerchantCouponPanel>().ShowPic(strs[0]));
        }
    }



    //退出
    public void Recivier_BackPressed(string arg)
    {
        // The argument is ignored. Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }

    //Home键
    public void Recivier_KEYCODE_HOME(string arg)
    {
    }



    public void Recivier_MarkerClick(string arg)
    {
        // The payload needs at least seven comma-separated fields, and index 6 is the red-packet
        // count. The whole raw string, not one field, is stored as merchantUnionID.
        Constant.showMapRedPacketCount = arg.Split(',')[6];
        Constant.merchantUnionID = arg;
        Util.FindMerchantName();
        // Unlike the button handler, no panel is popped first, so UIGamePanel is pushed on top of
        // the current one before its scan-code panel is hidden.
        UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
        FindObjectOfType<UIGamePanel>().ShowScanCodePanel(false);

    }



    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="arg"></param>
    public void OpenShared(string arg)
    {
        // The argument is ignored; the share panel is pushed on top of the current panel.
        UIManager.Instance.PushPanel(UIPanelType.UISharedPanel);
    }

    /// <summary>
    /// 百度地图选址
    /// </summary>
    /// <param name="arg"></param>

    public void Recivier_SelectCoordinate(string arg)
    {
        Constant.HideTransparentBG();
        // The payload needs at least four comma-separated fields: index 2 is stored as the
        // address, and the full string is kept in selectCoordinate.
        Constant.selectCoordinateAddress = arg.Split(',')[2];
        Constant.selectCoordinate = arg;
        // Index 3 goes to the first active panel in this order: coupon, merchant money red packet,
        // then user money red packet. The user panel is only considered when the stored
        // weixinOpenID matches userSendRedPacketOpenID.
        UIMerchantCouponPanel p1 = FindObjectOfType<UIMerchantCouponPanel>();
        if (p1 != null && p1.gameObject.activeSelf)
        {
            p1.SetSelectAddress(arg.Split(',')[3]);
            return;
        }
        UIMerchantMoneyRedPacketPanel p2 = FindObjectOfType<UIMerchantMoneyRedPacketPanel>();
        if (p2 != null && p2.gameObject.activeSelf)
        {
            p2.SetSelectAddress(arg.Split(',')[3]);
            return;
        }
        if (PlayerPrefs.GetString(Constant.weixinOpenID).ToString().Equals(Constant.userSendRedPacketOpenID))
        {
            UIUserMoneyRedPacketPanel p3 = FindObjectOfType<UIUserMoneyRedPacketPanel>();
            if (p3 != null && p3.gameObject.activeSelf)
            {
                p3.SetSelectAddress(arg.Split(',')[3]);
                return;
            }
        }

    }
}
