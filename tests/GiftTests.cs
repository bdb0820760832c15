/*
 * Tests gifts and daily rewards with the game server running on a free loopback port, since login
 * goes through it. ReadyGift logs in, sets nextGiftReceiveDate a second into the past so the gift
 * is due, and opens the gift panel; the tests then collect or double it. Time writes dates in the
 * form nextGiftReceiveDate and lastRewardReceivedDate hold.
 */
using System;
using Xunit;

namespace ZombDrive.Tests
{
    public class GiftTests
    {
        /// <summary>
        /// Local time, to the second.
        /// </summary>
        static string Time(DateTime time) { return time.ToString("yyyy-MM-dd HH:mm:ss"); }

        /// <summary>A logged-in player with a gift due: the button turns READY, and the gift's 500 are collected.</summary>
        static Game ReadyGift()
        {
            Game game = new Game(withServer: true);
            game.ToMenu(zombBucks: 100);
            game.Do("tap ZombookButton", "tap LoginButton", "wait 0.5", "tap FBPanel/CloseButton", "wait 1.2");
            // Right after login the button counts down, as in "12m 5s".
            Assert.Matches("^[0-9]+m [0-9]+s$", game.Text("GiftButton/TimerText"));
            // One second in the past, so the next refresh within 1.2 seconds marks the gift ready.
            game.Controller.nextGiftReceiveDate = Time(DateTime.Now.AddSeconds(-1));
            game.Do("wait 1.2");
            Assert.Contains(game.Text("GiftButton/TimerText"), new[] { "READY", "COLLECT" });
            Assert.True(game.Find("GiftButton/Image").GetComponent<VibrateElement>().enabled);
            game.Do("tap GiftButton", "wait 0.2");
            Assert.Equal("500", game.Text("GiftPanel/Image/Text"));
            // Opening the gift moves the next date about giftTimeIfNotDoubled minutes ahead; the
            // bound allows one minute of slack.
            Assert.True(DateTime.Parse(game.Controller.nextGiftReceiveDate) > DateTime.Now.AddMinutes(game.Controller.giftTimeIfNotDoubled - 1));
            return game;
        }

        [Fact]
        public void ReadyGiftIsCollected()
        {
            using (Game game = ReadyGift())
            {
                game.Do("tap GiftPanel/CollectButton");
                // 100 at the start plus the gift's 500.
                Assert.Equal(600, game.Controller.zombBucks);
                Assert.Equal(1, game.Controller.giftsReceived);
                Assert.Null(game.Find("GiftPanel"));
            }
        }

        /// <summary>Each watched ad doubles the gift, twice at most.</summary>
        [Fact]
        public void GiftIsDoubledTwiceByAds()
        {
            using (Game game = ReadyGift())
            {
                // Each ad doubles the gift: 500 to 1000, then 2000; collecting gives 100 + 2000 =
                // 2100.
                game.Do("tap ActionButton", "wait 0.2");
                Assert.Equal("1000", game.Text("GiftDoubledPanel/Image/Text"));
                game.Do("tap DoubleAgainButton", "wait 0.2");
                Assert.Equal("2000", game.Text("GiftDoubledAgainPanel/Image/Text"));
                game.Do("tap GiftDoubledAgainPanel/CollectButton");
                Assert.Equal(2100, game.Controller.zombBucks);
            }
        }

        /// <summary>Before its time the gift asks to come back later; without a login it asks to log in.</summary>
        [Fact]
        public void EarlyOrLoggedOutTapShowsAMessage()
        {
            using (Game game = new Game(withServer: true))
            {
                game.ToMenu();
                // Without a login the notLoggedInError message appears.
                game.Do("tap GiftButton");
                Assert.Equal(game.Controller.notLoggedInError, game.Text("MessagePanel/MessageText"));
                // After login the gift is not yet due, so only the come-back message shows.
                game.Do("tap OkButton", "tap ZombookButton", "tap LoginButton", "wait 0.5", "tap FBPanel/CloseButton", "tap GiftButton");
                Assert.Equal("Gift will be ready soon, come back later!", game.Text("MessagePanel/MessageText"));
                Assert.Null(game.Find("GiftPanel"));
            }
        }

        /// <summary>The daily reward's streak goes on the next day and starts again after a gap; a second tap pays nothing more.</summary>
        [Theory]
        [InlineData(1, 4, 2000)]
        [InlineData(3, 1, 100)]
        public void DailyRewardDayFollowsTheStreak(int daysSinceLastReward, int day, int amount)
        {
            using (Game game = new Game(withServer: true))
            {
                // Restarts before the reward fields are set, so they hold when the intro leads to
                // the menu.
                game.Start();
                game.Controller.lastRewardReceived = 3;
                // With (1, 4, 2000) the last reward was yesterday, so the streak goes on from day
                // 3 to day 4; with (3, 1, 100) a three-day gap starts it again at day 1.
                game.Controller.lastRewardReceivedDate = Time(DateTime.Now.AddDays(-daysSinceLastReward));
                game.ToMenu();
                game.Do("tap ZombookButton", "tap LoginButton", "wait 0.5");
                Assert.Equal(amount.ToString(), game.Text("Day" + day + "On/PriceText"));
                // A day other than the current one shows as off: day 2 when day 1 is current, day
                // 1 otherwise.
                Assert.NotNull(game.Find("Day" + (day == 1 ? 2 : 1) + "Off"));
                // Tapped twice before the server's time comes back: one reward only.
                game.Do("tap ReceiveButton", "tap ReceiveButton", "wait 0.2");
                Assert.Equal(amount, game.Controller.zombBucks);
                Assert.Equal(day, game.Controller.lastRewardReceived);
                Assert.NotNull(game.Find("DailyRewardReceivedPanel"));
                // The received panel closes by itself within 1.2 seconds.
                game.Do("wait 1.2");
                Assert.Null(game.Find("DailyRewardReceivedPanel"));
            }
        }
    }
}
