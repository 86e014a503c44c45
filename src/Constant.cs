/*
 * Holds app-wide static state and helper routines: PlayerPrefs key strings, flags and lists that
 * other code fills, and day-based checks that compare the date in networkDate with a day saved
 * under a key. Every Judgment method reads networkDate through GetNetDateTime, so it must be set
 * before any of them runs. JudgmentDate and JudgmentLoginDate also store today's day when they
 * return true, while the other checks only read. The class also scales picked photos to JPEG
 * bytes, asks the Android activity for a distance, and shows or hides a shared transparent
 * background panel except on iPhone.
 */
using UnityEngine;
using System.Collections.Generic;
using SanNiuSignal;
using System;
using System.IO;
using LitJson;

public class Constant
{
	public static string appleTestAccount = "test-open-id-0001";
	/// <summary>
	/// Used only by GetLocationDistance: jc is disposed by its using block on each call, while jo
	/// keeps the current activity reference afterwards.
	/// </summary>
	private static AndroidJavaClass jc;
	private static AndroidJavaObject jo;

	/// <summary>
	/// Date text that every Judgment method converts with Convert.ToDateTime; it is the only time
	/// source those checks use, so the device clock does not enter them.
	/// </summary>
	public static string networkDate;
	public static string merchantPhone;
	public static string merchantCode;
	public static string merchantUnionID = string.Empty;
	public static bool isNearbyMerchantEnter;
	public static string selectCoordinate;
	public static string selectCoordinateAddress;
	public static string merchantName;
	public static string redSn;
	public static int merchantDis;
	public static bool isAppstoreAudit;
	public static GameObject UITransparentBGPanel;
	public static string updateDownURl;
	public static string currentLoaction;
	public static string MerchantGiveType;
	public static int publicRedPacketCount = 0;
	public static bool isStartServerSuccess = false;
	public static bool isLoadCurrentMerchantRedPacketInfo = false;
	public static bool isLoadIncCurrentCityMerchantRedPacket = false;
	public static bool isLoadGetUserRedPacketFinish = false;
	public static bool isLoadCurrentCityMerchantRedPacket = false;
	public static bool isHideUILoadingPanel = false;
	public static List<Vector2> _MerchantRedPacketPosition = new List<Vector2> ();
	public static List<Recivier_CurrentCityMerchantRedPacket> _merchantRedPacketList = new List<Recivier_CurrentCityMerchantRedPacket> ();
	public static List<Recivier_AllUserGetRedPacket> _allUserGetRedPacket = new List<Recivier_AllUserGetRedPacket> ();
	public static List<Recivier_CurrentCityMerchantRedPacket> _IncCurrentCityMerchantRedPacketList = new List<Recivier_CurrentCityMerchantRedPacket> ();
	public static List<MerchantRedsInfo> _merchantRedPacketdInfo = new List<MerchantRedsInfo> ();
	public static List<Recivier_GetUserReds> _GetUserRedPacket = new List<Recivier_GetUserReds> ();
	public static MerchantRedsInfo currentRedPacketInfo;
	public static bool isLoadReduceRedPacket;
	public static bool isReduceRedPacketSuccess = false;
	public static GameObject lookPanel;

	public static int propCount = 0;
	public static bool isUserPropsFinish = false;

	public static int IncMerchantRedPacketCount = 0;
	public static bool isLoadIncMerchantRedPacketFinish = false;
	public static bool isPublicRedPacket = false;

	public static bool isChangeRedFinish = false;
	public static string changeRedMsg;

	public static Recivier_GetUserCommission _recivierGetUserCommission = null;

	public static bool isGetUserAccountFinish = false;
	public static List<Recivier_GetUserSubLevel> _getUserSubLevelList = new List<Recivier_GetUserSubLevel> ();
	public static List<Recivier_GetUserCommissionByMerchant> _getUserCommissionByMerchantList = new List<Recivier_GetUserCommissionByMerchant> ();
	public static List<MemberCommission> _memberCommissionList = new List<MemberCommission> ();

	public static List<Recivier_GetDetailCommissionByMerchant> _getDetailCommissionByMerchant = new List<Recivier_GetDetailCommissionByMerchant> ();
	public static List<string> _getUserAccountList = new List<string> ();
	public static List<ReviewPassMerchant> _reviewPassMerchantList = new List<ReviewPassMerchant> ();

	public static bool isInquireMerchantRedPacketFinish = false;
	public static List<InquireMerchantRedPacketList> _InquireMerchantRedPacketList = new List<InquireMerchantRedPacketList> ();

	public static bool isDetailsFinish = false;
	public static bool isLoadGetUserCommissionByMerchantFinish = false;
	public static List<DetailsList> _DetailsList = new List<DetailsList> ();
	public static List<PlayerData> _playerDataList = new List<PlayerData> ();

	/// <summary>
	/// Linear scan of _merchantRedPacketList by merchantCode; with duplicate codes the phone of the
	/// last match wins, and an empty string comes back when nothing matches or the list is empty.
	/// </summary>
	public static string FindMerchantRedPacket(string code)
	{
		bool isMerchant = false;
		string tempTel = string.Empty;
		for (int i = 0; i < _merchantRedPacketList.Count; i++)
		{
			if (_merchantRedPacketList[i].merchantCode.Equals(code))
			{
				Debug.Log("FindMerchant.ok..." + i + "   " +
					_merchantRedPacketList[i].merchantPhone);
				isMerchant = true;
				tempTel = _merchantRedPacketList[i].merchantPhone;
			}
			Debug.Log("FindMerchant..not.." + i);
		}

		if (isMerchant)
			return tempTel;
		return string.Empty;
	} 

	/// <summary>
	/// True only for carrier data or local network reachability, so NotReachable gives false.
	/// </summary>
	public static bool NetWorkState()
	{
		if (Application.internetReachability ==
			NetworkReachability.ReachableViaCarrierDataNetwork ||
			Application.internetReachability ==
			NetworkReachability.ReachableViaLocalAreaNetwork)
			return true;
		return false;
	}

	/// <summary>
	/// 点击不同的红包必须隔一天点 判断当前时间点击不同红包必须隔一天
	/// </summary>
	/// <returns>The data.</returns>
	public static bool JudgmentDate()
	{
		// Today's day is stored under saveDate on the first call and whenever it differs from the
		// stored one, so within one day only the first call returns true; e.g. with day D stored,
		// a network date of D at 15:30 gives false, and D+1 gives true and saves D+1.
		System.DateTime test = Convert.ToDateTime(GetNetDateTime());
		Debug.Log("saveData:" + PlayerPrefs.GetString(saveDate));
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(saveDate, string.Empty)))
		{
			PlayerPrefs.SetString(saveDate, test.ToShortDateString());
			Debug.Log("saveData:1" + PlayerPrefs.GetString(saveDate));
			return true;
		}

		// Round-tripping through ToShortDateString drops the time of day, so both sides compare at
		// midnight; the stored string uses the same culture format, which Parse must read back.
		System.DateTime temp_nowTDateTime = 
			System.DateTime.Parse(test.ToShortDateString());

		System.DateTime temp_Date = 
			DateTime.Parse(PlayerPrefs.GetString(saveDate));

		if (System.DateTime.Compare(temp_nowTDateTime, temp_Date) != 0)
		{
			PlayerPrefs.SetString(saveDate, test.ToShortDateString());
			Debug.Log("saveData:2" + PlayerPrefs.GetString(saveDate));
			return true;
		}

		return false;
	}

	public static bool JudgmentLoginDate()
	{
		// Same once-per-day rule as JudgmentDate, but keyed per open id through saveLoginDate, so
		// another account on the device has its own day.
		System.DateTime test = Convert.ToDateTime(GetNetDateTime());
		Debug.Log("toshortDate:" + test.ToShortDateString() + " week:" + test.DayOfWeek);
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(saveLoginDate, string.Empty)))
		{
			PlayerPrefs.SetString(saveLoginDate, test.ToShortDateString());
			return true;
		}

		System.DateTime temp_nowTDateTime = 
			System.DateTime.Parse(test.ToShortDateString());

		System.DateTime temp_Date = 
			DateTime.Parse(PlayerPrefs.GetString(saveLoginDate));

		Debug.Log("temp_nowTDateTime:" + temp_nowTDateTime + " temp_Date:" + temp_Date);

		if (System.DateTime.Compare(temp_nowTDateTime, temp_Date) != 0)
		{
			PlayerPrefs.SetString(saveLoginDate, test.ToShortDateString());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only reads the stored day and never writes it; UIWithdrawalPanel stores saveWithdrawalDate
	/// after a withdrawal.
	/// </summary>
	public static bool JudgmentWithdrawal()
	{
		System.DateTime test = Convert.ToDateTime(GetNetDateTime());
		Debug.Log("JudgmentWithdrawal:" + test.ToShortDateString() + " week:" + test.DayOfWeek);
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(saveWithdrawalDate, string.Empty)))
		{
			return true;
		}

		System.DateTime temp_nowTDateTime = 
			System.DateTime.Parse(test.ToShortDateString());

		System.DateTime temp_Date = 
			DateTime.Parse(PlayerPrefs.GetString(saveWithdrawalDate));

		Debug.Log("temp_nowTDateTime:" + temp_nowTDateTime + " temp_Date:" + temp_Date);

		// Any different day counts, including an earlier one, so a stored day later than the
		// network date also returns true.
		if (System.DateTime.Compare(temp_nowTDateTime, temp_Date) != 0)
		{
			return true;
		}
		return false;
	}

	public static bool JudgmentWithdrawalWeek()
	{
		// Weekdays give true, and Saturday or Sunday of the network date give false; DayOfWeek
		// names are the English enum names, so the lowercase comparison does not depend on
		// culture.
		System.DateTime test = Convert.ToDateTime(GetNetDateTime());
		if (test.DayOfWeek.ToString().ToLower().Equals("sunday") ||
			test.DayOfWeek.ToString().ToLower().Equals("saturday"))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Result codes: 0 when nothing is stored, 1 when today is exactly the day after the stored
	/// day, 2 when today is before it, 3 when it is two or more days after, 4 on the same day; e.g.
	/// with D stored, D+1 gives 1, D+3 gives 3 and D gives 4. It never writes the key.
	/// </summary>
	public static int JudgmentSignInDate()
	{
		System.DateTime test = Convert.ToDateTime(GetNetDateTime());
		Debug.Log("saveSignInDate:" + PlayerPrefs.GetString(saveSignInDate));
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(saveSignInDate)))
		{
			return 0;
		}

		System.DateTime temp_nowTDateTime = 
			System.DateTime.Parse(test.ToShortDateString());

		System.DateTime temp_Date = 
			DateTime.Parse(PlayerPrefs.GetString(saveSignInDate));

		// This branch must precede the plain greater-than test, otherwise a next-day sign-in would
		// fall into 3.
		if (System.DateTime.Compare(temp_nowTDateTime, temp_Date) > 0 && 
			temp_nowTDateTime == temp_Date.Date.AddDays(1))
		{
			return 1;
		}
		else if (System.DateTime.Compare(temp_nowTDateTime, temp_Date) < 0)
		{
			return 2;
		}
		else if (System.DateTime.Compare(temp_nowTDateTime, temp_Date) > 0)
		{
		    return 3;
		}

		return 4;
	}

	/// <summary>
	/// Reads saveSendCoupon without writing it; true when nothing is stored or the stored day
	/// differs from today.
	/// </summary>
	public static bool JudgmentSendCoupon()
	{ 
		System.DateTime test = Convert.ToDateTime(GetNetDateTime());
		Debug.Log("JudgmentSendCoupon:" + test.ToShortDateString());
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(saveSendCoupon, string.Empty)))
		{
			return true;
		}

		System.DateTime temp_nowTDateTime = 
			System.DateTime.Parse(test.ToShortDateString());

		System.DateTime temp_Date = 
			DateTime.Parse(PlayerPrefs.GetString(saveSendCoupon));

		if (System.DateTime.Compare(temp_nowTDateTime, temp_Date) != 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 获取两个经纬度坐标的距离
	/// </summary>
	/// <returns>The location distance.</returns>
	/// <param name="endLatLng">End lat lng.</param>
	/// <param name="endLongLng">End long lng.</param>
	public static float GetLocationDistance(double endLatLng, double endLongLng)
	{
		// Android only: calls GetDistance on the current Unity activity with the target latitude
		// and longitude; a null activity yields 0, which a caller cannot tell apart from a real
		// zero distance.
		using (jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
			if (jo != null)
			{
				float tempLocationDis =
					jo.Call<float>("GetDistance",
						endLatLng,
						endLongLng);
				Debug.Log("dis..." + tempLocationDis);
				return tempLocationDis;
			}
			Debug.Log("jo is null..............................................");
		}


		return 0;
	}

	/// <summary>
	/// 背景音乐
	/// </summary>
	public static string BgSound = bundleID + "BgSound";

	public static string giveType = bundleID + "giveType";
	/// <summary>
	/// A const, so the keys above and below can use it in static initializers whatever their
	/// textual order.
	/// </summary>
	private const string bundleID = "com.quavefen.redcity";
	public static string loginSuccess = bundleID + "LoginSuccess";
	public static string weixinOpenID = bundleID + "weixinOpenID";
	/// <summary>
	/// The key embeds the weixinOpenID value read once, when the class is first initialized; a
	/// later change to that stored id does not change this key, nor userID, saveLoginDate,
	/// saveWithdrawalDate or saveSendCoupon.
	/// </summary>
	public static string TelPhone = bundleID + PlayerPrefs.GetString(weixinOpenID) + "telphone";
	public static string nickName = bundleID + "nickname";
	public static string userID = bundleID + PlayerPrefs.GetString(weixinOpenID) + "userid";
	public static string headImageUrl = bundleID + "headImageUrl";
	/// <summary>
	/// Not per account, like saveSignInDate, so JudgmentDate shares one day across every user of
	/// the device.
	/// </summary>
	public static string saveDate = bundleID + "SAVEDAYTIME";
	public static string saveLoginDate = bundleID + PlayerPrefs.GetString(weixinOpenID) + "saveLoginDate";
	public static string saveWithdrawalDate = bundleID + PlayerPrefs.GetString(weixinOpenID) + "saveWithdrawalDate";
	public static string saveSendCoupon = bundleID + PlayerPrefs.GetString(weixinOpenID) + "saveSendCoupon";
	public static string saveSignInDate = bundleID + "SAVESIGNINDATE";
	public static string fristEnter = bundleID + "fristEnter";
	public static string signinDay = bundleID + "signinDay";

	public static float userOrMerchantDis = 0;//用户或者商家经纬度距离 起到控制作用
	public static int clickCount = 0;//点击次数

	public static double currentMerchantXposition = 0;
	public static double currentMerchantYposition = 0;
	public static bool isQRCodeSuccess = false;

	public static bool isLocationSuccess = false;

	/// <summary>
	/// 是否显示ARKit和lbs
	/// </summary>
	public static int ReviewState = 4;

	/// <summary>
	/// 地图红包数量
	/// </summary>
	public static string showMapRedPacketCount = "0";

	public static string userSendRedPacketOpenID = "test-open-id-0002";
	public static string saveDayMerchantCouponCount = "saveDayMerchantCouponCount";

	/// <summary>
	/// Does nothing on iPhone; otherwise it reuses the cached panel or instantiates it once from
	/// Resources, parented under the object named UI Root at zero offset and unit scale.
	/// </summary>
	public static void ShowTransparentBG()
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		if (UITransparentBGPanel != null)
		{
			UITransparentBGPanel.SetActive(true);
		}
		else
		{
			UITransparentBGPanel = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("UIPanel/UITransparentBG"));
			UITransparentBGPanel.transform.parent = UnityEngine.GameObject.Find("UI Root").transform;
			UITransparentBGPanel.transform.localPosition = UnityEngine.Vector2.zero;
			UITransparentBGPanel.transform.localScale = UnityEngine.Vector2.one;
		}
	}

	/// <summary>
	/// Only deactivates the panel; it stays cached for the next ShowTransparentBG.
	/// </summary>
	public static void HideTransparentBG()
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		if (UITransparentBGPanel == null)
		{
			return;
		}

		UITransparentBGPanel.SetActive(false);
	}

	public static byte[] compressionPic(string picFilePath)
	{
		byte[] pic_data = File.ReadAllBytes(picFilePath);

		Texture2D texture = new Texture2D(Screen.width, Screen.height,
			TextureFormat.ARGB32, true);
		texture.LoadImage(pic_data);

		// Landscape images get a longest side of 800 and others 600, with the scale clamped to 1
		// so small images are not enlarged; e.g. 1600x1200 gives 0.5 and 800x600, 1200x1600 gives
		// 0.375 and 450x600, and 400x300 stays 400x300.
		float max = Mathf.Max(texture.width, texture.height);
		float jpgScale = 600f / max;

		if (texture.width > texture.height)
		{
			jpgScale = 800f / max;
		}
		else
		{
			jpgScale = 600f / max;
		}
		if (jpgScale > 1f)
		{
			jpgScale = 1f;
		}

		Texture2D tex = 
			ScaleTexture(texture, (int)(texture.width * jpgScale), 
				(int)(texture.height * jpgScale));

		byte[] data = tex.EncodeToJPG();

		// Both textures are destroyed once the JPEG bytes exist, so only the returned array
		// survives.
		UnityEngine.Object.Destroy(texture);
		UnityEngine.Object.Destroy(tex);

		return data;
	}

	public static Texture2D ScaleTexture(Texture2D source, 
		int targetWidth, int targetHeight)
	{
		Texture2D result = new Texture2D(targetWidth, targetHeight,
			source.format, true);
		
		// Mip level 0 holds targetWidth*targetHeight pixels in row order, so px%targetWidth is the
		// column and px/targetWidth the row.
		Color[] rpixels = result.GetPixels(0);
		
		// incX reduces to 1/targetWidth and incY to 1/targetHeight, giving normalized coordinates
		// for bilinear sampling; e.g. a target width of 4 samples u = 0, 0.25, 0.5, 0.75.
		float incX = (1.0f / source.width) * 
			((float)source.width / targetWidth);
		float incY = (1.0f / source.height) * 
			((float)source.height / targetHeight);
		
		for (int px = 0; px < rpixels.Length; px++)
		{
			rpixels[px] = source.GetPixelBilinear(incX 
				* ((float)px % targetWidth), 
				incY * ((float)Mathf.Floor(px / targetWidth)));
		}
		
		// Apply uploads the pixels and, because mipmaps were requested, rebuilds the lower mip
		// levels.
		result.SetPixels(rpixels, 0);
		result.Apply();
		
		return result;
	}

	public static string GetNetDateTime()
	{
		Debug.Log("networktime:" + networkDate);
		return networkDate;
	}
}
