/*
 * Checks TimeConverter's text forms of elapsed and remaining time, its date format, and how its
 * string parsing falls back.
 */
using System;
using Revolve.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TimeConverterTest : GameTest
    {
        [Fact]
        public void ElapsedAndRemainingTexts()
        {
            var now = DateTime.Now;
            // Elapsed times go into buckets: 30 minutes reads within 1 hour, 2.5 hours within 3
            // hours, 1.5 days within 2 days, and 10 days past the 7-day limit.
            Assert.Equal("1時間以内", TimeConverter.GetDistTimeToString(now.AddMinutes(-30)));
            Assert.Equal("3時間以内", TimeConverter.GetDistTimeToString(now.AddHours(-2.5)));
            Assert.Equal("2日以内", TimeConverter.GetDistTimeToString(now.AddDays(-1.5)));
            Assert.Equal("7日以上", TimeConverter.GetDistTimeToString(now.AddDays(-10)));
            // The extra minute covers the time that passes before the call; 47 hours still reads
            // as 1 day.
            Assert.Equal("あと 2時間", TimeConverter.GetRemainingTime(now.AddHours(2).AddMinutes(1)));
            Assert.Equal("あと 1日", TimeConverter.GetRemainingTime(now.AddHours(47)));
            Assert.Equal("2020/01/02 03:04", TimeConverter.GetDateToStringDefault(new DateTime(2020, 1, 2, 3, 4, 5)));
        }

        [Fact]
        public void AStringThatDoesNotParseGivesTheDefaultAndLogsAnError()
        {
            string logged = null;
            Action<LogType, string> onLog = (type, text) => { if (type == LogType.Error) logged = text; };
            // The handler keeps the last error text and is removed in finally, so it does not
            // outlive the test.
            Debug.Logged += onLog;
            try
            {
                // With false as the second argument, an unparsable string gives DateTime.MaxValue,
                // and the logged error names the input.
                Assert.Equal(DateTime.MaxValue, TimeConverter.StringToDateTime("not a time", false));
                Assert.Contains("not a time", logged);
                Assert.Equal(DateTime.MinValue, TimeConverter.StringToDateTime(""));
                Assert.Equal(new DateTime(2021, 5, 6, 7, 8, 0), TimeConverter.StringToDateTime("2021/05/06 07:08"));
            }
            finally { Debug.Logged -= onLog; }
        }
    }
}
