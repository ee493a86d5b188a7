/*
 * Checks values read from the master database that the constructor sets up: message and title
 * lookups with their fallback, card order for every sort option, and the daily border-time check.
 * CardModel.CurrentSortOption is static and the sort test changes it, so Dispose resets it to
 * eNone before the base cleanup runs, and later tests don't inherit ePower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Revolve.DbModels;
using Revolve.DbModels.Abstract;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;
using SQLiteTool;
using Xunit;

namespace Game.Tests
{
    public class MasterDataTest : GameTest
    {
        public MasterDataTest() { SQLiteStartUp.SetUpDb(); }

        public override void Dispose()
        {
            CardModel.CurrentSortOption = CardModel.SortOption.eNone;
            base.Dispose();
        }

        [Fact]
        public void MessagesComeFromTheRowOrTheDefault()
        {
            Assert.Equal("素材が足りません。", R_M.Msg("2_3_1"));
            Assert.Equal("引継ぎコード", R_M.Title("6_8_1_2"));
            // An id with no row returns the supplied default, and Title with no default returns
            // the empty string.
            Assert.Equal("なし", R_M.Msg("9_9_9", "なし"));
            Assert.Equal("", R_M.Title("9_9_9"));
        }

        [Fact]
        public void CardsSortByEachOption()
        {
            // Each option maps a card to a key that must be ascending in the returned order. The
            // key is the option's field times 1000, negated for the descending power and rarity,
            // plus SortId as a tiebreak. For example, Power 3 with SortId 7 gives -2993, which
            // comes before Power 2 with SortId 7 at -1993.
            var checks = new Dictionary<CardModel.SortOption, Func<CardModelData, int>>
            {
                { CardModel.SortOption.eNone, d => d.SortId },
                { CardModel.SortOption.eHavingNum, d => d.SortId },
                { CardModel.SortOption.eCost, d => d.Level * 1000 + d.SortId },
                { CardModel.SortOption.ePower, d => -d.Power * 1000 + d.SortId },
                { CardModel.SortOption.eElement, d => d.Element * 1000 + d.SortId },
                { CardModel.SortOption.eRarity, d => -d.RarityId * 1000 + d.SortId },
            };
            foreach (var check in checks)
            {
                // With false all 24 cards are returned, while the true call further down leaves
                // out card_024.
                var keys = CardModel.GetAllModel(false, check.Key).Select(x => check.Value(x.ModelData)).ToList();
                Assert.Equal(24, keys.Count);
                Assert.Equal(keys.OrderBy(x => x), keys);
            }
            Assert.DoesNotContain(CardModel.GetAllModel(true, CardModel.SortOption.eNone), x => x.ModelData.CardId == "card_024");

            // Sort is passed eNone while CurrentSortOption is ePower, and the asserted order
            // differs from the input order card_001, card_018, card_010.
            CardModel.CurrentSortOption = CardModel.SortOption.ePower;
            var sorted = CardModel.Sort(new[] { "card_001", "card_018", "card_010" }.Select(CardModel.GetCardModel).ToList(), CardModel.SortOption.eNone);
            Assert.Equal(new[] { "card_018", "card_001", "card_010" }, sorted.Select(x => x.ModelData.CardId));

            var userCards = new[] { ("card_001", 1), ("card_002", 3), ("card_003", 2) }
                .Select(x => new UserCardModelData { CardId = x.Item1, Num = x.Item2 }.ToModel<UserCardModel, UserCardModelData>()).ToList();
            // For user cards, eHavingNum orders by owned count, highest first: 3, 2, 1.
            var byNum = UserCardModel.Sort(userCards, CardModel.SortOption.eHavingNum);
            Assert.Equal(new[] { 3, 2, 1 }, byNum.Select(x => x.ModelData.Num));
        }

        [Fact]
        public void BorderDayShiftsByTheBorderHourAcrossAYearEnd()
        {
            var now = DateTime.Now;
            // The latest 04:00 at or before now: taking the date four hours back makes 02:00 on a
            // day map to 04:00 of the previous day.
            var borderStart = now.AddHours(-4).Date.AddHours(4);
            Assert.False(TimeHelper.CheckBorderTimeOver(borderStart.AddMinutes(-1)));
            Assert.True(TimeHelper.CheckBorderTimeOver(borderStart.AddMinutes(1)));
            // Times in the next year count as over the border, and a late-evening time in the
            // previous year does not.
            Assert.True(TimeHelper.CheckBorderTimeOver(new DateTime(now.Year + 1, 1, 1, 5, 0, 0)));
            Assert.False(TimeHelper.CheckBorderTimeOver(new DateTime(now.Year - 1, 12, 31, 23, 0, 0)));
        }
    }
}
