/*
 * Holds the values and actions shown in the SRDebug options panel, exposed as one shared instance
 * through Current. Backing fields carry AI tuning, initial-draw, wait-time, legend background and
 * resolution settings, which the panel edits through properties tagged with Category and
 * NumberRange. Parameterless methods act as buttons: they switch scenes, cycle graphics quality,
 * wipe saved data, or upload the debug log to a Slack channel after a confirmation dialog. The
 * nested attribute classes only carry the metadata that the panel reads.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using Assets.Revolve.Scripts.Utility;
using DataContainer;
using LitJson;
using Revolve.DataContainer;
using Revolve.Network;
using Revolve.Utility;
using Revolve.Utility.Extension;
using Revolve.Utility.MonoBehaviour;
using LANLEDOR.TransitionSystem;
using UniRx;
using UnityEngine;

public class SROptions
{
    /// <summary>
    /// Sent with the upload form in sendBugReport, together with SlackChannel, to authorise the
    /// upload and choose its destination.
    /// </summary>
    private const string SlackToken = "YOUR_SLACK_BOT_TOKEN";
    private const string SlackChannel = "YOUR_SLACK_CHANNEL_ID";

    /// <summary>
    /// Receives the JSON reply from the upload; only its ok flag is read, and a false value is
    /// treated as a failed send.
    /// </summary>
    public class SendSlackFileData
    {
        public bool ok { get; set; }
    }

    private bool _isLocalUrl = false;

    // タイトルからテスト送信する場合はプレイヤーをAIに置き換える必要がある
    private bool _playerAI = false;

    // レポート送信フラグ
    private bool sendFlag = false;

    // 解像度設定
    private ScreenLateEnum resocutionLateEnum;

    /// <summary>
    /// The AI defaults below give a 0.1 s think time and enable every AI action, so an unchanged
    /// panel lets the AI do everything quickly.
    /// </summary>
    private float _aiMaxThinkingWait = 0.1f;
    private float _aiMinThinkingWait = 0.1f;
    private bool _isAiSendMaterial = true;
    private bool _isAiIsUseGimmick = true;
    private bool _isAiSummoning = true;
    private bool _isAiGimmickSet = true;
    private bool _isAiAttack = true;
    /// <summary>
    /// The DrawType range is 1 to 3, so the default of 3 is the top of that range.
    /// </summary>
    private int _initialDrawType = 3;
    private float _drawSpeed = 1f;
    private float _drawWaitTime = 1f;
    private float _gimmickWaitTime = 10f;
    /// <summary>
    /// 無し maps to -1, the value ChangeLegendBg passes when no element background is chosen.
    /// </summary>
    private LegendFadeType _legendFadeType = LegendFadeType.無し;

    #region AI関連

    /// <summary>
    /// NumberRange gives the panel its limits. The setter does not clamp, so code that assigns
    /// directly can go outside 0 to 60.
    /// </summary>
    [NumberRange(0, 60)]
    [Category("AI")]
    public float AI最大思考時間
    {
        get { return _aiMaxThinkingWait; }
        set { _aiMaxThinkingWait = value; }
    }

    [NumberRange(0, 60)]
    [Category("AI")]
    public float AI最低思考時間
    {
        get { return _aiMinThinkingWait; }
        set { _aiMinThinkingWait = value; }
    }

    // 素材として手札を捨てるかどうか
    [System.ComponentModel.Category("AI")]
    public bool AIが手札を捨てるか
    {
        get { return _isAiSendMaterial; }
        set { _isAiSendMaterial = value; }
    }

    // ギミック錬成使うかどうか
    [System.ComponentModel.Category("AI")]
    public bool AIがギミック錬成を使用するか
    {
        get { return _isAiIsUseGimmick; }
        set { _isAiIsUseGimmick = value; }
    }

    // アニマ錬成使うかどうか
    [System.ComponentModel.Category("AI")]
    public bool AIがアニマ錬成を行うか
    {
        get { return _isAiSummoning; }
        set { _isAiSummoning = value; }
    }

    // ギミックセットを行うかどうか
    [System.ComponentModel.Category("AI")]
    public bool AIがギミックセットを行うか
    {
        get { return _isAiGimmickSet; }
        set { _isAiGimmickSet = value; }
    }

    // 攻撃するかどうか
    [System.ComponentModel.Category("AI")]
    public bool AIが攻撃を行うか
    {
        get { return _isAiAttack; }
        set { _isAiAttack = value; }
    }

    #endregion

    #region 初期ドロー関連

    [System.ComponentModel.Category("Initial Draw")]
    [NumberRange(1, 3)]
    public int DrawType
    {
        get { return _initialDrawType; }
        set { _initialDrawType = value; }
    }

    [System.ComponentModel.Category("Initial Draw")]
    [NumberRange(1, 99)]
    public float DrawSpeed
    {
        get { return _drawSpeed; }
        set { _drawSpeed = value; }
    }

    [NumberRange(1, 99)]
    [Category("Initial Draw")]
    public float DrawWaitTime
    {
        get { return _drawWaitTime; }
        set { _drawWaitTime = value; }
    }

    #endregion

    #region 待ち時間

    [NumberRange(0, 100)]
    [Category("操作待ち")]
    public float ギミック操作待機時間
    {
        get { return _gimmickWaitTime; }
        set { _gimmickWaitTime = value; }
    }

    #endregion

    /// <summary>
    /// Unlike the tuning values, these two toggles have no Category attribute.
    /// </summary>
    public bool NodeLocalServer
    {
        get { return _isLocalUrl; }
        set { _isLocalUrl = value; }
    }

    public bool PlayerAI
    {
        get { return _playerAI; }
        set { _playerAI = value; }
    }

    /// <summary>
    /// The explicit numbers are the ones ChangeLegendBg casts and sends to
    /// ObjectController.ChangeLegendFade.
    /// </summary>
    public enum LegendFadeType
    {
        火 = 1,
        水 = 2,
        地 = 3,
        風 = 4,
        星 = 5,
        影 = 6,
        無し = -1
    }

    #region 汎用

    [Category("Utilities")]
    public LegendFadeType LegendBg
    {
        get { return _legendFadeType; }
        set { _legendFadeType = value; }
    }

    [Category("Utilities")]
    public void ChangeLegendBg()
    {
        // Outside a battle scene there is no ObjectController, so only the panel is hidden.
        if (ObjectController.Instance != null)
            ObjectController.Instance.ChangeLegendFade((int)_legendFadeType);
        SRDebug.Instance.HideDebugPanel();
    }

    /// <summary>
    /// Each value other than None is an index into ScreenSizeLate.
    /// </summary>
    public enum ScreenLateEnum
    {
        None = 0,
        VeryHigh = 1,
        High = 2,
        Normal = 3,
        Low = 4,
    }

    [Category("Utilities")]
    public ScreenLateEnum Resolution
    {
        get { return resocutionLateEnum; }
        // Assigning from the panel applies the resolution at once instead of just storing the
        // choice.
        set { SetResolution(value); }
    }

    // デバッグ用に外部評価できるようにpublic
    [Category("Utilities")]
    public void SetResolution(ScreenLateEnum value)
    {
        resocutionLateEnum = value;
        // None restores the default full-screen size, so the -1 at index 0 of ScreenSizeLate is
        // never read.
        if (ScreenLateEnum.None == resocutionLateEnum)
        {
            Screen.SetResolution(InitScene.DefaultScreenWidth, InitScene.DefaultScreenHeight, true);
        }
        else
        {
            // The table gives a target height. For example, with a default height of 2048, Normal
            // reads 1024, which gives a rate of 0.5, so both sides are halved.
            float Nowscreenhight = ScreenSizeLate[(int)resocutionLateEnum];
            float NowscreenHightRate = Nowscreenhight / InitScene.DefaultScreenHeight;
            // The clamp keeps a target taller than the default from enlarging the screen. With a
            // default height of 2048, VeryHigh (4096) gives 2, which is clamped to 1 and keeps the
            // default size.
            if (NowscreenHightRate > 1.0f)
                NowscreenHightRate = 1.0f;
            // Width and height use the same rate, so the aspect ratio is kept, apart from
            // truncation to whole pixels.
            int NowScreenWidth = (int)(InitScene.DefaultScreenWidth * NowscreenHightRate);
            int NowScreenHeight = (int)(InitScene.DefaultScreenHeight * NowscreenHightRate);
            Screen.SetResolution(NowScreenWidth, NowScreenHeight, true);
        }
    }

    /// <summary>
    /// Indexed by the ScreenLateEnum value, 1 to 4, giving target heights from largest to smallest.
    /// </summary>
    private int[] ScreenSizeLate = new[] {-1, 4096, 2048, 1024, 512};

    /// <summary>
    /// バグレポートを送信
    /// </summary>
    [Category("Utilities")]
    public void BugReport()
    {
        // A second report is ignored while sendFlag is set; the completion and failure handlers and
        // the negative button clear it again.
        if (sendFlag)
            return;
        // The debug panel is hidden and any open dialog is closed first, so the confirmation
        // dialog is the only one shown.
        SRDebug.Instance.HideDebugPanel();
        TransitionSystem.closeDialog(false);
        TransitionSystem.openDialog("Dialog/TwoButtonDialog", "バグレポートを送信しますか？");
        // The flag is set only once the user confirms, so cancelling leaves BugReport ready for
        // the next attempt.
        TransitionSystem.bindDialogPositiveButton(() =>
        {
            sendFlag = true;
            TransitionSystem.closeDialog(false);
            TransitionSystem.openDialog("Dialog/NoButtonDialog", "送信中");

            // sendBugReport drives the observer itself, so the success handler runs on OnNext and
            // the failure handler on OnError.
            Observable
                .FromCoroutine<Unit>(sendBugReport)
                .Subscribe(_ =>
                {
                    sendFlag = false;
                    TransitionSystem.closeDialog(false);
                    TransitionSystem.openDialog("Dialog/SingleButtonDialog", "送信完了");
                    TransitionSystem.bindDialogPositiveButton(() => { TransitionSystem.closeDialog(false); });
                }, _ =>
                {
                    sendFlag = false;
                    TransitionSystem.closeDialog(false);
                    TransitionSystem.openDialog("Dialog/SingleButtonDialog", "送信失敗");
                    TransitionSystem.bindDialogPositiveButton(() => { TransitionSystem.closeDialog(false); });
                });
        });
        TransitionSystem.bindDialogNegativeButton(() => { sendFlag = false; });
    }


    // バグレポートをSlackに送信
    private IEnumerator sendBugReport(IObserver<Unit> observer)
    {
        // The tick count is used in the uploaded file's title and name, so reports sent at
        // different moments carry different names.
        var dataName = DateTime.Now.Ticks;
        var logger = SingletonMonoBehaviour<DebugLogger>.Instance;
        // When logging is off nothing is sent, and the "sending" dialog is replaced at once.
        if (SingletonMonoBehaviour<DebugLogger>.Instance.IsLog == false) { observer.OnNext(Unit.Default); observer.OnCompleted(); yield break; }
        var logs = logger.GetLogMessages();
        // The log text is uploaded as UTF-8 bytes in the form's file field.
        var bytesToEncode = Encoding.UTF8.GetBytes(logs);
        SendSlackFileData sendResult = null;
        var sendForm = new WWWForm();
        sendForm.AddField("token", SlackToken);
        sendForm.AddField("channels", SlackChannel);
        sendForm.AddField("title", "BugReport-" + dataName);
        sendForm.AddField("filename", "BugReport-" + dataName);
        sendForm.AddField("filetype", "text");
        sendForm.AddBinaryData("file", bytesToEncode);

        // Only an upload the service reports as ok clears the log and signals completion; any
        // other outcome is signalled as an error and the log is kept.
        yield return UniWebRx
            .Post("https://slack.com/api/files.upload", sendForm)
            .Select(x => JsonMapper.ToObject<SendSlackFileData>(x))
            .StartAsCoroutine(result => { sendResult = result; }, _ => { });
        // sendResult stays null when the request fails or the reply cannot be mapped, because the
        // error callback passed to StartAsCoroutine discards the error.
        if (sendResult == null || !sendResult.ok) { observer.OnError(new Exception("bug report not sent")); yield break; }
        // The log is cleared only after a confirmed upload, so a later report does not resend the
        // same messages.
        logger.Clear();
        observer.OnNext(Unit.Default);
        observer.OnCompleted();
    }

    #endregion

    #region Window

    [Category("Window")]
    public bool IsShuffle { get; set; }

    #endregion

    #region Debug

    [Category("Debug")]
    public void Battle()
    {
        SRDebug.Instance.HideDebugPanel();
        FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.MultiDebug, 0.3f);
    }

    [Category("Debug")]
    public void RankUpDemo()
    {
        TransitionSystem.getInstance("MainTransition").asyncAdvance("DebugRankInput");
    }

    [Category("Debug")]
    public void IAPDemo()
    {
        SRDebug.Instance.HideDebugPanel();
        FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.IAPDemo, 0.3f);
    }

    [Category("Debug")]
    public void Adv()
    {
        SRDebug.Instance.HideDebugPanel();
        FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.AdvDebug, 0.3f);
    }

    [Category("Debug")]
    public string NowGlaphicQuality
    {
        // Returns the name of the active quality level, as listed in the project's quality
        // settings.
        get { return QualitySettings.names[QualitySettings.GetQualityLevel()]; }
    }

    [Category("Debug")]
    public void ChangeGlaphicQuality()
    {
        // Steps to the next quality level and wraps to the first after the last. For example, with
        // six levels, index 5 becomes 6, which equals the count and resets to 0.
        var idx = QualitySettings.GetQualityLevel();
        idx++;
        if (QualitySettings.names.Length <= idx)
            idx = 0;
        QualitySettings.SetQualityLevel(idx, true);
    }

    [System.ComponentModel.Category("Debug")]
    public void DeleteData()
    {
        SRDebug.Instance.HideDebugPanel();
        TransitionSystem.closeDialog(false);
        TransitionSystem.openDialog("Dialog/TwoButtonDialog", "データを削除しますか？");
        TransitionSystem.bindDialogPositiveButton(() =>
        {
            TransitionSystem.closeDialog(false);
            DeleteStart();
        });
        TransitionSystem.bindDialogNegativeButton(() => { TransitionSystem.closeDialog(false); });
    }

    private void DeleteStart()
    {
        // Removes every PlayerPrefs key before the title menu's own delete routine runs.
        PlayerPrefs.DeleteAll();
        TitleMenuDataController.DeleteStart();
    }

    #endregion

    [Category("System")]
    public string AppVersion
    {
        get { return Application.version; }
    }

    [Category("System")]
    public string AppBundle
    {
        get { return BundleVersion.GetBundleVersion(); }
    }

    [Category("System")]
    public string BundleIdentifier
    {
        get { return Application.bundleIdentifier; }
    }

    [Category("System")]
    public string GraphicsDeviceName
    {
        get { return SystemInfo.graphicsDeviceName; }
    }

    [Category("System")]
    public string DeviceModel
    {
        get { return SystemInfo.deviceModel; }
    }

    /// <summary>
    /// Created once when the class is first used; Current always returns this same instance.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    public static SROptions Current
    {
        get { return _current; }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged only when something is subscribed, so calling it with no listeners
    /// does nothing.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, propertyName);
    }

    /// <summary>
    /// Min and Max are stored as doubles, so the int and float properties above take their ranges
    /// through this same attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Stores a step size for a property; no property shown here uses it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Stores an ordering priority for a field or property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// Stores a display name that can stand in for the member's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
