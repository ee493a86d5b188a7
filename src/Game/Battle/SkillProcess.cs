/*
 * Loads named skill definitions from a JSON text resource into three separate tables (anima
 * skills, gimmick skills and enchant effects), each held by its own static SkillMap. Setup parses
 * the top-level object and finishes synchronously, returning an observable of one Unit so callers
 * can chain it with other loading steps. AttackEndProc works on the shared data tree: CheckField
 * decides whether an attack may go on, and End drops the whole temporary attack subtree.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UniRx;

namespace Game.Battle
{
    /// <summary>
    /// スキルの処理マップ（名前から処理の定義）を読んでおく
    /// </summary>
    public class SkillMap
    {
        public Dictionary<string, JToken> Skills { get; private set; } = new Dictionary<string, JToken>();

        public IObservable<Unit> Setup(string mapName)
        {
            var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(mapName);
            // Setup replaces the dictionary instead of clearing it, so a second Setup discards
            // every earlier entry. If a property name repeats, the indexer assignment keeps the
            // last value.
            Skills = new Dictionary<string, JToken>();
            foreach (var p in JObject.Parse(asset.text).Properties())
            {
                Skills[p.Name] = p.Value;
            }
            // Observable.Return emits Unit.Default and completes at once, because the loading is
            // already done by the time anyone subscribes.
            return Observable.Return(Unit.Default);
        }
    }

    /// <summary>
    /// アニマ（場のカード）のスキル
    /// </summary>
    public static class SkillProcess
    {
        public static readonly SkillMap Map = new SkillMap();

        public static IObservable<Unit> Setup(string mapName)
        {
            return Map.Setup(mapName);
        }
    }

    /// <summary>
    /// ギミック（罠）のスキル
    /// </summary>
    public static class GimmickProcess
    {
        public static readonly SkillMap Map = new SkillMap();

        public static IObservable<Unit> Setup(string mapName)
        {
            return Map.Setup(mapName);
        }
    }

    /// <summary>
    /// 付与効果
    /// </summary>
    public static class EnchantProcess
    {
        public static readonly SkillMap Map = new SkillMap();

        public static IObservable<Unit> Setup(string mapName)
        {
            return Map.Setup(mapName);
        }
    }

    /// <summary>
    /// 攻撃を続けられるかの確認と、攻撃の後始末
    /// </summary>
    public static class AttackEndProc
    {
        /// <summary>
        /// 両者のライフが残り、攻撃するカードが（決まっていれば）まだその場にいる
        /// </summary>
        public static bool CheckField()
        {
            var manager = Core.Utility.Singleton<Core.Data.Manager>.Instance;
            foreach (GameEngine.ControllerType c in new[] { GameEngine.ControllerType.PlayerOne, GameEngine.ControllerType.PlayerTwo })
            {
                // A life of 0 or below on either side ends the attack. For example,
                // "PlayerTwo/Life" at 0 returns false before the attacker's position is looked at.
                if (manager.GetValue(c + "/Life").ValueToInteger() <= 0)
                {
                    return false;
                }
            }
            var pos = manager.GetValue("BattleTemp/AttackAnimaPos");
            // If no attack position is recorded, only the life check applies. Otherwise the object
            // now at the recorded slot must be the same object stored as BattleTemp/AttackAnima,
            // so a card that was removed or replaced fails the check.
            return pos == null || manager.GetObject(pos.ValueToString()) == manager.GetObject("BattleTemp/AttackAnima");
        }

        /// <summary>
        /// 攻撃の一時データを捨てる
        /// </summary>
        public static void End()
        {
            Core.Utility.Singleton<Core.Data.Manager>.Instance.RemoveObject("BattleTemp");
        }
    }
}
