/*
 * Covers start-up up to the map: the guide and login panels, the version check, login by stored
 * account, WeChat or phone code, and the reconnect path when the server is down. Each test builds
 * a World, with or without a setup hook, then waits on panels, tips, Constant fields and
 * PlayerPrefs.
 */
using System;
using UnityEngine;
using Xunit;
using static World;

/// <summary>J01-J04: start-up, the update prompt, the WeChat login and the phone-code login.</summary>
public class StartTests
{
    [Fact]
    public void FreshStartShowsGuideThenLoginWithServerTimeAndCity()
    {
        using (new World())
        {
            // A fresh start shows the guide and then login. The network date is today and the city
            // comes from the location, with one panel on the stack.
            Assert.True(Until(() => Panel<UILoginPanel>() != null));
            Assert.Equal("V 1.0", Label("UIGuidePanel(Clone)/Anchor/version"));
            Assert.Equal(DateTime.Today, Convert.ToDateTime(Constant.networkDate).Date);
            Assert.Equal("绍兴市", Constant.currentLoaction);
            Assert.True(Constant.isStartServerSuccess);
            Assert.Equal(1, UIManager.Instance.getStackCount());
        }
    }

    [Fact]
    public void StoredLoginLogsInAgainByItself()
    {
        using (new World(StoredLogin))
        {
            // A stored login skips the login panel; the user ID and prop count come from the
            // server.
            UntilMap();
            Assert.Null(Panel<UILoginPanel>());
            Assert.Equal("10001", PlayerPrefs.GetString(Constant.userID));
            Assert.Equal(5, Constant.propCount);
        }
    }

    [Fact]
    public void ServerDownOpensReconnectPanelWhoseButtonRetries()
    {
        using (var w = new World(StoredLogin))
        {
            // Stopping the server opens the reconnect panel at full scale, with login as the
            // message to retry.
            w.Server.Stop();
            Assert.True(Until(() => Panel<UIReconnectPanel>() != null && Find("UIReconnectPanel(Clone)").transform.localScale == Vector3.one));
            Assert.Equal("login", UIReconnectPanel.sendMsg);
            // A login attempt while the server is down shows the cannot-connect tip and leaves no
            // loading panel.
            Panel<StartUp>().StartCoroutine(SendManager.SendLoginSuccess("wx-union-0001", "微信用户"));
            Assert.True(Until(() => Tip == "服务器无法连接，请稍候再试"));
            Assert.Null(Find("UILoadingPanel(Clone)"));
            w.Restart();
            Assert.True(Until(() => Constant.isStartServerSuccess));
            // After the restart, sureBtn retries the login and reaches the map.
            Assert.True(Click("sureBtn"));
            UntilMap();
            Assert.Equal("10001", PlayerPrefs.GetString(Constant.userID));
        }
    }

    [Fact]
    public void OtherVersionOpensUpdatePanelAndCancelGoesOnToLogin()
    {
        // Offered version 2.0 opens the update panel under UI Root instead of login; cancelling it
        // goes on to login.
        using (new World(w => w.Server.offeredVersion = "2.0"))
        {
            Assert.True(Until(() => Panel<UIUpdatePanel>() != null));
            Assert.Same(Find("UI Root").transform, Panel<UIUpdatePanel>().transform.parent);
            Assert.Null(Panel<UILoginPanel>());
            Assert.True(Click("updateBtn"));
            Assert.True(Printed("OpenURL http://download.example/redcity-2.0.apk"));
            Assert.True(Click("cancelBtn"));
            Assert.True(Until(() => Panel<UILoginPanel>() != null && Panel<UIUpdatePanel>() == null));
        }
        // An empty offered version goes straight to login.
        using (new World(w => w.Server.offeredVersion = ""))
            Assert.True(Until(() => Panel<UILoginPanel>() != null));
    }

    [Fact]
    public void WeChatLoginStoresProfileLoadsCityAndOpensMap()
    {
        using (new World())
        {
            Assert.True(Until(() => Panel<UILoginPanel>() != null));
            Assert.True(Click("Protocal"));
            Assert.NotNull(Find("UIProtocalPanel(Clone)"));
            Assert.True(Click("closeBtn"));
            Wait(0.1f);
            Assert.Null(Find("UIProtocalPanel(Clone)"));

            // The login stores the profile, user ID, props and merchantDis 3000, and hands the map
            // its markers.
            Assert.True(Click("weixinBtn"));
            Assert.True(Until(() => Tip == "登录成功"));
            UntilMap();
            Assert.Equal("wx-union-0001", PlayerPrefs.GetString(Constant.weixinOpenID));
            Assert.Equal("微信用户", PlayerPrefs.GetString(Constant.nickName));
            Assert.Equal("http://avatar.example/head/wx-union-0001", PlayerPrefs.GetString(Constant.headImageUrl));
            Assert.Equal("1", PlayerPrefs.GetString(Constant.giveType));
            Assert.Equal("10001", PlayerPrefs.GetString(Constant.userID));
            Assert.Equal(5, Constant.propCount);
            Assert.Equal(3000, Constant.merchantDis);
            // Each marker ends with ':', and RemoveEmptyEntries drops the empty piece after the
            // last one, so 4 pieces means 4 markers.
            Assert.Equal(4, Stubs.Activity.LastMap.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.Contains("30.0337,120.8693,3,wx-union-0001,1,上虞咖啡馆:", Stubs.Activity.LastMap);
            Assert.Contains("30.0310,120.8690,1,user-0003,2,路人甲:", Stubs.Activity.LastMap);
        }
    }

    [Fact]
    public void PhoneCodeLoginChecksPhoneAndCodeThenLogsInAsTestPlayer()
    {
        using (var w = new World())
        {
            Assert.True(Until(() => Panel<UILoginPanel>() != null));
            UILoginPanel login = Panel<UILoginPanel>();
            login.StartCoroutine(login.GetSMSCode("13800001111"));
            Assert.True(Until(() => Tip == "短信发送成功，请注意查收"));
            // A second request for the same number straight away is refused.
            login.StartCoroutine(login.GetSMSCode("13800001111"));
            Assert.True(Until(() => Tip == "你获取验证码太频繁，请稍后再试"));
            NoException();
            UIManager.Instance.PushPanel(UIPanelType.UIAppStoreAuditLoginPanel);
            Wait(0.1f);
            Type("telphone", "12345");
            Click("getCodeBtn");
            Assert.Equal("请输入正确的手机号", Tip);
            Type("telphone", "13812345678");
            Assert.True(Click("getCodeBtn"));
            Assert.True(Until(() => Tip == "短信发送成功，请注意查收"));
            // During the countdown the button does not take clicks; 2 seconds later its label
            // reads 5x秒.
            Assert.False(Click("getCodeBtn"));
            Wait(2f);
            Assert.Matches("^5[0-9]秒$", Label("getCodeBtn/Label"));
            Click("loginBtn");
            Assert.Equal("验证码不能为空", Tip);
            Type("telCode", "000");
            Click("loginBtn");
            Assert.Equal("验证码错误", Tip);
            // The correct code comes from the server's smsCodes. This login stores TEST_OPEN_ID
            // and the phone number.
            Type("telCode", w.Server.smsCodes["13812345678"]);
            Click("loginBtn");
            Assert.Equal("登录成功", Tip);
            UntilMap();
            Assert.Equal("TEST_OPEN_ID", PlayerPrefs.GetString(Constant.weixinOpenID));
            Assert.Equal("13812345678", PlayerPrefs.GetString(Constant.TelPhone));
        }
    }

    [Fact]
    public void GuestButtonAndAuditFlagFromServer()
    {
        using (var w = new World())
        {
            Assert.True(Until(() => Panel<UILoginPanel>() != null));
            // Once the server reports auditing, appstoreAudit sets isAppstoreAudit. The guest
            // button then logs in with a fixed nickname and user ID, and the head image loads.
            w.Server.auditing = true;
            Panel<StartUp>().StartCoroutine(SendManager.appstoreAudit());
            Assert.True(Until(() => Constant.isAppstoreAudit));
            UIManager.Instance.PushPanel(UIPanelType.UIAppStoreAuditLoginPanel);
            Wait(0.1f);
            Assert.True(Click("youkeBtn"));
            UntilMap();
            Assert.Equal("测试玩家", PlayerPrefs.GetString(Constant.nickName));
            Assert.Equal("888888889", PlayerPrefs.GetString(Constant.userID));
            MapButton("userBtn,0");
            Assert.True(Until(() => Find("headPanel/headImg")?.GetComponent<UITexture>().mainTexture != null));
        }
    }
}
