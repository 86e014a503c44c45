/*
 * Builds the client's main scene in code. Each root is created inactive, and its children and
 * scripts are attached while nothing is awake. Only then are the roots switched on one at a time,
 * so each script's Awake and OnEnable run after every object it may look up already exists. Roots
 * wake in the order Build activates them, with the manager objects last.
 */
using System;
using UnityEngine;

/// <summary>
/// The main scene as the Unity player loads it: every object the client's scripts look up, built
/// first and then woken in order (Awake, OnEnable), as a scene load does.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// A root is deactivated before any script is added, so AddComponent wakes nothing. A child is
    /// parented without keeping world position, so its local position starts at zero, and it stays
    /// asleep while its root is inactive.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] scripts)
    {
        GameObject g = new GameObject(name);
        if (parent == null) g.SetActive(false);
        else g.transform.SetParent(parent, false);
        foreach (Type t in scripts) g.AddComponent(t);
        return g;
    }

    public static void Build()
    {
        GameObject uiRoot = Make("UI Root", null, typeof(UIRoot));
        Make("Camera", uiRoot.transform, typeof(Camera), typeof(UICamera));
        GameObject easyAR = Make("EasyAR_Startup", null, typeof(EasyAR.EasyARBehaviour));
        Make("ARCamera", easyAR.transform, typeof(EasyAR.ARCameraBehaviour), typeof(EasyAR.CameraDeviceBehaviour));

        GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(GyroCtrl), typeof(EasyAR.RenderCameraBehaviour));
        cam.tag = "MainCamera";
        GameObject bow = Make("gongjian", cam.transform, typeof(Animation), typeof(Test_AnimSeek));
        bow.transform.localPosition = new Vector3(0, 0, 2f);
        GameObject grip = Make("bow", bow.transform, typeof(BoxCollider));
        grip.GetComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.5f);
        GameObject arrow = Make("jianObj", bow.transform);
        // Under the bow, which sits 2 ahead of the camera, a local z of -3 puts the arrow at
        // camera-local z = 2 - 3 = -1, as long as the bow is not rotated.
        arrow.transform.localPosition = new Vector3(0, 0, -3);
        GameObject associate = Make("Associate", bow.transform, typeof(AudioSource), typeof(UIAssociatePanel));
        for (int i = 1; i <= 10; i++) Make("light" + i, associate.transform).SetActive(false);
        GameObject near = Make("tempObj", cam.transform);
        near.transform.localPosition = new Vector3(0, 0, 4);
        GameObject mid = Make("threeObj", cam.transform);
        mid.transform.localPosition = new Vector3(0, 0, 8);
        // Test_AnimSeek gets its two marker objects, 4 and 8 units ahead of the camera, before
        // anything is awake, so both are set when its Awake runs.
        Test_AnimSeek seek = bow.GetComponent<Test_AnimSeek>();
        seek.tempObj = near;
        seek.threeObj = mid;

        GameObject[] managers =
        {
            Make("StartUp", null, typeof(StartUp)),
            Make("RecivierManager", null, typeof(RecivierManager)),
            Make("UILoadingPanel", null, typeof(UILoadingPanel)),
            Make("TipsManager", null, typeof(TipsManager)),
            Make("TDManager", null, typeof(TDManager)),
            Make("SoundManager", null, typeof(AudioSource), typeof(SoundManager)),
            Make("SharedManager", null, typeof(cn.sharesdk.unity3d.ShareSDK), typeof(SharedManager)),
            Make("MessengerHelper", null, typeof(MessengerHelper)),
            Make("GameManager", null, typeof(QRCodeManager)),
            Make("PlayerDataOperator", null, typeof(PlayerDataOperator)),
        };
        // Disabling the script while its object is still inactive means activation gives
        // QRCodeManager its Awake but no OnEnable, because Refresh calls OnEnable only for enabled
        // scripts.
        managers[8].GetComponent<QRCodeManager>().enabled = false;
        uiRoot.SetActive(true);
        easyAR.SetActive(true);
        cam.SetActive(true);
        bow.SetActive(false);
        // Managers wake after the UI, AR and camera trees, in array order: StartUp first and
        // PlayerDataOperator last.
        foreach (GameObject g in managers) g.SetActive(true);
    }
}
