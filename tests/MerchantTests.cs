/*
 * Drives the merchant flows end to end through the running game and the test server held by World.
 * The flows are applying as a merchant, the merchant home screen, publishing cash packets and
 * coupons, inquiring issued packets and redeeming a scanned code. Each test opens a fresh World
 * and reaches the map or merchant home through the shared helpers. It then types into labels and
 * clicks buttons, asserting the tip each step produces, so the order of Send calls follows the
 * order in which a panel checks its fields. After a successful submit, the tests read
 * w.Server.data to confirm what was stored, and some check the marker string last handed to the
 * map in Stubs.Activity.LastMap.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>J17-J23: apply as merchant, merchant home, publishing packets and coupons, inquiry, QR redeem.</summary>
public class MerchantTests
{
    /// <summary>
    /// Setup hook for World: the stored login plus a fixed open ID, so the merchant record or
    /// packets a test creates can be found on the server by that ID afterwards.
    /// </summary>
    static void AsTestPlayer(World w) { StoredLogin(w); PlayerPrefs.SetString(Constant.weixinOpenID, "TEST_OPEN_ID"); }
    /// <summary>
    /// Both steps must hold: the click has to land, and the tip has to become exactly expectedTip;
    /// on failure the message shows the tip actually present.
    /// </summary>
    static void Send(string path, string expectedTip)
    {
        Assert.True(Click(path));
        Assert.True(Until(() => Tip == expectedTip), "expected tip " + expectedTip + " but was " + Tip);
    }
    /// <summary>The photo panel's gallery button and the phone's picker.</summary>
    static void PickPhoto(string picButtonPath, string texturePath)
    {
        // The panel's picture button opens the photo panel and photoBtn picks the photo; the wait
        // ends once the target texture is loaded. Every caller passes the same path twice because
        // the picture button itself displays the picked photo.
        Assert.True(Click(picButtonPath));
        Assert.True(Click("photoBtn"));
        Assert.True(Until(() => Find(texturePath).GetComponent<UITexture>().mainTexture != null));
    }
    /// <summary>The approved merchant on merchant home.</summary>
    static void MerchantHome()
    {
        // With StoredLogin the red packet button leads here; with AsTestPlayer the same button
        // opens the user packet panel instead (see the tests below).
        UntilMap();
        MapButton("redpacketBtn,0");
        Assert.True(Until(() => Panel<UIMerchantDataPanel>() != null));
        // Gives the newly shown panel a little engine time before the caller starts clicking
        // inside it.
        Wait(0.1f);
    }

    [Fact]
    public void ApplyingAsMerchantChecksEachFieldUploadsShrunkPhotoThenShowsReview()
    {
        // The test player owns no merchant record, so the red packet button opens the user packet
        // panel, which offers merchantCertified.
        using (var w = new World(AsTestPlayer))
        {
            UntilMap();
            MapButton("redpacketBtn,0");
            Assert.True(Until(() => Panel<UIUserMoneyRedPacketPanel>() != null));
            Assert.True(Click("merchantCertified"));
            Wait(0.1f);
            // The city label is filled from the current location before anything is typed.
            Assert.Equal("浙江省绍兴市上虞区人民西路8号", Label("merchantCity/Label"));
            // No reviewing node exists before submitting; its appearance at the end proves the
            // review state took effect.
            Assert.Null(Find("UIApplyMerchantPanel(Clone)/reviewing"));
            // Each Send fixes the previous gap and expects the next check's tip, pinning the
            // order: licence photo, name, address, phone, code request, then code.
            Send("submitBtn", "请上传营业执照");
            PickPhoto("applyMerchant/merchantPic", "applyMerchant/merchantPic");
            Send("submitBtn", "商家名称不能为空");
            Type("merchantName/bg/Label", "上虞面馆 & 茶室");
            Send("submitBtn", "商家地址不能为空");
            Type("merchantAddress/bg/Label", "人民西路8号");
            // The contact is typed without a Send of its own, so no empty-contact tip is checked
            // here.
            Type("merchantContacts/bg/Label", "赵六");
            Send("submitBtn", "手机号不能为空");
            // A 7-digit number is refused by sendCodeBtn; the 11-digit number below is accepted.
            Type("merchantTelphone/bg/Label", "1391234");
            Send("sendCodeBtn", "请输入正确的手机号");
            Type("merchantTelphone/bg/Label", "13912345678");
            Send("sendCodeBtn", "短信发送成功，请注意查收");
            // Even after 61 seconds of engine time, a second code request for the same number is
            // still refused as too frequent.
            Wait(61f);
            Send("sendCodeBtn", "你获取验证码太频繁，请稍后再试");
            Send("submitBtn", "验证码不能为空");
            Type("telphoneCode/bg/Label", "1");
            Send("submitBtn", "验证码不正确");
            // The correct code is read back from the test server's smsCodes for this number.
            Type("telphoneCode/bg/Label", w.Server.smsCodes["13912345678"]);
            Send("submitBtn", "提交成功");

            // Single fails if the submit stored zero or several merchant records for the open ID.
            var m = w.Server.data.merchants.Single(x => x.unionId == "TEST_OPEN_ID");
            // positionX and positionY hold the location's latitude and longitude as strings.
            Assert.Equal(new[] { "上虞面馆 & 茶室", "人民西路8号", "赵六", "13912345678", "30.0327", "120.8683" }, new[] { m.name, m.address, m.contact, m.phone, m.positionX, m.positionY });
            // A newly submitted application is stored with auditState 0.
            Assert.Equal(0, m.auditState);
            // Unity's LoadImage replaces the 2x2 placeholder size with the decoded image's own
            // size.
            var photo = new Texture2D(2, 2);
            Assert.True(photo.LoadImage(w.Server.images["images.example/merchant/" + m.id + ".jpg"]));
            // The stored upload is 800x600. That is smaller than the 1600-pixel-wide texture the
            // panels show for the same picked photo (see NativeTests).
            Assert.Equal((800, 600), (photo.width, photo.height));
            // The client also records review state 0 locally, which the reopened panel below
            // relies on.
            Assert.Equal(0, Constant.ReviewState);

            // Popping and pushing again rebuilds the panel from that state: the reviewing view is
            // shown and the form is gone.
            UIManager.Instance.PopPanel();
            UIManager.Instance.PushPanel(UIPanelType.UIApplyMerchantPanel);
            Assert.NotNull(Find("UIApplyMerchantPanel(Clone)/reviewing"));
            Assert.Null(Find("UIApplyMerchantPanel(Clone)/applyMerchant"));
        }
    }

    [Fact]
    public void MerchantHomeShowsQrInfoAndReachesItsScreens()
    {
        // StoredLogin alone logs in as wx-union-0001, the account that owns the approved merchant.
        using (new World(StoredLogin))
        {
            MerchantHome();
            // The QR texture arrives after the panel opens; once present, it is 200 pixels wide.
            Assert.True(Until(() => Find("merchantCode").GetComponent<UITexture>().mainTexture != null));
            Assert.Equal(200, Find("merchantCode").GetComponent<UITexture>().mainTexture.width);
            // downBtn opens the QR service address, whose payurl parameter carries the merchant's
            // union ID.
            Assert.True(Click("downBtn"));
            Assert.True(Printed("OpenURL http://qrcode-service.example/Ajax/GetQRCode.ashx?payurl=wx-union-0001&scale=6"));
            Assert.True(Click("merchantInfoBtn"));
            Wait(0.1f);
            // The info panel's labels, in order, show the merchant ID, name, address, contact and
            // phone of the stored merchant record.
            Assert.Equal(new[] { "1", "上虞咖啡馆", "浙江省绍兴市上虞区人民西路1号", "张三", "13900000011" },
                new[] { "merchantID", "merchantName", "merchantAddress", "merchantContacts", "merchantTelphone" }.Select(n => Label("UIMerchantInfoPanel(Clone)/" + n + "/Label")));
            Assert.True(Click("UIMerchantInfoPanel(Clone)/closeBtn"));
            // Each button must open its panel; popping after each one returns to merchant home for
            // the next iteration.
            foreach (var (button, panel) in new[] { ("merchantMoneyBtn", "UIMerchantMoneyRedPacketPanel"), ("merchantCouponBtn", "UIMerchantCouponPanel") })
            {
                Assert.True(Click(button));
                Assert.NotNull(Find(panel + "(Clone)"));
                Wait(0.1f);
                UIManager.Instance.PopPanel();
            }
            // merchantAllBtn reuses the user packet panel in merchant mode: merchantPanel is
            // present and merchantCertified is absent.
            Assert.True(Click("merchantAllBtn"));
            Assert.NotNull(Find("UIUserMoneyRedPacketPanel(Clone)/merchantPanel"));
            Assert.Null(Find("UIUserMoneyRedPacketPanel(Clone)/merchantCertified"));
            Assert.True(Click("merchantCloseBtn"));
            // Cleared first, so the Until below proves that closing merchant home sends a fresh
            // map update.
            Stubs.Activity.LastMap = null;
            Assert.True(Click("UIMerchantDataPanel(Clone)/Anchor_topleft/closeBtn"));
            Assert.True(Until(() => Stubs.Activity.LastMap != null));
        }
    }

    [Fact]
    public void UserCashPacketRulesThenPaidUploadAppearsInTheCity()
    {
        using (var w = new World(AsTestPlayer))
        {
            UntilMap();
            MapButton("redpacketBtn,0");
            Assert.True(Until(() => Panel<UIUserMoneyRedPacketPanel>() != null));
            Wait(0.1f);
            // For an ordinary account the panel has no selectBtn; compare the special-account test
            // below.
            Assert.Null(Find("UIUserMoneyRedPacketPanel(Clone)/selectBtn"));
            Send("sendBtn", "必须选择一张图片");
            PickPhoto("UIUserMoneyRedPacketPanel(Clone)/picBtn", "UIUserMoneyRedPacketPanel(Clone)/picBtn");
            Type("sendObject/Label", "全部");
            // Each row holds money, count and the expected tip, and adds one more passing field.
            // Money is checked before count: money must be 1 to 10000, count 1 to 100, and a
            // description is required last.
            foreach (var (money, count, tip) in new[] { ("", "", "红包金额不能为空"), ("0", "", "红包金额不能低于1元"), ("10001", "", "红包金额不能大于10000元"),
                ("6", "", "红包数量不能为空"), ("6", "101", "红包数量不能大于100个"), ("6", "0", "红包数量不能小于1个"), ("6", "3", "请填写红包描述") })
            {
                Type("redPacketMoney/Label", money);
                Type("redPacketCount/Label", count);
                Send("sendBtn", tip);
            }
            Type("leaveMessage/Label", "新年快乐 & 好运");
            // This first full submit goes as far as the pay call, but no packet is stored because
            // the order is not paid.
            Assert.True(Click("sendBtn"));
            Assert.True(Until(() => Printed("WeixinPay")));
            Wait(1f);
            Assert.DoesNotContain(w.Server.data.packets, p => p.owner == "TEST_OPEN_ID");

            // The next order is marked as paid, so resubmitting the unchanged form publishes.
            Stubs.Activity.PayNextOrder = true;
            Stubs.Activity.LastMap = null;
            Send("sendBtn", "发布成功");
            var made = w.Server.data.packets.Where(p => p.owner == "TEST_OPEN_ID").ToList();
            // Three packets from count 3; the total is compared to 6 within 3 decimal places, so
            // individual amounts need not be equal.
            Assert.Equal(3, made.Count);
            Assert.Equal(6.0, made.Sum(p => p.money), 3);
            // giveType follows the audience: 全部 gives "0" here, while 女生 gives "2" in the merchant
            // test. ownerType 2 marks a user, as opposed to 1 for a merchant.
            Assert.True(made.All(p => p.ownerType == 2 && p.remark == "新年快乐 & 好运" && p.giveType == "0"));
            // The map's marker string for this owner carries the count 3, the open ID and owner
            // type 2.
            Assert.True(Until(() => Stubs.Activity.LastMap != null && Stubs.Activity.LastMap.Contains(",3,TEST_OPEN_ID,2,微信用户:")));
        }
    }

    [Fact]
    public void SpecialAccountPicksTheDropPointOnTheMap()
    {
        // The open ID is set to Constant.userSendRedPacketOpenID, the account for which the panel
        // shows selectBtn.
        using (var w = new World(x => { StoredLogin(x); PlayerPrefs.SetString(Constant.weixinOpenID, Constant.userSendRedPacketOpenID); }))
        {
            UntilMap();
            MapButton("redpacketBtn,0");
            Assert.True(Until(() => Panel<UIUserMoneyRedPacketPanel>() != null));
            Assert.True(Click("UIUserMoneyRedPacketPanel(Clone)/selectBtn"));
            // Clicking selectBtn asks the native side to open the map picker; the latest OpenAMap
            // line is checked.
            Assert.StartsWith("OpenAMap 3000 1 ", EngineLoop.Printed.Last(l => l.StartsWith("OpenAMap")));
            // The reply has the form latitude, longitude, address, place name. The button shows
            // the last field, and StartUp keeps the whole string.
            Stubs.Native.Send("RecivierManager", "Recivier_SelectCoordinate", "30.05,120.9,上虞区江滨路,江滨公园");
            Assert.Equal("江滨公园", Label("UIUserMoneyRedPacketPanel(Clone)/selectBtn/Label"));
            Assert.Equal("30.05,120.9,上虞区江滨路,江滨公园", Panel<StartUp>().GetCoordinate());
        }
    }

    [Fact]
    public void MerchantCashPacketRulesThenPaidUpload()
    {
        using (var w = new World(StoredLogin))
        {
            MerchantHome();
            Assert.True(Click("merchantMoneyBtn"));
            Wait(0.1f);
            Send("sendBtn", "必须选择一张图片");
            PickPhoto("UIMerchantMoneyRedPacketPanel(Clone)/pic", "UIMerchantMoneyRedPacketPanel(Clone)/pic");
            Type("sendObject/Label", "女生");
            // Merchant rules differ from the user panel: count is checked before money, count is
            // capped at 50, and money must be at least 2, where 1 was allowed above.
            foreach (var (count, money, tip) in new[] { ("", "", "红包数量不能为空"), ("51", "", "红包数量不能大于50个"), ("0", "", "红包数量不能小于1个"),
                ("4", "", "红包金额不能为空"), ("4", "1", "红包金额不能低于2元"), ("4", "8", "请填写红包描述") })
            {
                Type("redPacketCount/Label", count);
                Type("redPacketMoney/Label", money);
                Send("sendBtn", tip);
            }
            Type("leaveMessage/Label", "周年庆 & 抽奖");
            // Marked as paid before the first full submit, so this submit publishes straight away.
            Stubs.Activity.PayNextOrder = true;
            Send("sendBtn", "发布成功");
            // The unique remark picks out exactly the packets made by this submit.
            var made = w.Server.data.packets.Where(p => p.remark == "周年庆 & 抽奖").ToList();
            Assert.Equal(4, made.Count);
            // Owner fields come from the merchant: union ID, type 1 and the merchant's name.
            Assert.True(made.All(p => p.owner == "wx-union-0001" && p.ownerType == 1 && p.giveType == "2" && p.ownerName == "上虞咖啡馆"));
        }
    }

    [Fact]
    public void CouponRulesDailyTotalAndUpload()
    {
        using (var w = new World(StoredLogin))
        {
            MerchantHome();
            Assert.True(Click("merchantCouponBtn"));
            Wait(0.1f);
            Send("sendBtn", "必须选择一张图片");
            PickPhoto("UIMerchantCouponPanel(Clone)/picBtn", "UIMerchantCouponPanel(Clone)/picBtn");
            Type("sendObject/Label", "全部");
            // Coupon rules in order: name, count (0 has its own tip, and the maximum is 2000),
            // then usage rules.
            foreach (var (name, count, rules, tip) in new[] { ("", "", "", "红包名称不能为空"), ("买一送一", "", "", "红包数量不能为空"), ("买一送一", "0", "", "红包数量不能为0"),
                ("买一送一", "2001", "", "红包数量不能大于2000"), ("买一送一", "5", "", "使用规则不能为空") })
            {
                Type("redPacketName/Label", name);
                Type("redPacketCount/Label", count);
                Type("UsageRules/Label", rules);
                Send("sendBtn", tip);
            }
            Type("UsageRules/Label", "限堂食 & 外卖");
            Stubs.Activity.LastMap = null;
            Send("sendBtn", "发布成功");
            // The published count and the day are kept in PlayerPrefs, and the day is taken from
            // the network date.
            Assert.Equal(5, PlayerPrefs.GetInt(Constant.saveDayMerchantCouponCount));
            Assert.Equal(Convert.ToDateTime(Constant.networkDate).ToShortDateString(), PlayerPrefs.GetString(Constant.saveSendCoupon));
            // Coupons are stored as packets with isMoney 0, the coupon name in instruction and the
            // usage rules in remark.
            Assert.Equal(5, w.Server.data.packets.Count(p => p.instruction == "买一送一" && p.isMoney == 0 && p.remark == "限堂食 & 外卖"));
            // The merchant's marker count goes from 3 (see StartTests) to 3 + 5 = 8.
            Assert.True(Until(() => Stubs.Activity.LastMap != null && Stubs.Activity.LastMap.Contains(",8,wx-union-0001,1,上虞咖啡馆:")));

            // A second publish on the same day: 5 already sent plus 1996 is 2001, over the daily
            // 2000. It is refused even though 1996 alone is within the per-publish limit.
            MerchantHome();
            Assert.True(Click("merchantCouponBtn"));
            Wait(0.1f);
            PickPhoto("UIMerchantCouponPanel(Clone)/picBtn", "UIMerchantCouponPanel(Clone)/picBtn");
            Type("redPacketName/Label", "买一送一");
            Type("redPacketCount/Label", "1996");
            Type("UsageRules/Label", "限堂食");
            Send("sendBtn", "每天只能发2000张优惠券");
        }
    }

    [Fact]
    public void IssuedPacketsAreGroupedPagedAndSearched()
    {
        using (new World(StoredLogin))
        {
            MerchantHome();
            Assert.True(Click("merchantInfoBtn"));
            Assert.True(Click("InquireRedPacketBtn"));
            Assert.True(Until(() => Find("AllInquireRedPacketItem(Clone)") != null));
            // One grouped row holds the merchant's issued batch, with 5 not yet received. Its
            // create time must equal the server timestamp converted by Util.NewDateTime and
            // formatted as yyyy-MM-dd HH:mm:ss.
            Assert.Equal(1, Rows("AllInquireRedPacketItem(Clone)"));
            Assert.Equal("5", Label("AllInquireRedPacketItem(Clone)/NotReceive"));
            Assert.Equal(Util.NewDateTime(1765700000000).ToString("yyyy-MM-dd HH:mm:ss"), Label("AllInquireRedPacketItem(Clone)/createTime"));
            // Paging past the only page shows the no-more-data tip and empties both the rows and
            // the shared Constant._InquireMerchantRedPacketList.
            Assert.True(Click("downPage"));
            Assert.True(Until(() => Tip == "没有更多数据"));
            Wait(0.1f);
            Assert.Null(Find("AllInquireRedPacketItem(Clone)"));
            Assert.Empty(Constant._InquireMerchantRedPacketList);
            Assert.True(Click("UIMerchantInquireRedPacketPanel(Clone)/closeBtn"));
            // Reopening the inquiry loads page 1 again before paging down a second time.
            Assert.True(Click("InquireRedPacketBtn"));
            Assert.True(Until(() => Find("AllInquireRedPacketItem(Clone)") != null));
            Assert.True(Click("downPage"));
            Assert.True(Until(() => Constant._InquireMerchantRedPacketList.Count == 0));
            // Printed is read under its lock. The last query line must request page 2 with page
            // size 1000.
            lock (EngineLoop.Printed) Assert.EndsWith("pageIndex:2 pageSize:1000", EngineLoop.Printed.Last(l => l.StartsWith("uniondid:")));
            // Going back up restores the single row.
            Assert.True(Click("upPage"));
            Assert.True(Until(() => Find("AllInquireRedPacketItem(Clone)") != null));
            Assert.Equal(1, Rows("AllInquireRedPacketItem(Clone)"));

            // A search for serial 1002 over the whole audience opens the result panel showing that
            // packet's serial, name and status.
            Type("inputRedSn/Label", "1002");
            Type("selectBtn/Label", "全部");
            Assert.True(Click("inquireBtn"));
            Assert.True(Until(() => Panel<UIFindRedPacketSNPanel>() != null));
            Assert.Equal(new[] { "1002", "满100减20", "未领取" }, new[] { "redsn", "instruction", "status" }.Select(n => Label("InquireRedPacketItem/" + n)));
            // Tapping the result panel's background closes it.
            Assert.True(Click("UIFindRedPacketSNPanel(Clone)/bg"));
            Assert.Null(Panel<UIFindRedPacketSNPanel>());
        }
    }

    [Fact]
    public void ScannedCouponCodeIsRedeemedAndShown()
    {
        using (var w = new World(StoredLogin))
        {
            MerchantHome();
            // exchangeBtn opens the scanner on the game panel.
            Assert.True(Click("exchangeBtn"));
            Assert.NotNull(Find("UIGamePanel(Clone)/scanCode"));
            // The same unusable text is scanned twice but logged only once, so the repeat is not
            // handled again; the tip reports wrong merchant info.
            Commands.Run("qr abc");
            Commands.Run("qr abc");
            Assert.Equal("商家信息错误", Tip);
            lock (EngineLoop.Printed) Assert.Single(EngineLoop.Printed, l => l == "got text: abc");
            // A "union ID,serial" scan shows the redeeming tip at once, then marks packet 0902
            // with state 3. It also opens the code tip panel and closes the game panel, leaving
            // merchant home underneath.
            Commands.Run("qr wx-union-0001,0902");
            Assert.Equal("扫码成功,正在兑换中..", Tip);
            Assert.True(Until(() => Panel<UITipsMerchantRedSN>() != null));
            Assert.Equal("兑换成功", Tip);
            Assert.Equal(3, w.Server.data.packets.Single(p => p.sn == "0902").state);
            Assert.Equal("兑换前请不要关闭本页面\n兑换码:0902", Label("UITipsMerchantRedSN(Clone)/Label"));
            Assert.NotNull(Panel<UIMerchantDataPanel>());
            Assert.Null(Panel<UIGamePanel>());
            Assert.True(Click("UITipsMerchantRedSN(Clone)/closeBtn"));
            Assert.Null(Panel<UITipsMerchantRedSN>());
        }
    }
}
