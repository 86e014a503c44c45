/*
 * Covers the locally stored pieces and the scene scripts. That means the player data file, the
 * packet matching, serialisation and image helpers, photo shrinking, the date rules driven by the
 * server's time string, and MonoBehaviours built on bare GameObjects and run through the engine
 * loop. Date checks run in a fixed order, because several rules store today's date as a side
 * effect and the next call sees it. The last test swaps in a bare bow and plays its clip event by
 * hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>J27 and J28: local data, helpers and the date rules; the scene scripts placed on objects.</summary>
public class LocalTests
{
    [Fact]
    public void PlayerDataIsSavedAndLoadedAndBrokenFilesReadEmpty()
    {
        using (new World())
        {
            PlayerDataOperator op = Panel<PlayerDataOperator>();
            // With no file written yet, loading gives an empty list.
            Assert.Empty(op.LoadPlayerData());
            op.playerDataList = new List<PlayerData> { new PlayerData { merchantUnionid = "m1", merchantOrUser = "1", positionX = "30.1", positionY = "120.2" } };
            op.SavePlayerData();
            string file = Path.Combine(Application.persistentDataPath, "playerData.gd");
            // The in-memory list is cleared so the next assertion can only pass by reading the
            // file back.
            op.playerDataList = null;
            Assert.Equal("120.2", op.LoadPlayerData().Single().positionY);
            File.WriteAllText(file, "{broken");
            // A file holding invalid JSON loads as empty instead of throwing.
            Assert.Empty(op.LoadPlayerData());
        }
    }

    [Fact]
    public void HelpersFindPacketsSerializeAndDecodeImages()
    {
        using (new World())
        {
            Constant._playerDataList.Add(new PlayerData { merchantUnionid = "m1", merchantOrUser = "1", positionX = "30.1", positionY = "120.2" });
            RandomRedPacket finder = new GameObject("redpackage").AddComponent<RandomRedPacket>();
            Constant.merchantUnionID = "m1,1,30.1,120.2";
            // A match needs the union ID, the merchant-or-user flag and both positions to agree
            // with a stored record. Changing the flag from 1 to 2 is enough to make it fail.
            Assert.True(finder.FindRedPacket());
            Constant.merchantUnionID = "m1,2,30.1,120.2";
            Assert.False(finder.FindRedPacket());

            Util.Serialize();
            Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "DataFile.dat")));
            // Deserialize reads back the file Serialize just wrote, and the Printed check confirms
            // the expected stored text reached the log.
            Util.Deserialize();
            Assert.True(Printed("Ben 2 Sample Road, Exampletown"));

            Texture2D small = new Texture2D(3, 2);
            Texture2D decoded = Util.Base64StringToTexture2D(Convert.ToBase64String(small.EncodeToPNG()));
            Assert.Equal((3, 2), (decoded.width, decoded.height));
            Texture2D bad = Util.Base64StringToTexture2D("not base64!");
            // Input that is not Base64 gives back a 4 by 4 texture instead of throwing.
            Assert.Equal((4, 4), (bad.width, bad.height));
        }
    }

    /// <summary>
    /// Writes a blank JPEG of the given size, runs it through compressionPic, and returns the size
    /// of the image that comes back.
    /// </summary>
    static (int, int) Compressed(int w, int h)
    {
        string file = Path.Combine(Application.persistentDataPath, w + "x" + h + ".jpg");
        File.WriteAllBytes(file, new Texture2D(w, h).EncodeToJPG());
        Texture2D t = new Texture2D(2, 2);
        Assert.True(t.LoadImage(Constant.compressionPic(file)));
        return (t.width, t.height);
    }

    [Fact]
    public void PhotosAreShrunkToTheirCap()
    {
        using (new World(build: false))
        {
            // The expectations show the large photos halved, 1600 by 1200 to 800 by 600 and 600 by
            // 1200 to 300 by 600, while 500 by 400 is left as it is.
            Assert.Equal((800, 600), Compressed(1600, 1200));
            Assert.Equal((300, 600), Compressed(600, 1200));
            Assert.Equal((500, 400), Compressed(500, 400));
        }
    }

    [Fact]
    public void DateRulesFollowTheServerDay()
    {
        using (new World(build: false))
        {
            Constant.networkDate = "2026-12-14 10:00:00";
            // The first call on a new server day returns true and records that day, so an
            // immediate second call returns false. The login rule behaves the same way.
            Assert.True(Constant.JudgmentDate());
            Assert.False(Constant.JudgmentDate());
            Assert.True(Constant.JudgmentLoginDate());
            Assert.False(Constant.JudgmentLoginDate());
            Assert.True(Constant.JudgmentWithdrawal());
            Assert.True(Constant.JudgmentSendCoupon());
            Assert.True(Constant.JudgmentWithdrawalWeek());
            // With no stored sign-in date, the result is 0.
            Assert.Equal(0, Constant.JudgmentSignInDate());
            PlayerPrefs.SetString(Constant.saveWithdrawalDate, new DateTime(2026, 12, 14).ToShortDateString());
            PlayerPrefs.SetString(Constant.saveSendCoupon, new DateTime(2026, 12, 14).ToShortDateString());
            // Storing the server day as the last withdrawal and coupon date turns both of those
            // rules off.
            Assert.False(Constant.JudgmentWithdrawal());
            Assert.False(Constant.JudgmentSendCoupon());
            // Each pair is a stored sign-in day and its expected result. The day before gives 1,
            // the day after gives 2, three days before gives 3, and the same day gives 4.
            foreach (var (day, rule) in new[] { (13, 1), (15, 2), (11, 3), (14, 4) })
            {
                PlayerPrefs.SetString(Constant.saveSignInDate, new DateTime(2026, 12, day).ToShortDateString());
                Assert.Equal(rule, Constant.JudgmentSignInDate());
            }
            // Five days later, the weekly withdrawal rule is off, while the daily rules pass
            // again.
            Constant.networkDate = "2026-12-19 09:00:00";
            Assert.False(Constant.JudgmentWithdrawalWeek());
            Assert.True(Constant.JudgmentDate());
            Assert.True(Constant.JudgmentWithdrawal());
        }
    }

    static GameObject Thing(string name, Vector3 at, params Type[] scripts)
    {
        GameObject g = new GameObject(name, scripts);
        g.transform.position = at;
        return g;
    }

    [Fact]
    public void SceneScriptsFollowCameraScreenAndTime()
    {
        using (new World())
        {
            // For a 16:9 screen against the 1080 by 1920 reference, y is 1.778 / 0.5625, which is
            // about 3.16, and x and z stay at 1.
            Assert.Equal(new Vector3(1, 16f / 9 / (1080f / 1920), 1), new GameObject("BG", typeof(UIBackgroundAdjustor)).transform.localScale);

            Commands.Turn(90, 0);
            Wait(0.1f);
            Assert.Equal(Vector3.right, Camera.main.transform.forward);
            Commands.Turn(0, -30);
            Wait(0.1f);
            // A pitch of -30 tips the view upward, and sin 30° gives the forward y of 0.5.
            Assert.Equal(0.5f, Camera.main.transform.forward.y, 3);

            GameObject arrow = Thing("jiandou", Vector3.zero);
            testTransform pointer = Thing("pointer", Vector3.zero, typeof(testTransform)).GetComponent<testTransform>();
            pointer.jiandou = arrow;
            GameObject target = Thing("target", new Vector3(0, 3, 10), typeof(MeshRenderer), typeof(testObjectInScreen));
            pointer.target = target.transform;
            Commands.Turn(0, 0);
            Wait(0.1f);
            // The target is at (0, 3, 10). Seen with no turn it is on screen, so the pointer arrow
            // stays hidden, and after the turn the arrow is shown and rotated toward it.
            Assert.False(arrow.activeSelf);
            Commands.Turn(-30, 0);
            Wait(0.1f);
            Assert.True(arrow.activeSelf);
            Assert.NotEqual(Quaternion.identity, arrow.transform.rotation);

            TestSpeed ball = Thing("ball", Vector3.zero, typeof(TestSpeed)).GetComponent<TestSpeed>();
            ball.pointA = Thing("A", new Vector3(0, 1, 0)).transform;
            ball.pointB = Thing("B", new Vector3(6, 1, 3)).transform;
            ball.onStart();
            EngineLoop.RunFor(3f, 0.02f);
            // Within three seconds of 0.02-second steps, the ball must end within 0.5 of B, which
            // is about 6.7 units from A.
            Assert.True(Vector3.Distance(ball.transform.position, ball.pointB.position) < 0.5f);

            testAMap map = Thing("map", Vector3.zero, typeof(testAMap)).GetComponent<testAMap>();
            Wait(0.1f);
            map.testSendActivity();
            map.testSendActivity();
            // Two sends must print the count 2.
            Assert.True(Printed("sendMsg 2"));
        }
    }

    [Fact]
    public void OtherBowRaisesAimsAndItsClipEventShootsThePacket()
    {
        using (var w = new World(StoredLogin))
        {
            UntilMap();
            Stubs.Native.Send("RecivierManager", "Recivier_MarkerClick", "wx-union-0001,1,30.0337,120.8693,上虞咖啡馆,M001,3");
            Assert.True(Until(() => Find("hongbao") != null));
            // The scene's own bow is disabled so the bare Game bow built below is the one that
            // receives the touches.
            Find("Main Camera/gongjian").SetActive(false);
            GameObject bow = new GameObject("gongjian", typeof(Animator), typeof(Game));
            bow.transform.SetParent(Camera.main.transform, false);
            bow.transform.localPosition = new Vector3(0, -1.5f, 2);
            new GameObject("jian").transform.SetParent(bow.transform, false);
            GameObject grip = new GameObject("grip", typeof(BoxCollider));
            grip.transform.SetParent(bow.transform, false);
            Commands.Turn(0, 0);
            Wait(0.1f);
            Vector3 raise = Camera.main.WorldToScreenPoint(grip.transform.position);
            // Tapping the grip's screen point raises the bow, and tapping the envelope's point
            // then starts the fashe state.
            Commands.Touch(true, raise); EngineLoop.Frame(0.05f);
            Commands.Touch(false, raise); EngineLoop.Frame(0.05f);
            Vector3 packet = Camera.main.WorldToScreenPoint(Find("hongbao").transform.position);
            Commands.Touch(true, packet); EngineLoop.Frame(0.05f);
            Commands.Touch(false, packet); EngineLoop.Frame(0.05f);
            Assert.Equal("fashe", bow.GetComponent<Animator>().state);
            // The test calls fashe itself, standing in for the clip's animation event, which fires
            // the shot at the packet.
            bow.GetComponent<Game>().fashe();
            Assert.True(Until(() => Panel<UIShowMerchantInfoPanel>() != null, 10));
            // The shot uses one of the stored user's 5 props, both on the client and on the
            // server.
            Assert.Equal(4, Constant.propCount);
            Assert.True(Until(() => w.Server.data.users[0].props == 4));
        }
    }
}
