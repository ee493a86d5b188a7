/*
 * Boots the app from its first scene: one-time device settings, loading of the system prefabs,
 * then a hand-off to the title scene. Start runs FirstSetup only on the first load in a process,
 * guarded by a static flag. It then instantiates the prefabs from Resources and polls each frame
 * until the fade transition is idle and the sound player is initialized. SetGameQuality and
 * SetPowerSaveingMode are static, can be called later, and use the screen size captured in the
 * first setup.
 */
using System.Collections.Generic;
using CriMana;
using Revolve.Utility;
using UnityEngine;
using UnityEngine.CrashLog;

public class InitScene : MonoBehaviour {
    private static bool isFirstSetup;
    public CanvasGroup LogoCanvasGroup;

    public static int DefaultScreenHeight = 1136;
    public static int DefaultScreenWidth = 640;

    private void FirstSetup()
    {
        // Capturing the native size before any SetResolution call makes later low-quality scaling
        // start from the real screen, not an already reduced one.
        DefaultScreenHeight = Screen.height;
        DefaultScreenWidth = Screen.width;
        SetGameQuality(PlayerPrefsManager.GameHighQualityMode);
        SetPowerSaveingMode(PlayerPrefsManager.PowerSavingMode);
        Debug.logger.logEnabled = false;

        AppsFlyerHelper.Setup();

        CrashReporting.Init(
            "YOUR_CRASH_REPORTING_APP_ID",
            Application.version + BundleVersion.GetBundleVersion(),
            DeviceIDManager.GetDeviceID()
            );

        Input.multiTouchEnabled = false;
    }


    // Use this for initialization
    private System.Collections.IEnumerator Start() {
        if (!isFirstSetup)
        {
            isFirstSetup = true;
            FirstSetup();
        }

        if (Application.isPlaying)
        {
            Transform initRootTransform = GameObject.Find("Root").transform;

            List<GameObject> initPrefabs = new List<GameObject>();
            initPrefabs.Add((GameObject)Resources.Load("InitPrefabs/System_2D"));
            initPrefabs.Add((GameObject)Resources.Load("InitPrefabs/CriMana"));

            // The prefab is added only when the player is not yet initialized, yet the wait loop
            // below still blocks until it is.
            if (!Assets.CRISoundPlayer.Instance.isInit)
            {
                initPrefabs.Add((GameObject) Resources.Load("InitPrefabs/CRISoundPlayer"));
            }


            foreach (var initPrefab in initPrefabs)
            {
                Instantiate(initPrefab);
            }


            while (FadeSceneTransition.Instance.IsFading.Value || !Assets.CRISoundPlayer.Instance.isInit)
            {
                yield return null;
            }
        }


        MainThreadDispatcher.Enqueue(() =>
        {
            CriManaPlayer.Init();
            FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Title);
        });
    }

    public static void SetGameQuality(bool isHighQuality)
    {
        if (isHighQuality)
        {
            Screen.SetResolution(DefaultScreenWidth, DefaultScreenHeight, true);
        }
        else
        {
            // For a screen 1136 high and 640 wide, the scale is about 0.90, giving roughly 576 by
            // 1024. Screens under 1024 high are capped at scale 1 and keep their size.
            float scale = 1024.0f/DefaultScreenHeight;

            if (scale > 1.0f)
            {
                scale = 1.0f;
            }

            int newWidth = (int) (DefaultScreenWidth*scale);
            int newHeight = (int) (DefaultScreenHeight*scale);

            Screen.SetResolution(newWidth, newHeight, true);
        }
    }

    public static void SetPowerSaveingMode(bool value)
    {
        Application.targetFrameRate = value ? 30 : 60;
    }

}
