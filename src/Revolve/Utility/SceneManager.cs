/*
 * Defines the scene names and the effect kinds used to describe a scene change.
 * SceneTransitionConfig bundles a target scene name, out, in and loading effect kinds, callbacks
 * run before and after loading, flags for waiting and asynchronous loading, and a wait interval. A
 * default-initialised config has null callbacks, both flags false, zero interval, and None for
 * every effect kind.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

using Revolve.Lib.Audio;

namespace Revolve.Utility
{
    /// <summary>
    /// Members take values from Init = 0 in declaration order, so inserting one in the middle
    /// renumbers every later member.
    /// </summary>
    public enum SceneNameEnum
    {
        Init,
        Title,
        Login,
        Mypage,
        Battle,
        Adv,
        WebTool,
        AdvDebug,
        SocketIODebug,
        MultiDebug,
        IAPDemo
    }


    // シーン遷移の設定情報
    public struct SceneTransitionConfig
    {
        // 次のシーン名
        public string SceneName;

        // 遷移前のシーンアウトのタイプ
        public TransitionType outTransitionType;

        // 遷移後のシーンインのタイプ
        public TransitionType inTransitionType;

        // ローディング演出のタイプ
        public TransitionWaitType waitTransitionType;

        // シーン読み込み前に行いたい処理
        public System.Action PreLoadSceneFunc;

        // シーン読み込み後に行いたい処理
        public System.Action EndLoadSceneFunc;

        // ローディングを待つかどうか
        public bool LoadingWait;

        // 非同期処理でシーン読み込みを行うかどうか
        public bool AsyncLoad;

        // ローディングの表示待ち時間
        public float Interval;
    }


    // シーンイン/アウト時の演出タイプ
    public enum TransitionType
    {
        /// <summary>
        /// None is value 0, so a zero-initialised config falls back to no effect.
        /// </summary>
        None,       // 演出なし
        BlackFade,  // 黒いフェード
        WhiteFade,  // 白いフェード
        Radial,     // Radial演出
        Progress,   // プログレスバー演出
    }


    // ローディング演出のタイプ
    public enum TransitionWaitType
    {
        /// <summary>
        /// Value 0 here too, making no loading effect the default.
        /// </summary>
        None,           // 演出なし
        Progress,       // プログレスバー表示のみ
        Tips,           // Tips表示のみ
        TipsProgress,   // Tips・プログレス演出
        ImageProgress,  // 画像表示・プログレス演出
    }
}
