/*
 * Keeps one static socket client for the game server and turns its events into game state.
 * StartEngine gets an address and address family from IPAUnityHelper, creates the client on port
 * 10020, hooks its callbacks and starts it. Each incoming string is parsed as JSON and routed by
 * its "action" field, mostly by re-broadcasting the raw text through Messenger under the same
 * action name. startResult and engineLost set Constant.isStartServerSuccess, and SendMessage
 * checks that flag before writing to the socket.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System;
using SanNiuSignal;
using LitJson;

/// <summary>
/// Tong xing.通信客户端
/// </summary>
public class TongXing {
	/// <summary>
	/// This stays null until StartEngine gets as far as creating the client. Senders rely on the
	/// connection flag rather than checking it for null.
	/// </summary>
	public static ITxClient TxClient=null;

	public static void StartEngine()
	{
		try{
			string newIP;
			AddressFamily newFamily;
			// The host and port strings go in, and the helper fills newIP and newFamily, which are
			// then passed to the client so it opens the matching socket type.
			IPAUnityHelper.GetIpType("203.0.113.10","10020",out newIP,out newFamily);
			Debug.Log("newIP:" + newIP);
			Debug.Log("newFamily:"+newFamily.ToString());
			TxClient = TxStart.startClient(newIP,10020,newFamily);
			TxClient.AcceptString+=accptString;
			TxClient.dateSuccess+=sendSuccess;
			TxClient.EngineClose+=engineClose;
			TxClient.EngineLost+=engineLost;
			TxClient.ReconnectionStart+=reconnectionStart;
			TxClient.StartResult+=startResult;
			TxClient.StartEngine();
		}catch (Exception ex){
			Debug.Log("exception error:" + ex.Message);
		}
	}
	void Update () {
		
	}


	public static void OnDisable(){
		// The null check covers the case where StartEngine never created a client.
		if (TxClient != null) TxClient.CloseEngine();
		Debug.Log("456");
	}

	/// <summary>
	/// The endpoint argument is unused. Routing depends only on the JSON "action" field.
	/// </summary>
	private static void accptString(System.Net.IPEndPoint end, string serverData){
		Debug.Log("accptString:"+serverData);
		JsonData data=JsonMapper.ToObject(serverData);
		////----------------------本地接收------------------ \\\\
		if(data["action"].ToString().Equals(DefineServerAction.CurrentCityMerchantRedPacket)){//得到当前商户红包数量
			Messenger.Broadcast<string>(DefineServerAction.CurrentCityMerchantRedPacket, serverData);
		}else if(data["action"].ToString().Equals(DefineServerAction.AllUserGetRedPacket)){//获取本届红包的抢波情况
			Messenger.Broadcast<string>(DefineServerAction.AllUserGetRedPacket, serverData);
		}else if(data["action"].ToString().Equals(DefineServerAction.GetCurrentMerchantReds)){//获取红包详情
			Messenger.Broadcast<string>(DefineServerAction.GetCurrentMerchantReds, serverData);
		}else if(data["action"].Equals(DefineServerAction.UserProps)){//获取用户道具
			Messenger.Broadcast<string>(DefineServerAction.UserProps,serverData);
		}else if(data["action"].Equals(DefineServerAction.GetUserReds)){//获取用户红包
			Messenger.Broadcast<string>(DefineServerAction.GetUserReds,serverData);
		}else if(data["action"].Equals(DefineServerAction.GetUserCommission)){//获取用户佣金明细
			Messenger.Broadcast<string>(DefineServerAction.GetUserCommission,serverData);
		}else if(data["action"].Equals(DefineServerAction.GetUserSubLevel)){
			Messenger.Broadcast<string>(DefineServerAction.GetUserSubLevel,serverData);
		}else if(data["action"].Equals(DefineServerAction.GetUserCommissionByMerchant)){//获取用户返佣商户的列表
			Messenger.Broadcast<string>(DefineServerAction.GetUserCommissionByMerchant,serverData);
		}else if(data["action"].Equals(DefineServerAction.GetDetailCommissionByMerchant)){//获取用户商户返佣的详细列表
			Messenger.Broadcast<string>(DefineServerAction.GetDetailCommissionByMerchant,serverData);
		}else if(data["action"].Equals(DefineServerAction.IncCurrentCityMerchantRedPacket)) {////获取全部商户的红包数量（商户自己看到的）
			Messenger.Broadcast<string>(DefineServerAction.IncCurrentCityMerchantRedPacket,serverData);
		}else if(data["action"].Equals(DefineServerAction.IncGetCurrentMerchantReds)){//获取全部商户
			Messenger.Broadcast<string>(DefineServerAction.IncGetCurrentMerchantReds,serverData);
		}else if(data["action"].Equals(DefineServerAction.ReduceRedPacket) || data["action"].Equals(DefineServerAction.IncReduceRedPacket)){
			if(data["result"].Equals("success")){
				Constant.isReduceRedPacketSuccess=true;
			}
			Constant.isLoadReduceRedPacket=true;
		}else if(data["action"].Equals(DefineServerAction.ChangeRed)){//抢红包
			Messenger.Broadcast<string>(DefineServerAction.ChangeRed, serverData);
		}else if(data["action"].Equals(DefineServerAction.RedNotice)){//新的用户发红包通知
			Messenger.Broadcast<string>(DefineServerAction.RedNotice, serverData);
		}else if(data["action"].Equals(DefineServerAction.GetUserAccount)){
			Messenger.Broadcast<string>(DefineServerAction.GetUserAccount, serverData);
		}
	}


	/// <summary>
	/// This only logs the peer address after a successful send.
	/// </summary>
	private static void sendSuccess(IPEndPoint end)
	{
		Debug.Log("sendSuccess:" + end.Address.ToString());
	}


	private static void engineClose()
	{
		Debug.Log("engineClose");
	}


	/// <summary>
	/// Clearing the flag makes SendMessage stop writing until a new successful startResult sets it
	/// again.
	/// </summary>
	private static void engineLost(string str)
	{
		Debug.Log("engineLost:"+str);
		Constant.isStartServerSuccess=false;
	}


	private static void reconnectionStart()
	{
		Debug.Log("reconnectionStart");
	}


	/// <summary>
	/// A failed start returns early and leaves the flag as it was, so only a successful result
	/// turns sending on.
	/// </summary>
	private static void startResult(bool b,string str)
	{
		Debug.Log("startResult:" + b+"_______________"+str);
		if (!b) {
			return;
		}
		Constant.isStartServerSuccess=true;
	}
	/// <summary>
	/// While the flag is false, the message is logged and then discarded, not queued for later.
	/// </summary>
	public static void SendMessage(string str){
		Debug.Log("SendMessage:" + str);
		if (Constant.isStartServerSuccess) {
			TxClient.sendMessage(str);
		}
	}
}
