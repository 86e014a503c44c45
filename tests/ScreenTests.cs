/*
 * Opens the main panel and screens pushed through UIManager, and checks what each shows and how
 * each closes. Push pushes a panel type and gives it a moment to build. Closes clicks a button
 * under the clone object named after the type and asserts the panel is gone, so T must be the
 * panel's component type. The main-panel test waits through the timed popups in order: expiring
 * tip, winners line, merchant popup, then guide. It then exercises the buttons and pops with
 * Escape until the app quits.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>J09 and J24: the main panel and the screens that are opened with push.</summary>
public class ScreenTests
{
    static void Push(UIPanelType t) { UIManager.Instance.PushPanel(t); Wait(0.1f); }
    static void Closes<T>(string button) where T : Object
    {
        Assert.True(Click(typeof(T).Name + "(Clone)/" + button));
        Assert.Null(Panel<T>());
    }

    [Fact]
    public void MainPanelShowsWinnersPacketsExpiringTipAndButtons()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            Push(UIPanelType.UIMainPanel);
            // The guide's button is not present yet; the guide only appears after the earlier
            // popups have passed.
            Assert.Equal("V1.0", Label("Anchor_topleft/version"));
            Assert.Null(Find("UIDescriptionPanel(Clone)/guidePanel/Btn"));
            // One packet is about to expire; lookBtn opens user info, and the tip is gone after
            // half a second.
            Assert.True(Until(() => Find("UIExpiredTipsPanel(Clone)") != null));
            Assert.Equal("您有1个红包即将过期", Label("UIExpiredTipsPanel(Clone)/tipsLabel"));
            Assert.True(Click("UIExpiredTipsPanel(Clone)/lookBtn"));
            Assert.NotNull(Panel<UIUserInfoPanel>());
            Wait(0.5f);
            Assert.Null(Find("UIExpiredTipsPanel(Clone)"));
            UIManager.Instance.PopPanel();
            // Once user info is popped, the winners line appears, with nickname and amount in NGUI
            // colour markup.
            Assert.True(Until(() => Find("UserRedPacketInfo(Clone)") != null));
            Assert.Equal("恭喜[0000FF]微信用户[-]领取[FF04A6]4元现金红包[-]", Find("UserRedPacketInfo(Clone)").GetComponent<UILabel>().text);
            Assert.True(Until(() => Find("UIMerchantRedPacketPanel(Clone)") != null));
            // The merchant popup must close by itself within 6 seconds. The reference is kept
            // because Unity's == null turns true once the object is destroyed.
            GameObject popped = Find("UIMerchantRedPacketPanel(Clone)");
            Assert.True(Until(() => popped == null, 6));
            // Closing the guide stores fristEnter as "1".
            Assert.True(Until(() => Find("UIDescriptionPanel(Clone)/guidePanel/Btn") != null, 6));
            Assert.True(Click("UIDescriptionPanel(Clone)/guidePanel/Btn"));
            Wait(0.1f);
            Assert.Null(Find("UIDescriptionPanel(Clone)"));
            Assert.Equal("1", PlayerPrefs.GetString(Constant.fristEnter));

            // taskBtn unfolds the sign-in and share buttons at y 124 and 100; sharing folds them
            // away, and a second taskBtn click shows them again.
            Assert.True(Click("taskBtn"));
            Wait(0.5f);
            Assert.Equal(124, Find("taskBtn/signinBtn").transform.localPosition.y, 1);
            Assert.Equal(100, Find("signinBtn/shareBtn").transform.localPosition.y, 1);
            Assert.True(Click("shareBtn"));
            Assert.True(Until(() => Printed("ShareSDK share")));
            Wait(0.5f);
            Assert.Null(Find("taskBtn/signinBtn"));
            Assert.True(Click("taskBtn"));
            Assert.True(Click("signinBtn"));
            Assert.NotNull(Panel<UISignInPanel>());
            Wait(0.1f);
            UIManager.Instance.PopPanel();
            Assert.True(Click("UIMainPanel(Clone)/Anchor_topright/helpBtn"));
            Assert.True(Printed("OpenURL https://mp.weixin.qq.com/"));
            // mapBtn sends the merchant marker string to the map, and scanBtn opens nearby
            // merchants.
            Assert.True(Click("mapBtn"));
            Assert.Contains("上虞咖啡馆,M001,30.0337,120.8693,3,浙江省绍兴市上虞区人民西路1号:", Stubs.Activity.LastMap);
            Assert.True(Click("scanBtn"));
            Assert.NotNull(Panel<UINearbyMerchantPanel>());
            // Escape pops the top panel; with only the main panel left (stack 1), it quits the
            // application.
            Input.PressKey(KeyCode.Escape);
            Wait(0.1f);
            Assert.Null(Panel<UINearbyMerchantPanel>());
            Assert.True(Click("userInfoBtn"));
            Assert.NotNull(Panel<UIUserInfoPanel>());
            Wait(0.5f);
            Input.PressKey(KeyCode.Escape);
            Wait(0.1f);
            Assert.Equal(1, UIManager.Instance.getStackCount());
            Input.PressKey(KeyCode.Escape);
            Wait(0.1f);
            Assert.True(Application.Quitting);
        }
    }

    [Fact]
    public void MainPanelAsksForWinnersOnceTheServerComesUp()
    {
        // No stored login, and the server is stopped before the main panel is pushed. The winners
        // line must still appear after the restart, so the request waits for the server.
        using (var w = new World())
        {
            w.Server.Stop();
            Push(UIPanelType.UIMainPanel);
            Wait(2f);
            w.Restart();
            Assert.True(Until(() => Find("UserRedPacketInfo(Clone)") != null));
        }
    }

    [Fact]
    public void PlainScreensOpenAndCloseByTheirButtons()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            // Each plain screen closes with its own button. The test panel is reached from the
            // pop-up panel and is closed before it.
            Push(UIPanelType.UIAboutPanel); Closes<UIAboutPanel>("closeBtn");
            Push(UIPanelType.UIFeedbackPanel); Closes<UIFeedbackPanel>("closeBtn");
            Push(UIPanelType.UIRulePanel); Closes<UIRulePanel>("closeBtn");
            Push(UIPanelType.UIHelpPanel); Closes<UIHelpPanel>("closeBtn");
            Push(UIPanelType.UIMorePanel); Closes<UIMorePanel>("closeBtn");
            Push(UIPanelType.UIPopUpPanel);
            Assert.True(Click("testBtn"));
            Assert.NotNull(Panel<UITestPanel>());
            Closes<UITestPanel>("closeBtn");
            Closes<UIPopUpPanel>("closeBtn");
            Push(UIPanelType.UIOpenPhotoPanel); Closes<UIOpenPhotoPanel>("openphoto");

            // The panel reads Constant.redSn when it is pushed.
            Constant.redSn = "0902";
            Push(UIPanelType.UITipsMerchantRedSN);
            Assert.Equal("兑换前请不要关闭本页面\n兑换码:0902", Label("UITipsMerchantRedSN(Clone)/Label"));
            Closes<UITipsMerchantRedSN>("closeBtn");

            // The find panel shows the entry already in the shared inquiry list when it is pushed.
            Constant._InquireMerchantRedPacketList.Add(new InquireMerchantRedPacketList { redSn = "1003", Instruction = "2.00元现金红包", status = "已领取" });
            Push(UIPanelType.UIFindRedPacketSNPanel);
            Assert.Equal("1003", Label("InquireRedPacketItem/redsn"));
            Assert.Equal("已领取", Label("InquireRedPacketItem/status"));
            Closes<UIFindRedPacketSNPanel>("bg");

            Push(UIPanelType.UIReconnectPanel);
            UIReconnectPanel.sendMsg = "getuserinfo";
            // sureBtn hides the reconnect panel by scaling it to zero and resends sendMsg, and the
            // server's reply is printed.
            Assert.True(Click("sureBtn"));
            Assert.Equal(Vector3.zero, Find("UIReconnectPanel(Clone)").transform.localScale);
            Assert.True(Until(() => Printed("返回数据:{\"success\":true,\"Data\":{\"Distance\":3000}}")));
        }
    }

    [Fact]
    public void NavigationCountsDownAndOpensTheMap()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            Push(UIPanelType.UINavigationPanel);
            Panel<UINavigationPanel>().OnSetMerchantInfo(12.9f, "上虞咖啡馆", "M001", 30.0337, 120.8693, "13900000011", 3, "人民西路1号");
            // The distance 12.9 is shown as 12, and just over a second later the timer reads 3.
            Assert.Equal("商家名称:上虞咖啡馆\n 距离:12米左右", Label("merchantLabel"));
            Wait(1.05f);
            Assert.Equal("3", Label("timerLabel"));
            Assert.True(Click("navigationBtn"));
            // navigationBtn passes name, ID, coordinates, count and address to the map and closes
            // the panel. Left alone, a new panel closes itself within 6 seconds.
            Assert.Equal("上虞咖啡馆,M001,30.0337,120.8693,3,人民西路1号:", Stubs.Activity.LastMap);
            Assert.Null(Panel<UINavigationPanel>());
            Push(UIPanelType.UINavigationPanel);
            Assert.True(Until(() => Panel<UINavigationPanel>() == null, 6));
        }
    }

    [Fact]
    public void PacketScreensOfTheHuntShowTheirPackets()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            MapButton("scanBtn,0");
            // One engine frame lets the nearby list create its items before one is clicked.
            EngineLoop.Frame(0.05f);
            // Choosing that merchant makes the packet panel list its single coupon.
            Assert.True(UICamera.Click(Object.FindObjectsOfType<NearbyMerchant>().First(r => r.merchantUnionID.StartsWith("merchant-union-0003")).gameObject));
            Push(UIPanelType.UIGetMerchantRedPacketPanel);
            Assert.True(Until(() => Object.FindObjectsOfType<MerchantRedPacketItem>().Length == 1));
            Assert.Equal("满200减50", Object.FindObjectOfType<MerchantRedPacketItem>().transform.Find("MoneyLabel").GetComponent<UILabel>().text);
            Closes<UIGetMerchantRedPacketPanel>("closeBtn");
            UIManager.Instance.PopPanel();

            // The marker click creates the hongbao objects, and packet 1001 is made current before
            // the detail panel opens.
            Stubs.Native.Send("RecivierManager", "Recivier_MarkerClick", "wx-union-0001,1,30.0337,120.8693,上虞咖啡馆,M001,3");
            Assert.True(Until(() => Find("hongbao") != null));
            Constant.currentRedPacketInfo = Constant._merchantRedPacketdInfo.First(r => r.redSn == "1001");
            Push(UIPanelType.UIShowRedPacketPanel);
            Assert.Equal("现金红包:5.00元", Label("info/redpacketLabel"));
            Assert.Equal("领取码:1001", Label("info/codeLabel"));
            Assert.True(Click("UIShowRedPacketPanel(Clone)/closeBtn"));
            Assert.Null(Panel<UIShowRedPacketPanel>());
            // After the detail panel closes, two GameHongBao objects remain.
            Assert.Equal(2, Object.FindObjectsOfType<GameHongBao>().Length);
        }
    }
}
