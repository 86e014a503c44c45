/*
 * Checks the two pieces most other tests lean on: the UI manager's panel stack and the
 * string-keyed messenger. The panel test pushes and pops real panels and reads their active flag
 * and scale, so hiding by deactivation and closing by zero scale are both pinned down. The
 * messenger tests check listener order and removal, and that a disabled receiver gets no server
 * messages and gets each one only once after being enabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules every job rests on: the panel stack, and the messenger.</summary>
public class CoreTests
{
    [Fact]
    public void PanelStackPausesResumesAndIgnoresAnEmptyPop()
    {
        using (new World())
        {
            UIManager ui = UIManager.Instance;
            // Popping an empty stack must be a no-op that leaves the count at zero rather than
            // throwing.
            ui.PopPanel();
            Assert.Equal(0, ui.getStackCount());
            ui.PushPanel(UIPanelType.UIAppStoreAuditLoginPanel);
            GameObject login = Find("UIAppStoreAuditLoginPanel(Clone)");
            Assert.Same(GameObject.Find("UI Root").transform, login.transform.parent);
            ui.PushPanel(UIPanelType.UIReconnectPanel);
            // Pushing a second panel hides the one below it by deactivating it, not by destroying
            // it.
            Assert.False(login.activeSelf);
            Assert.Equal(2, ui.getStackCount());
            ui.PopPanel();
            Assert.True(login.activeSelf);
            // A popped panel stays in the scene with its scale set to zero, which is why the
            // re-push below finds the same single instance and its scale back at one.
            Assert.Equal(Vector3.zero, Find("UIReconnectPanel(Clone)").transform.localScale);
            ui.PushPanel(UIPanelType.UIReconnectPanel);
            Assert.Single(Object.FindObjectsOfType<UIReconnectPanel>());
            Assert.Equal(Vector3.one, Find("UIReconnectPanel(Clone)").transform.localScale);
        }
    }

    static GameObject Find(string name) { return World.Find(name); }

    [Fact]
    public void MessengerDeliversToListenersUntilRemoved()
    {
        using (new World(build: false))
        {
            var got = new List<string>();
            Callback<string> a = s => got.Add("a" + s), b = s => got.Add("b" + s);
            // Broadcasting a key with no listeners must not throw.
            Messenger.Broadcast("none", "x");
            Messenger.AddListener("k", a);
            Messenger.AddListener("k", b);
            Messenger.Broadcast("k", "1");
            Messenger.RemoveListener("k", a);
            Messenger.Broadcast("k", "2");
            Messenger.RemoveListener("k", b);
            Messenger.Broadcast("k", "3");
            // The expected list shows that listeners run in the order they were added, and that a
            // removed listener gets nothing from the very next broadcast.
            Assert.Equal(new[] { "a1", "b1", "b2" }, got);
        }
    }

    [Fact]
    public void DisabledReceiverIgnoresServerMessagesAndReEnablingDoesNotDoubleThem()
    {
        using (new World())
        {
            GameObject receiver = Find("RecivierManager");
            string msg = "{\"action\":\"AllUserGetRedPacket\",\"allusergetredpacket\":[{\"userId\":\"u\",\"redMoney\":\"1.5\",\"NickName\":\"n\"}]}";
            receiver.SetActive(false);
            Messenger.Broadcast(DefineServerAction.AllUserGetRedPacket, msg);
            // While the receiver object is inactive, the server message must leave the packet list
            // empty.
            Assert.Empty(Constant._allUserGetRedPacket);
            receiver.SetActive(true);
            Messenger.Broadcast(DefineServerAction.AllUserGetRedPacket, msg);
            // One entry, not two, shows that enabling again does not register a second handler for
            // the same action.
            Assert.Single(Constant._allUserGetRedPacket);
        }
    }
}
