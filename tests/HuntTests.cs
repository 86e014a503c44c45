/*
 * Runs the map and AR hunt end to end against the local game server: marker clicks come in through
 * the native bridge, the bow is worked with simulated aims and touches, and results are read from
 * panel labels, Constant fields and the server's stored data. A typical test waits for the map,
 * opens the café hunt to spawn the envelope, shoots it, and then checks both the client view and
 * the server record. Each test builds its own World, and several of them edit that World's server
 * data before or during the hunt.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>J05-J08: the map's buttons and markers, nearby merchants, the AR hunt with the bow, public packets.</summary>
public class HuntTests
{
    /// <summary>
    /// The marker argument is one comma-separated string. The helpers below tell the map which
    /// merchant was tapped, and the merchant name among its fields is the one the panels are
    /// expected to show.
    /// </summary>
    const string Cafe = "wx-union-0001,1,30.0337,120.8693,上虞咖啡馆,M001,3";

    /// <summary>
    /// Sends the marker click to the receiver object by name, the same path the native map side
    /// uses.
    /// </summary>
    static void Marker(string arg) { Stubs.Native.Send("RecivierManager", "Recivier_MarkerClick", arg); }
    /// <summary>The café's marker, until its envelope is out.</summary>
    static void HuntCafe() { Marker(Cafe); Assert.True(Until(() => Find("hongbao") != null)); }

    /// <summary>Aims at the envelope until the bow's lights are full, nocks, draws for two seconds and lets go.</summary>
    static void Shoot()
    {
        // The two-second wait gives the bow time to fill its lights while it stays aimed at the
        // envelope.
        Commands.Aim(Find("hongbao"));
        Wait(2f);
        Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // The first tap and release nocks the arrow. Each Frame call lets the input be seen before
        // the next change.
        Commands.Touch(true, centre); EngineLoop.Frame(0.05f);
        Commands.Touch(false, centre); EngineLoop.Frame(0.05f);
        Wait(0.3f);
        Commands.Touch(true, centre); EngineLoop.Frame(0.05f);
        // The press is held for 2.2 seconds to give a full draw before release, which fires.
        Wait(2.2f);
        Commands.Touch(false, centre); EngineLoop.Frame(0.05f);
    }

    [Fact]
    public void HitEnvelopeSpendsArrowClaimsPacketAndShowsIt()
    {
        using (var w = new World(StoredLogin))
        {
            UntilMap();
            HuntCafe();
            Assert.Equal("上虞咖啡馆", Constant.merchantName);
            // The stored user starts with 5 props, and one shot should bring this down to 4 both
            // here and on the server.
            Assert.Equal("5", Label("daojuCount/Label"));
            Shoot();
            Assert.True(Until(() => Panel<UIShowMerchantInfoPanel>() != null, 10));
            MerchantRedsInfo got = Constant.currentRedPacketInfo;
            // A money packet shows its amount with the yuan suffix, and any other kind shows its
            // instruction text.
            Assert.Equal(got.isMoney == 1 ? got.redMoney + "元" : got.instruction, Label("UIShowMerchantInfoPanel(Clone)/money"));
            Assert.Equal("上虞咖啡馆", Label("UIShowMerchantInfoPanel(Clone)/name"));
            Assert.Equal(got.msg, Label("Scroll View/message"));
            Assert.Equal("4", Label("daojuCount/Label"));
            Assert.True(Until(() => w.Server.data.users[0].props == 4 && w.Server.data.packets.Any(p => p.sn == got.redSn && p.claimedBy == "wx-union-0001")));
            // The close button is missing at first and only appears within 8 seconds, so the
            // result cannot be dismissed at once.
            Assert.Null(Find("UIShowMerchantInfoPanel(Clone)/closeBtn"));
            Assert.True(Until(() => Find("UIShowMerchantInfoPanel(Clone)/closeBtn") != null, 8));
            // A merchant packet leaves the times label empty, unlike the public-packet hunt below,
            // which counts it up to 3.
            Assert.Equal("", Label("UIShowMerchantInfoPanel(Clone)/times"));
            Assert.NotNull(Find("UIShowMerchantInfoPanel(Clone)/Scroll View/pic").GetComponent<UITexture>().mainTexture);
            // LastMap is cleared so the following Until can only pass if closing the panel really
            // sends a new map request.
            Stubs.Activity.LastMap = null;
            Assert.True(Click("UIShowMerchantInfoPanel(Clone)/closeBtn"));
            Assert.True(Until(() => Stubs.Activity.LastMap != null));
            NoException();
        }
    }

    [Fact]
    public void EnvelopeIsAnyOfTheMerchantsPackets()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            HuntCafe();
            RandomRedPacket spawner = Panel<RandomRedPacket>();
            // Select is lazy, so CreateHongBao runs once for each element as Distinct enumerates.
            // Each pass reads the serial of the envelope Find returns after that call.
            var picked = Enumerable.Range(0, 40).Select(i => { spawner.CreateHongBao(); return Find("hongbao").GetComponent<GameHongBao>().redinfo.redSn; });
            // Over 40 spawns, the test expects each of the merchant's three packets to be drawn
            // and no other serial to appear.
            Assert.Equal(new[] { "1001", "1002", "1003" }, picked.Distinct().OrderBy(s => s));
        }
    }


    [Fact]
    public void MapButtonsOpenTheirScreensAndBackQuits()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            MapButton("userBtn,0");
            Assert.True(Active<UIUserInfoPanel>());
            // The short wait lets the user panel settle before the next button replaces it.
            Wait(0.1f);
            MapButton("scanBtn,0");
            Assert.True(Active<UINearbyMerchantPanel>() && !Active<UIUserInfoPanel>());
            MapButton("redpacketBtn,0");
            Assert.True(Until(() => Active<UIMerchantDataPanel>()));
            // The red-packet button leads to the merchant data panel when ReviewState is 1. After
            // it is set to 0, the same button opens the user money panel instead.
            Assert.Equal(1, Constant.ReviewState);
            Assert.Equal("上虞咖啡馆", Constant._reviewPassMerchantList[0].merchantName);
            Constant.ReviewState = 0;
            MapButton("redpacketBtn,0");
            Assert.True(Active<UIUserMoneyRedPacketPanel>() && !Active<UIMerchantDataPanel>());
            Assert.False(Find("merchantPanel") != null);
            Stubs.Native.Send("RecivierManager", "Recivier_BackPressed", "");
            // The back key sent through the native bridge must end in an application quit.
            Assert.True(Application.Quitting);
        }
    }

    [Fact]
    public void MerchantWithoutRecordGetsTheUserPacketForm()
    {
        // Storing an open ID before the scene builds changes the review state the server reports
        // to 3, which sends the user to the user packet form.
        using (new World(w => { StoredLogin(w); PlayerPrefs.SetString(Constant.weixinOpenID, "TEST_OPEN_ID"); }))
        {
            UntilMap();
            MapButton("redpacketBtn,2");
            Assert.True(Until(() => Active<UIUserMoneyRedPacketPanel>()));
            Assert.Equal(3, Constant.ReviewState);
            // The number after the comma in the button argument ends up as the count shown on the
            // map.
            Assert.Equal("2", Constant.showMapRedPacketCount);
        }
    }

    [Fact]
    public void NearbyListsMerchantsWithin1000MetresAndOpensTheHunt()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            MapButton("scanBtn,0");
            var rows = Object.FindObjectsOfType<NearbyMerchant>();
            // The OrderBy key is false for the café and true for the shop, so the café sorts first
            // whatever order the rows were found in.
            Assert.Equal(new[] { "上虞咖啡馆", "女装小铺" }, rows.Select(r => r.transform.Find("Label").GetComponent<UILabel>().text).OrderBy(n => n == "女装小铺"));
            // One frame lets the list settle before UICamera.Click is asked to hit a row.
            EngineLoop.Frame(0.05f);
            Assert.True(UICamera.Click(rows.First(r => r.merchantUnionID.StartsWith("wx-union-0001")).gameObject));
            Assert.True(Until(() => Find("hongbao") != null));
            Assert.True(Constant.isNearbyMerchantEnter);
            // Entering the hunt from the list must clear every row.
            Assert.Empty(Object.FindObjectsOfType<NearbyMerchant>());

            MapButton("scanBtn,0");
            Stubs.Activity.LastMap = null;
            Assert.True(Click("UINearbyMerchantPanel(Clone)/closeBtn"));
            Assert.True(Until(() => Stubs.Activity.LastMap != null));

            // Moving the device from about 30.03 to 31.5 degrees latitude is roughly 160 km north,
            // far beyond 1000 metres, so the scan finds nobody and shows the tip.
            Stubs.Settings.Current.latitude = 31.5;
            MapButton("scanBtn,0");
            Assert.Equal("附近没有找到商家...", Tip);
            Assert.Empty(Object.FindObjectsOfType<NearbyMerchant>());
        }
    }

    [Fact]
    public void HuntRefusalsAndGameButtons()
    {
        // The user starts with zero props, so the shot later in this test must be refused.
        using (var w = new World(x => { StoredLogin(x); x.Server.data.users[0].props = 0; }))
        {
            UntilMap();
            Marker("merchant-union-0003,1,30.0320,120.8675,女装小铺,M003,1");
            // This shop's marker is refused with the tip expected here, and no envelope is
            // spawned.
            Assert.True(Until(() => Tip == "此红包限女生领取,很抱歉你不能领取"));
            Assert.Null(Find("hongbao"));
            Assert.True(Click("gamePanel/Anchor_topleft/cancelBtn"));
            Assert.True(Until(() => !Active<UIGamePanel>()));

            HuntCafe();
            Commands.Turn(180, 0);
            // Turning away from the envelope brings up the direction arrow, and aiming back at it
            // must hide the arrow again.
            Assert.True(Until(() => Find("jiandou") != null));
            Commands.Aim(Find("hongbao"));
            Assert.True(Until(() => Find("jiandou") == null));
            Shoot();
            // With no props the shot produces only this tip.
            Assert.Equal("没有足够的道具，如何获取请点击帮助", Tip);

            Assert.True(Click("daojuCount"));
            Assert.True(Active<UIPayShopPanel>());
            Wait(0.1f);
            // Each pushed panel is popped so the next button is clicked on the game panel beneath.
            UIManager.Instance.PopPanel();
            Assert.True(Click("getMerchantRedPacketdBtn"));
            Assert.True(Active<UIUserInfoPanel>());
            Wait(0.1f);
            UIManager.Instance.PopPanel();
            Assert.True(Click("helpBtn"));
            Assert.True(Printed("OpenURL https://mp.weixin.qq.com/"));
        }
    }

    [Fact]
    public void PacketTakenByAnotherIsReported()
    {
        using (var w = new World(StoredLogin))
        {
            UntilMap();
            HuntCafe();
            // Marking the café's packets as state 2 on the server after the envelope has spawned
            // makes the claim fail, so the client reports the packet taken and opens no result
            // panel.
            foreach (var p in w.Server.data.packets.Where(p => p.owner == "wx-union-0001")) p.state = 2;
            Shoot();
            Assert.True(Until(() => Tip == "亲,红包被别人抢走了", 10));
            Assert.Null(Panel<UIShowMerchantInfoPanel>());
        }
    }

    [Fact]
    public void TryButtonHuntsNearbyPublicPackets()
    {
        using (var w = new World(StoredLogin))
        {
            UntilMap();
            // The try button lives on the main panel, so that panel is pushed over the map first.
            UIManager.Instance.PushPanel(UIPanelType.UIMainPanel);
            Assert.True(Click("tryBtn"));
            Assert.True(Until(() => Find("hongbao") != null));
            Assert.True(Constant.isPublicRedPacket);
            // Public mode loads the nearby public packets, expected here as the two serials shown,
            // instead of a merchant's packets.
            Assert.Equal(new[] { "5001", "5002" }, Constant._merchantRedPacketdInfo.Select(r => r.redSn).OrderBy(s => s));
            Shoot();
            Assert.True(Until(() => Panel<UIShowMerchantInfoPanel>() != null, 10));
            Assert.True(w.Server.data.packets.Single(p => p.sn == Constant.currentRedPacketInfo.redSn).claimedBy == "wx-union-0001");
            // A public claim also has to send the IncReduceRedPacket action to the server.
            Assert.Contains(w.Server.received, m => m.Contains("IncReduceRedPacket"));
            Assert.Equal(Constant.currentRedPacketInfo.redMoney + "元", Label("UIShowMerchantInfoPanel(Clone)/money"));
            // The times label counts up to 3 for a public packet before the close button appears.
            Assert.True(Until(() => Label("UIShowMerchantInfoPanel(Clone)/times") == "3", 8));
            Assert.True(Until(() => Find("UIShowMerchantInfoPanel(Clone)/closeBtn") != null, 8));
            Assert.Null(Find("hongbao"));
            NoException();
        }
    }
}
