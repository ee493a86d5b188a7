/*
 * Plays the turn-start effect. At Start, the prefabs for both sides' effects begin loading in the
 * background, and each StartTurn state runs Setup. Setup plays a sound, picks the side's prefab
 * and a portrait texture by that side's battle priority, then starts a coroutine. The coroutine
 * waits for the prefab, spawns it and swaps in the portrait, plus a countdown telop when a turn
 * limit or speed-clear target is near. Once the spawned object is gone, it tells the UI controller
 * to continue.
 */
using System;
using System.Collections;
using Assets;
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using static Revolve.Utility.Resource.AssetBundleHelper;
using UniRx;
using Core.Data.BaseData;
using UnityEngine;
using SPFX;

public class TurnHexController : MonoBehaviour
{
    /// <summary>
    /// ターン演出の表示パターン
    /// </summary>
    public enum TurnTelopType
    {
        None = 0,
        /// <summary>
        /// 規定ターンクリア
        /// </summary>
        Speed,
        /// <summary>
        /// ターン制限あり
        /// </summary>
        Limit
    }

    /// <summary>
    /// 制限ターンの演出表示を開始するターン数
    /// </summary>
    private const int LimitTurnShowCount = 3;

    /// <summary>
    /// 規定ターンの演出表示を開始するターン数
    /// </summary>
    private const int SpeedClearShowCount = 5;

    /// <summary>
    /// Set asynchronously by the load coroutines in Start and null until loading finishes.
    /// </summary>
    private GameObject mineTurnPrefab;
    private GameObject opTurnPrefab;
    /// <summary>
    /// The wait loop reads this flag so it can re-fetch the right side's prefab once that prefab
    /// loads.
    /// </summary>
    private bool isMineTurn;

    private void Start()
    {
        // ターン開始アニメ
        var uiController = UIController.Instance;

        uiController.StateProcessAsObservable
            .Where(x => x.Key == "StartTurn")
            .Select(x => x.Jco)
            .TakeUntilDestroy(gameObject)
            .Subscribe(x => { Setup(x); })
            .AddTo(this);

        // The loader's callback becomes an observable value, and the subscriber stores the loaded
        // prefab.
        Observable.FromCoroutine<GameObject>(
            (observer) => Effect.LoadSpfxEffect("telop_turn_your", o => observer.OnNext(o)))
            .TakeUntilDestroy(gameObject)
            .Subscribe(x => { mineTurnPrefab = x; });

        Observable.FromCoroutine<GameObject>(
            (observer) => Effect.LoadSpfxEffect("telop_turn_enemy", o => observer.OnNext(o)))
            .TakeUntilDestroy(gameObject)
            .Subscribe(x => { opTurnPrefab = x; });

    }

    // ターン開始演出をセットアップして表示する
    private void Setup(JSONCommunicateObject jco)
    {
        Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_12);
        string strplayer = jco.GetValue("Player");
        var player = GameEngine.Instance.GetControllerType(strplayer);
        bool isMine = player == GameEngine.Instance.GetControllerType("Mine");

        // The prefab may still be null; the coroutine waits until the one for this side is loaded.
        isMineTurn = isMine;
        var prefab = isMine ? mineTurnPrefab : opTurnPrefab;

        Texture2D texutre = null;
        var priority = isMine ? GameEngine.Instance.LastMineBattlePriorityEnum : GameEngine.Instance.LastOpBattlePriorityEnum;

        // For any priority not listed, the texture stays null and null is passed on to
        // SwapTexture.
        switch (priority)
        {
            case GameEngine.BattlePriorityEnum.Equal:
                texutre = ImagePool.Instance.GetSprite(string.Format("{0}/1", player)).texture;
                break;
            case GameEngine.BattlePriorityEnum.Inferiority:
                texutre = ImagePool.Instance.GetSprite(string.Format("{0}/disfavour", player)).texture;
                break;
            case GameEngine.BattlePriorityEnum.Superiority:
                texutre = ImagePool.Instance.GetSprite(string.Format("{0}/convenient", player)).texture;
                break;
        }

        Observable.FromCoroutine<Unit>((observer) => ShowTurnChagneAnim(prefab, texutre, observer))
            .Subscribe(_ =>
                {
                },
                () =>
                {
                    // 終了
                    Assets.Revolve.Scripts.Battle.View.UIController.Instance.SendContinue();
                });
        
    }
    
    // spfxを表示
    private IEnumerator ShowTurnChagneAnim(GameObject prefab, Texture playerTexture,IObserver<Unit> observer)
    {
        // The prefab argument was captured when Setup ran; each frame it is re-read from the field
        // until loading completes.
        while (prefab == null)
        {
            yield return 0;
            prefab = isMineTurn ? mineTurnPrefab : opTurnPrefab;
        }
        GameObject gmObj = GameObject.Instantiate(prefab);

        gmObj.transform.position = Vector3.zero;
        gmObj.transform.localScale = Vector3.one;
        gmObj.transform.rotation = Quaternion.identity;

        SPFXInstance spfx = gmObj.GetComponent<SPFXInstance>();
        spfx.SwapTexture("partner_001_001_001_bl", playerTexture);

        Core.Data.Object game = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject("Game");
        int turn = game.GetValue("TurnCount").ValueToInteger();
        TurnTelopType telopType = TurnTelopType.None;
        int telopValue = 0;
        // A non-zero LimitTurn takes precedence; SpeedClearTurn is checked only when LimitTurn is
        // zero.
        if (GameEngine.Instance.BattleData.LimitTurn != 0)
        {
            // This gives the remaining turns: LimitTurn 10 at turn 8 gives 2, which is within
            // LimitTurnShowCount of 3, so the Limit telop shows 2. Abs makes a negative limit
            // count the same as its positive value.
            int turnValue = Mathf.Abs(GameEngine.Instance.BattleData.LimitTurn) - turn;
            if (turnValue <= LimitTurnShowCount && turnValue >= 0)
            {
                telopType = TurnTelopType.Limit;
                telopValue = turnValue;
            }
        }
        else if (GameEngine.Instance.BattleData.SpeedClearTurn != 0)
        {
            // For example, SpeedClearTurn 12 at turn 7 gives 5, the highest value that still
            // shows, while turn 13 gives -1 and shows nothing.
            int turnValue = GameEngine.Instance.BattleData.SpeedClearTurn - turn;
            if (turnValue <= SpeedClearShowCount && turnValue >= 0)
            {
                telopType = TurnTelopType.Speed;
                telopValue = turnValue;
            }
        }
        switch (telopType)
        {
            case TurnTelopType.Limit:
                spfx.SwapTexture("btl_telop_turn_limit_00", UIController.Instance.TelopLimitTexture);
                // telopValue indexes TurnTelopTextures directly, ranging from 0 to 3 for Limit and
                // 0 to 5 for Speed.
                spfx.SwapTexture("btl_telop_turn_num_09_00", UIController.Instance.TurnTelopTextures[telopValue]);
                break;
            case TurnTelopType.Speed:
                spfx.SwapTexture("btl_telop_turn_limit_00", UIController.Instance.TelopSpeedTexture);
                spfx.SwapTexture("btl_telop_turn_num_09_00", UIController.Instance.TurnTelopTextures[telopValue]);
                break;
        }

        spfx.Load();
        spfx.Play();
        spfx.IsAutoRelease = true;

        // Trigger 2 is kicked only when no telop applies.
        if (telopType == TurnTelopType.None)
            spfx.KickTrigger(2);

        // The loop ends only once gmObj is destroyed, because Unity's null check then reports it
        // as null.
        while (gmObj != null)
        {
            yield return 0;
        }

        // Completing the observer is what lets Setup's subscriber send SendContinue.
        observer.OnNext(Unit.Default);
        observer.OnCompleted();
    }
}
