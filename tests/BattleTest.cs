using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Data;
using Core.Utility;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
using SQLiteTool;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle scene: a battle against the CPU on this machine, through the engine's process map.</summary>
    public class BattleTest : GameTest
    {
        public BattleTest() { SQLiteStartUp.SetUpDb(); }

        static Manager Data { get { return Singleton<Manager>.Instance; } }

        static void WaitFor(Func<bool> condition, float seconds = 20)
        {
            Assert.True(Host.RunUntil(condition, seconds), Host.Show());
        }

        static void WaitMyTurn()
        {
            WaitFor(() => UIController.Instance != null && UIController.Instance.IsTurnWait);
        }

        [Fact]
        public void ATestBattleStartsWithTwoDecksAndReachesTheFirstTurn()
        {
            Host.Start("Battle");
            WaitMyTurn();
            Assert.Equal(BattleDataContainer.BattleModeEnum.Single, GameEngine.Instance.BattleData.BattleMode);
            Assert.Equal(19, Data.GetObject("PlayerOne/Library").ObjectCount);
            Assert.Equal(1, Data.GetObject("PlayerOne/Hand").ObjectCount);
            Assert.Equal(20, Data.GetObject("PlayerTwo/Library").ObjectCount);
            Assert.Equal(8000, Data.GetValue("PlayerOne/Life").ValueToInteger());
            Assert.Equal(40, Data.GetObject("Game/Card").ObjectCount);
            Assert.Contains("1", Host.Show("Canvas/Turn/TurnCount"));
        }
    }
}
