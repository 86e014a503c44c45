/*
 * Plays the native side's part by sending messages to the RecivierManager object through
 * Stubs.Native.Send. Each test checks the panel, PlayerPrefs or Constant state that a message
 * changes: panel switches, picked photos routed by kind and pay callbacks. The last test also
 * writes a length-framed message to the server socket directly, then stops and restarts the server
 * to check that sends made while the link is down are dropped rather than delivered later.
 */
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using static World;

/// <summary>J25-J26: the native side's messages and the server link.</summary>
public class NativeTests
{
    /// <summary>
    /// Each native message is addressed by method name and carries one string argument, empty when
    /// not needed.
    /// </summary>
    static void Native(string method, string arg = "") { Stubs.Native.Send("RecivierManager", method, arg); }

    [Fact]
    public void NativeMessagesReachTheirPanels()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            Native("OpenShared");
            Assert.NotNull(Panel<UISharedPanel>());
            // Entering the game scene replaces the share panel with the game panel.
            Native("RecivierEnterGameScene");
            Assert.NotNull(Panel<UIGamePanel>());
            Assert.Null(Panel<UISharedPanel>());
            Native("OpenScanCodePanel");
            Assert.NotNull(Find("UIGamePanel(Clone)/scanCode"));
            // The home key message must leave the panel stack depth unchanged.
            int stack = UIManager.Instance.getStackCount();
            Native("Recivier_KEYCODE_HOME");
            Assert.Equal(stack, UIManager.Instance.getStackCount());

            // Opening the map puts a transparent background over the UI, and
            // HideTransparentBGPanel removes it.
            Panel<StartUp>().OnOpenAMap(1);
            Assert.NotNull(Find("UITransparentBG(Clone)"));
            Native("HideTransparentBGPanel");
            Assert.Null(Find("UITransparentBG(Clone)"));

            UIManager.Instance.PushPanel(UIPanelType.UIMerchantCouponPanel);
            Wait(0.1f);
            // A coordinate reply goes to the open picker panel: the button shows the place name,
            // and StartUp keeps the address field.
            Native("Recivier_SelectCoordinate", "30.05,120.9,上虞区某路9号,某路9号");
            Assert.Equal("某路9号", Label("UIMerchantCouponPanel(Clone)/selectBtn/Label"));
            Assert.Equal("上虞区某路9号", Panel<StartUp>().GetAddress());
            Assert.Null(Find("UITransparentBG(Clone)"));
        }
    }

    [Fact]
    public void PickedPhotoReachesThePanelOfItsKind()
    {
        using (new World(StoredLogin))
        {
            UntilMap();
            string photo = Stubs.Settings.Current.photo;
            // Kinds 1 to 4, in the numbering the photo message uses; each entry names the panel
            // and the texture that should receive the photo.
            var kinds = new[] { (UIPanelType.UIUserMoneyRedPacketPanel, "picBtn"), (UIPanelType.UIApplyMerchantPanel, "applyMerchant/merchantPic"), (UIPanelType.UIMerchantMoneyRedPacketPanel, "pic"), (UIPanelType.UIMerchantCouponPanel, "picBtn") };
            for (int kind = 1; kind <= 4; kind++)
            {
                UIManager.Instance.PushPanel(kinds[kind - 1].Item1);
                Wait(0.1f);
                // The argument is "path,kind", and kind selects which panel gets the photo.
                Native("Recivier_PicFilePath", photo + "," + kind);
                string path = kinds[kind - 1].Item1 + "(Clone)/" + kinds[kind - 1].Item2;
                Assert.True(Until(() => Find(path).GetComponent<UITexture>().mainTexture != null));
                // The panel texture keeps the picked photo's full 1600-pixel width.
                Assert.Equal(1600, Find(path).GetComponent<UITexture>().mainTexture.width);
            }
            // An empty path gives the choose-a-photo tip.
            Native("Recivier_PicFilePath", "");
            Assert.Equal("请选择一张照片", Tip);
        }
    }

    [Fact]
    public void PayCallbackIgnoresUnpaidAndRefreshesArrowsWhenPaid()
    {
        using (var w = new World(StoredLogin))
        {
            UntilMap();
            MapButton("userBtn,0");
            Wait(0.1f);
            // The server's prop count is changed to 9, so a refresh after payment is visible.
            w.Server.data.users[0].props = 9;
            // Result -2 is not treated as paid: no charge event is printed after a second. Result
            // 0 prints it and refetches props, giving 9.
            Native("Recivier_AppPayCallback", "-2");
            Wait(1f);
            Assert.False(Printed("TalkingData OnChargeSuccess"));
            Native("Recivier_AppPayCallback", "0");
            Assert.True(Printed("TalkingData OnChargeSuccess"));
            Assert.True(Until(() => Constant.propCount == 9));
        }
    }

    [Fact]
    public void LostLinkDropsSendsUntilReconnectedAndRedNoticeRemovesClaimedPacket()
    {
        using (var w = new World(StoredLogin))
        {
            UntilMap();
            // A marker click loads the merchant's 3 packets into the local list.
            Stubs.Native.Send("RecivierManager", "Recivier_MarkerClick", "wx-union-0001,1,30.0337,120.8693,上虞咖啡馆,M001,3");
            Assert.True(Until(() => Constant._merchantRedPacketdInfo.Count == 3));
            using (var other = new TcpClient("127.0.0.1", w.Server.SocketPort))
            {
                byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"action\":\"ReduceRedPacket\",\"RedPacketID\":\"1001\",\"UserId\":\"user-0003\",\"NickName\":\"x\"}");
                // The frame is a 4-byte big-endian length (top two bytes zero) followed by the
                // UTF-8 JSON body.
                other.GetStream().Write(new byte[] { 0, 0, (byte)(body.Length >> 8), (byte)body.Length }.Concat(body).ToArray());
                // The server relays the claim, and packet 1001 leaves the local list, bringing the
                // count from 3 to 2.
                Assert.True(Until(() => Constant._merchantRedPacketdInfo.Count == 2));
            }
            Assert.DoesNotContain(Constant._merchantRedPacketdInfo, r => r.redSn == "1001");

            int port = w.Server.SocketPort, http = w.Server.HttpPort;
            // After Stop, isStartServerSuccess goes false; the send made while down must never
            // reach the restarted server.
            w.Server.Stop();
            Assert.True(Until(() => !Constant.isStartServerSuccess));
            SendManager.SendServerData(DefineServerAction.UserProps, "dropped-while-down");
            // Restarted on the same ports with the same data, so the client can reconnect.
            w.Server = Stubs.Server.GameServer.Start(http, port, Stubs.Settings.Current.serverData);
            Assert.True(Until(() => Constant.isStartServerSuccess));
            SendManager.SendServerData(DefineServerAction.UserProps, "wx-union-0001");
            Assert.True(Until(() => w.Server.received.Count > 0));
            Assert.DoesNotContain(w.Server.received, m => m.Contains("dropped-while-down"));
        }
    }
}
