using System;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>J10-J16: user info, own packets, sign-in, share, wallet, arrows, members.</summary>
public class UserTests
{
    /// <summary>Logged in and on the user info screen with its packet rows loaded.</summary>
    static void UserInfo()
    {
        // The map must be up before its buttons are sent, or the user button has nothing to act
        // on.
        UntilMap();
        MapButton("userBtn,0");
        // Until gives up after its default 20 seconds, so this fails rather than hangs if the
        // loading child never goes away.
        Assert.True(Until(() => Find("UIUserInfoPanel(Clone)/loading") == null));
    }
    /// <summary>
    /// Rows are matched by their money label, and Single throws if no row or more than one row
    /// shows that text, so each packet label used here must be unique.
    /// </summary>
    static GameObject Row(string text) { return Object.FindObjectsOfType<RedPacketItem>().Single(r => r.transform.Find("MoneyLabel").GetComponent<UILabel>().text == text).gameObject; }

    [Fact]
    public void UserInfoShowsProfilePacketsSoundAndButtons()
    {
        using (new World(StoredLogin))
        {
            UserInfo();
            // The nickname is the one StoredLogin put in PlayerPrefs, while the prop count of 5 is
            // the starting value that the later arrow tests build on.
            Assert.Equal("微信用户", Label("userNameLabel"));
            Assert.Equal("用户ID:  10001", Label("userIDLabel"));
            Assert.Equal("5", Label("propCountLabel"));
            Assert.True(Until(() => Find("headPanel/headImg").GetComponent<UITexture>().mainTexture != null));
            Assert.Equal(3, Object.FindObjectsOfType<RedPacketItem>().Length);
            Assert.Null(Find("UIUserInfoPanel(Clone)/Scroll View/tipsLabel"));

            // The first tap mutes the background sound, sets volume 0 and stores 1 under the
            // BgSound key; the second tap brings the volume back to 0.5.
            Assert.True(Click("openBGSound"));
            Assert.Equal("打开", Label("openBGSound/Label"));
            Assert.Equal(0f, SoundManager.initsance._ASound.volume);
            Assert.Equal(1, PlayerPrefs.GetInt(Constant.BgSound));
            Assert.True(Click("openBGSound"));
            Assert.Equal("关闭", Label("openBGSound/Label"));
            Assert.Equal(0.5f, SoundManager.initsance._ASound.volume);

            // Each pair is a button on the user info panel and the panel it must open.
            foreach (var (button, panel) in new[] { ("shareBtn", "UISharedPanel"), ("aboutBtn", "UIAboutPanel"), ("memberBtn", "UIUserMemberPanel"), ("jianbg", "UIPayShopPanel"),
                ("feedbackBtn", "UIFeedbackPanel"), ("taskBtn", "UISignInPanel"), ("walletBtn", "UIWalletPanel"), ("InquireBtn", "UIMerchantInquireRedPacketPanel") })
            {
                Assert.True(Click("UIUserInfoPanel(Clone)/" + button));
                Assert.NotNull(Find(panel + "(Clone)"));
                // The new panel gets a short wait, then PopPanel closes it so the next button is
                // tapped on the user info panel again.
                Wait(0.2f);
                UIManager.Instance.PopPanel();
            }
            Assert.True(Click("quitLabel"));
            // Quitting must replace the user info panel with the login panel.
            Assert.True(Active<UILoginPanel>() && !Active<UIUserInfoPanel>());
        }
    }

    [Fact]
    public void ReloadAppearsWhenThePacketsDoNotArrive()
    {
        using (var w = new World(StoredLogin))
        {
            UntilMap();
            // With the server stopped, the client is first allowed to notice the lost connection,
            // so the packet request made next cannot be answered.
            w.Server.Stop();
            Assert.True(Until(() => !Constant.isStartServerSuccess));
            MapButton("userBtn,0");
            EngineLoop.RunFor(600, 5f);
            Assert.NotNull(Find("UIUserInfoPanel(Clone)/reload"));
            // Restart brings the server back on the same ports, so the client can reconnect and
            // reload finds all three packets.
            w.Restart();
            Assert.True(Until(() => Constant.isStartServerSuccess));
            Assert.True(Click("reload"));
            Assert.True(Until(() => Object.FindObjectsOfType<RedPacketItem>().Length == 3));
        }
    }

    [Fact]
    public void UserWithoutPacketsSeesTheEmptyTip()
    {
        // The open ID is overwritten after StoredLogin, so the login points at another user, and
        // the test expects the server to hold no packets for that user.
        using (new World(w => { StoredLogin(w); PlayerPrefs.SetString(Constant.weixinOpenID, "TEST_OPEN_ID"); }))
        {
            UserInfo();
            Assert.True(Until(() => Find("tipsLabel") != null));
            Assert.Empty(Object.FindObjectsOfType<RedPacketItem>());
        }
    }

    [Fact]
    public void PacketDetailRedeemsCashShowsCouponCodeAndUsedState()
    {
        using (var w = new World(StoredLogin))
        {
            UserInfo();
            // The button is clicked through UICamera on the row's own child, because a plain name
            // lookup could hit the lookBtn of any row.
            UICamera.Click(Row("满200减50").transform.Find("lookBtn").gameObject);
            Assert.Equal("已兑换", Label("exchangeBtn/Label"));
            // Click returns false when the widget cannot be tapped, as with the button of a packet
            // that is already redeemed.
            Assert.False(Click("exchangeBtn"));
            Assert.True(Click("UILookRedPacketInfoPanel(Clone)/closeBtn"));
            Wait(0.1f);
            // Closing the detail panel must clear the static reference to it.
            Assert.Null(Constant.lookPanel);

            UICamera.Click(Row("图书8折券").transform.Find("lookBtn").gameObject);
            Assert.Equal("查询码:0902", Label("IDLabel"));
            Assert.Equal("商家名称:百官书店\n商家地址:浙江省绍兴市上虞区百官街道2号", Label("MerchantNameLabel"));
            Assert.True(Click("exchangeBtn"));
            // The redeem code is assumed to arrive later, so the test waits for it before checking
            // that the QR texture is 200 pixels wide.
            Assert.True(Until(() => Label("QrCodeBg/Label") == "兑换码:0902"));
            Assert.Equal(200, Find("QrCodeBg/qrcode").GetComponent<UITexture>().mainTexture.width);
            Assert.True(Click("UILookRedPacketInfoPanel(Clone)/shareBtn"));
            Assert.True(Printed("ShareSDK share 我在百官书店抢到了图书8折券"));
            Assert.True(Click("UILookRedPacketInfoPanel(Clone)/closeBtn"));

            UICamera.Click(Row("4.00元现金红包").transform.Find("lookBtn").gameObject);
            Assert.Equal("4.00", Label("UILookRedPacketInfoPanel(Clone)/MoneyLabel"));
            Assert.True(Click("exchangeBtn"));
            Assert.True(Until(() => Tip == "兑换成功"));
            // The server balance rises from 12.50 to 16.50, adding the 4.00 cash packet.
            Assert.Equal(16.5, w.Server.data.users[0].balance);
            // The expected log line is built with the same JSON mapper, so the key order and the
            // number format match what the client prints.
            Assert.True(Printed("TalkingData OnEvent 已领取现金红包和数量 " + LitJson.JsonMapper.ToJson(new System.Collections.Generic.Dictionary<string, object> { { "红包金额", 4f }, { "红包数量", 1 } })));
            Assert.True(Click("exchangeBtn"));
            // A second redeem of the same cash packet must fail.
            Assert.True(Until(() => Tip == "兑换失败"));
            Assert.True(Click("UILookRedPacketInfoPanel(Clone)/closeBtn"));

            // Tapping the packet body instead of lookBtn opens the merchant info panel.
            UICamera.Click(Row("4.00元现金红包").transform.Find("redPacket").gameObject);
            Assert.True(Active<UIShowMerchantInfoPanel>());
            Assert.Equal("4.00元", Label("UIShowMerchantInfoPanel(Clone)/money"));
            Assert.Equal("现金红包", Label("UIShowMerchantInfoPanel(Clone)/tips"));
            Assert.Equal("读书节", Label("UIShowMerchantInfoPanel(Clone)/Scroll View/message"));
        }
    }

    /// <summary>
    /// Sets the stored streak and the date of the last sign-in. The date is written as a short date
    /// string in the current culture, so the client must read it back the same way.
    /// </summary>
    static void SignIn(int day, DateTime date)
    {
        PlayerPrefs.SetInt(Constant.signinDay, day);
        PlayerPrefs.SetString(Constant.saveSignInDate, date.ToShortDateString());
    }
    /// <summary>
    /// A cell counts as open only when all of its colliders are enabled; All returns true for a
    /// cell with no BoxCollider at all.
    /// </summary>
    static bool Open(string cell) { return Find("UISignInPanel(Clone)/Scroll View/" + cell).GetComponents<BoxCollider>().All(c => c.enabled); }

    [Fact]
    public void SignInClaimsTodaysCellOnce()
    {
        using (var w = new World(StoredLogin))
        {
            UserInfo();
            Assert.True(Click("UIUserInfoPanel(Clone)/taskBtn"));
            Wait(0.1f);
            // Range(1, 31) gives days 1 to 31, so index 9 is day 10 and index 30 is day 31.
            string[] rewards = Enumerable.Range(1, 31).Select(d => Label("UISignInPanel(Clone)/Scroll View/" + d + "/jian/Label")).ToArray();
            Assert.Equal(new[] { "x1", "x2", "x3", "x10" }, new[] { rewards[9], rewards[10], rewards[29], rewards[30] });
            Assert.True(Open("1") && !Open("2"));
            Assert.True(Click("UISignInPanel(Clone)/Scroll View/1"));
            Assert.Equal("恭喜您本次签到获得1支箭，继续加油", Tip);
            Assert.Equal("连续签到1天", Label("signinLabel"));
            // A cell that was just claimed can no longer be tapped, and the server's props go from
            // 5 to 6.
            Assert.False(Click("UISignInPanel(Clone)/Scroll View/1"));
            Assert.True(Until(() => w.Server.data.users[0].props == 6));
        }
        // A second World starts over, this time with today's sign-in already stored, so no cell
        // may be open.
        using (new World(w => { StoredLogin(w); SignIn(1, DateTime.Today); }))
        {
            UserInfo();
            Assert.True(Click("UIUserInfoPanel(Clone)/taskBtn"));
            Wait(0.1f);
            Assert.False(Open("1") || Open("2"));
        }
    }

    [Fact]
    public void SignInGoesOnAfterYesterdayAndStartsAgainAfterAMissedDayOrAFullMonth()
    {
        using (new World(w => { StoredLogin(w); SignIn(3, DateTime.Today.AddDays(-1)); }))
        {
            UserInfo();
            Assert.True(Click("UIUserInfoPanel(Clone)/taskBtn"));
            Wait(0.1f);
            // A streak of 3 that ended yesterday continues, so only cell 4 is open and claiming it
            // shows a 4-day streak.
            Assert.True(Open("4") && !Open("3") && !Open("5"));
            Assert.True(Click("UISignInPanel(Clone)/Scroll View/4"));
            Assert.Equal("连续签到4天", Label("signinLabel"));
        }
        using (new World(w => { StoredLogin(w); SignIn(5, DateTime.Today.AddDays(-3)); }))
        {
            UserInfo();
            Assert.True(Click("UIUserInfoPanel(Clone)/taskBtn"));
            Wait(0.1f);
            // A gap of more than one day resets the streak: cell 1 opens and the label shows 0
            // days.
            Assert.True(Open("1") && !Open("2") && !Open("6"));
            Assert.Equal("连续签到0天", Label("signinLabel"));
        }
        using (new World(w => { StoredLogin(w); SignIn(31, DateTime.Today.AddDays(-1)); }))
        {
            UserInfo();
            Assert.True(Click("UIUserInfoPanel(Clone)/taskBtn"));
            Wait(0.1f);
            // A full 31-day streak that ended yesterday starts over at cell 1 instead of going on.
            Assert.True(Open("1") && !Open("31"));
            Assert.True(Click("UISignInPanel(Clone)/Scroll View/1"));
            Assert.Equal("恭喜您本次签到获得1支箭，继续加油", Tip);
            Assert.Equal("连续签到1天", Label("signinLabel"));
        }
    }

    [Fact]
    public void FirstShareOfTheDayGivesAnArrow()
    {
        using (var w = new World(StoredLogin))
        {
            UserInfo();
            Assert.True(Click("UIUserInfoPanel(Clone)/shareBtn"));
            Assert.True(Click("inviteBtn"));
            // Only the first share of the day pays an arrow (props 5 to 6); the second share just
            // reports success.
            Assert.True(Until(() => Tip == "恭喜获得1支箭,继续加油"));
            Assert.True(Until(() => w.Server.data.users[0].props == 6));
            Assert.True(Click("inviteBtn"));
            Assert.True(Until(() => Tip == "分享成功"));
            Assert.True(Click("UISharedPanel(Clone)/closeBtn"));
            Assert.True(Active<UIUserInfoPanel>() && !Active<UISharedPanel>());
        }
    }

    [Fact]
    public void WalletCashOutRulesAndTradeList()
    {
        using (var w = new World(StoredLogin))
        {
            UserInfo();
            Assert.True(Click("walletBtn"));
            Assert.True(Until(() => Label("moneyLable") == "余额:12.50元"));
            Assert.Equal("已领取3.00元", Label("haveWithdrawalLable"));
            Assert.True(Click("withdrawalBtn"));
            Wait(0.1f);
            // Both amounts are refused: 13 is more than the 12.50 balance and 1 is not above 2.
            // The tip is checked without waiting.
            foreach (var (amount, tip) in new[] { ("13", "钱包余额不足"), ("1", "提现金额必须大于2") })
            {
                Type("input/Label", amount);
                Assert.True(Click("UIWithdrawalPanel(Clone)/sureBtn"));
                Assert.Equal(tip, Tip);
            }
            Type("input/Label", "5");
            Assert.True(Click("UIWithdrawalPanel(Clone)/sureBtn"));
            Assert.True(Until(() => Tip == "恭喜提现成功"));
            // Withdrawing 5 leaves 12.50 - 5 = 7.50 and raises the total withdrawn from 3.00 to
            // 8.00.
            Assert.True(Until(() => Label("moneyLable") == "余额:7.50元"));
            Assert.Equal("已领取8.00元", Label("haveWithdrawalLable"));
            Assert.True(Click("withdrawalBtn"));
            Wait(0.1f);
            Type("input/Label", "2");
            Assert.True(Click("UIWithdrawalPanel(Clone)/sureBtn"));
            // A second withdrawal on the same day is refused.
            Assert.Equal("sorry,每日只能提现一次", Tip);
            Assert.True(Click("UIWithdrawalPanel(Clone)/closeBtn"));

            Assert.True(Click("detailBtn"));
            Assert.True(Until(() => Object.FindObjectsOfType<UIDetailsPanel>().Length == 1 && Find("DetailsItem(Clone)") != null));
            // The children of the scroll view are read in their order, so this also checks the
            // order of the trades.
            var rows = Find("UIDetailsPanel(Clone)/Scroll View").transform.Cast<Transform>().Select(r => r.Find("type").GetComponent<UILabel>().text + " " + r.Find("money").GetComponent<UILabel>().text).ToList();
            Assert.Equal(new[] { "提现 3.00元", "购买道具 5.00元", "提现 5.00元" }, rows);
            // The left side is the first trade's time formatted from a fixed millisecond value.
            // The right side is null when no time label exists, and otherwise the time text of the
            // first row.
            Assert.Equal(Util.NewDateTime(1764547200000).ToString("yyyy-MM-dd HH:mm:ss"), Label("DetailsItem(Clone)/time") == null ? null : Find("UIDetailsPanel(Clone)/Scroll View").transform.GetChild(0).Find("time").GetComponent<UILabel>().text);
            Assert.True(Click("UIDetailsPanel(Clone)/closeBtn"));
            Wait(0.1f);
            // Closing the details panel must remove its rows too.
            Assert.Null(Find("DetailsItem(Clone)"));
        }
    }

    [Fact]
    public void ArrowsAreCreditedOnlyWhenPaid()
    {
        using (var w = new World(StoredLogin))
        {
            UserInfo();
            Assert.True(Click("jianbg"));
            Assert.True(Click("one/payBtn"));
            // No PayNextOrder is set for this order, so even after the pay call is logged and a
            // second passes, neither the server nor the label may show more than 5 arrows.
            Assert.True(Until(() => Printed("WeixinPay")));
            Wait(1f);
            Assert.Equal(5, w.Server.data.users[0].props);
            Assert.Equal("5", Label("propCountLabel"));
            // With the next order marked as paid, the second pack takes the count from 5 to 16.
            Stubs.Activity.PayNextOrder = true;
            Assert.True(Click("two/payBtn"));
            Assert.True(Until(() => Label("propCountLabel") == "16"));
            Assert.Equal(16, w.Server.data.users[0].props);
        }
    }

    [Fact]
    public void MembersCommissionAndTheirListsCloseClean()
    {
        using (new World(StoredLogin))
        {
            UserInfo();
            Assert.True(Click("memberBtn"));
            // The total commission of 2.50 splits into 0.50 already withdrawn and 2.00 still
            // available.
            Assert.True(Until(() => Label("TotalCommison/Label") == "2.50元"));
            Assert.Equal("0.50元", Label("TotalExtract/Label"));
            Assert.Equal("2.00元", Label("CanExtract/Label"));
            Assert.Equal("(2人)", Label("oneMember/members"));
            Assert.Equal("(1人)", Label("twoMember/members"));
            Assert.Equal("2.00元", Label("oneMember/totalCommison/Label"));
            Assert.True(Click("twoMember"));
            Assert.True(Until(() => Find("memberItem(Clone)") != null));
            Assert.Equal("路人丙", Label("memberItem(Clone)/name"));
            Assert.Equal("未激活", Label("memberItem(Clone)/state"));
            Assert.True(Click("UIMemberPanel(Clone)/closeBtn"));
            // Closed before its delayed load, the list throws nothing and leaves no rows behind.
            Assert.True(Click("memberBtn"));
            Assert.True(Click("twoMember"));
            Assert.True(Click("UIMemberPanel(Clone)/closeBtn"));
            // The wait outlasts the delayed load of the closed list, so a late load would have
            // time to act.
            Wait(2f);
            Assert.True(Click("memberBtn"));
            Assert.True(Click("twoMember"));
            Wait(2f);
            // Exactly one row proves that the aborted load added nothing.
            Assert.Equal(1, Rows("memberItem(Clone)"));
            Assert.True(Click("UIMemberPanel(Clone)/closeBtn"));

            // The second visit first opens and closes the income and per-merchant panels before
            // their loads finish. The full visit that follows must still show one merchant row and
            // two member rows, with no duplicates.
            for (int visit = 0; visit < 2; visit++)
            {
                if (visit == 1)
                {
                    Assert.True(Click("memberBtn"));
                    Assert.True(Click("receiveBtn"));
                    Assert.True(Click("UIReceiveIncomePanel(Clone)/closeBtn"));
                    // The per-merchant panel is pushed directly, because no merchant row exists
                    // yet to open it.
                    UIManager.Instance.PushPanel(UIPanelType.UIDetailCommissionByMerchantPanel);
                    Assert.True(Click("UIDetailCommissionByMerchantPanel(Clone)/closeBtn"));
                    Wait(2f);
                    Assert.False(Active<UIReceiveIncomePanel>() || Active<UIDetailCommissionByMerchantPanel>());
                }
                Assert.True(Click("memberBtn"));
                Assert.True(Click("receiveBtn"));
                Assert.True(Until(() => Find("merchantItem(Clone)") != null));
                Wait(2f);
                Assert.Equal(1, Rows("merchantItem(Clone)"));
                Assert.Equal("百官书店", Label("merchantItem(Clone)/name"));
                Assert.Equal("1.60元", Label("merchantItem(Clone)/totalmoney"));
                Assert.Equal("0.50元", Label("merchantItem(Clone)/extract"));
                Assert.True(Click("merchantItem(Clone)/detailBtn"));
                Assert.True(Until(() => Rows("memberItem(Clone)") == 2));
                // The count is checked again after two seconds, to catch rows that a late load
                // might add twice.
                Wait(2f);
                Assert.Equal(2, Rows("memberItem(Clone)"));
                Assert.True(Click("UIDetailCommissionByMerchantPanel(Clone)/closeBtn"));
            }

            Assert.True(Click("memberBtn"));
            Assert.True(Click("UIUserMemberPanel(Clone)/shareBtn"));
            Assert.True(Until(() => Printed("ShareSDK share")));
            Assert.True(Click("ruleBtn"));
            Assert.True(Active<UIRulePanel>());
            // Printed matches by prefix, so this fails if any log line starts with "Exception".
            NoException();
        }
    }
}
