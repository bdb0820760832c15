/*
 * Checks the money shop, sale panel, ad reward and pay menu against the purchase outcomes the game
 * reports. Purchases are declined unless UnityPurchasing.approveNextPurchase is set first, and the
 * withServer flag decides whether server-backed features such as sale items and ad rewards answer.
 * Credited amounts are checked both on Controller and in the file returned by SaveFile, so a
 * change must keep the in-memory and saved values in step.
 */
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace ZombDrive.Tests
{
    public class ShopTests
    {
        /// <summary>Billing declines every purchase: the declined panel shows and nothing is credited.</summary>
        [Fact]
        public void ShopPurchaseIsDeclinedAndNothingCredited()
        {
            using (Game game = new Game())
            {
                game.ToMenu(zombBucks: 100);
                game.Do("tap MoneyShopButton", "tap ZombBucks20000Button");
                Assert.NotNull(game.Find("PaymentDeclinedPanel"));
                Assert.Equal(100, game.Controller.zombBucks);
                // Restoring purchases is declined the same way, and it turns nothing on.
                game.Do("tap PaymentDeclinedPanel/CloseButton", "tap RestorePurchasesButton");
                Assert.NotNull(game.Find("PaymentDeclinedPanel"));
                Assert.False(game.Controller.doubleZombBucksOn);
            }
        }

        /// <summary>A purchase the store confirms credits its pack, or turns double zomb bucks on, and saves.</summary>
        [Fact]
        public void ConfirmedPurchaseIsCreditedAndSaved()
        {
            using (Game game = new Game())
            {
                game.ToMenu(zombBucks: 100);
                // Set before each purchase meant to succeed; the declined test never sets it.
                UnityPurchasing.approveNextPurchase = true;
                game.Do("tap MoneyShopButton", "tap ZombBucks50000Button");
                // 100 to start plus the 50000 pack gives 50100.
                Assert.Equal(50100, game.Controller.zombBucks);
                // The save file holds the number as a long, so an int 50100 would not equal the
                // boxed value.
                Assert.Equal(50100L, game.SaveFile()["zombBucks"]);
                UnityPurchasing.approveNextPurchase = true;
                game.Do("tap DoubleZombBucksButton");
                Assert.True((bool)game.SaveFile()["doubleZombBucksOn"]);
                Assert.Null(game.Find("PaymentDeclinedPanel"));
            }
        }

        [Fact]
        public void SalePanelListsTheServersItems()
        {
            using (Game game = new Game(withServer: true))
            {
                game.ToMenu();
                game.Do("tap SaleButton", "wait 0.2");
                // With the server running, the grid holds two sale items, and the panel checked
                // shows a 50000 pack at 1.99 $ with the money sprite.
                Assert.Equal(2, game.Find("SaleItemsGrid").transform.childCount);
                Assert.Equal("x50000", game.Text("SaleItemPanel(Clone)/CoutText"));
                Assert.Equal("1.99 $", game.Text("SaleItemPanel(Clone)/PriceText"));
                Assert.Equal("MoneySprite", game.Find("SaleItemPanel(Clone)/ItemImage").GetComponent<Image>().sprite.name);
            }
        }

        /// <summary>A watched ad gives 750 zomb bucks; offline the network message shows instead.</summary>
        [Fact]
        public void FreeZombBucksAfterAnAd()
        {
            using (Game game = new Game(withServer: true))
            {
                game.ToMenu(zombBucks: 50);
                game.Do("tap FreeZombBucksButton", "wait 0.2");
                // 50 plus the 750 ad reward gives 800, both in memory and in the save.
                Assert.Equal(800, game.Controller.zombBucks);
                Assert.Equal(800L, game.SaveFile()["zombBucks"]);
            }
            // Without a server the ad reward fails: the balance stays 50 and the network error
            // message shows.
            using (Game game = new Game())
            {
                game.ToMenu(zombBucks: 50);
                game.Do("tap FreeZombBucksButton", "wait 0.2");
                Assert.Equal(50, game.Controller.zombBucks);
                Assert.Equal(game.Controller.adRewardNetworkErrorMessage, game.Text("MessagePanel/MessageText"));
            }
        }

        /// <summary>The Facebook pay menu sends the typed product and shows the answer: cancelled, unpaid.</summary>
        [Fact]
        public void FacebookPayIsAnsweredCancelled()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                // The typed product comes back inside the answer as JSON, which is why
                // LastResponse is searched for it.
                game.Do("type FacebookPayMenu/Product coins", "tap FacebookPayMenu/Call Pay");
                Assert.StartsWith("Cancelled", game.Text("FacebookPayMenu/LastResponse"));
                Assert.Contains("\"product\":\"coins\"", game.Text("FacebookPayMenu/LastResponse"));
                Assert.Contains("unpaid", game.Text("FacebookPayMenu/LastResponse"));
            }
        }
    }
}
