/*
 * Registers one non-consumable and five consumable products with Unity IAP in Awake. The store
 * calls OnInitialized, which keeps the controller and tells the menu that purchases can begin.
 * Each Buy method passes a product id to the stored controller, and the store answers later
 * through ProcessPurchase or OnPurchaseFailed. Restoring goes through the Apple extension.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace ZombDrive
{
    /// <summary>
    /// Billing for the shop through Unity IAP. A purchase the store confirms is credited and saved;
    /// a failed one, or a failed restore, shows the payment-declined panel.
    /// </summary>
    public class IAPManager : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// These ids must match the store listing, and each of the five packs must keep its amount
        /// after the last underscore, because ProcessPurchase parses it from there.
        /// </summary>
        public static string productDoubleZombBucks = "double_zomb_bucks";
        public static string productZombBucks20000 = "zomb_bucks_20000";
        public static string productZombBucks50000 = "zomb_bucks_50000";
        public static string productZombBucks150000 = "zomb_bucks_150000";
        public static string productZombBucks400000 = "zomb_bucks_400000";
        public static string productZombBucks1000000 = "zomb_bucks_1000000";

        public MainMenuUIController mainMenuUIController;

        /// <summary>
        /// Null until OnInitialized runs, so buying or restoring requires purchasesInitialized to
        /// be set first.
        /// </summary>
        private IStoreController storeController;
        private IExtensionProvider storeExtensionProvider;

        void Awake()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(productDoubleZombBucks, ProductType.NonConsumable);
            builder.AddProduct(productZombBucks20000, ProductType.Consumable);
            builder.AddProduct(productZombBucks50000, ProductType.Consumable);
            builder.AddProduct(productZombBucks150000, ProductType.Consumable);
            builder.AddProduct(productZombBucks400000, ProductType.Consumable);
            builder.AddProduct(productZombBucks1000000, ProductType.Consumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            storeExtensionProvider = extensions;
            mainMenuUIController.purchasesInitialized = true;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Purchasing failed to initialize: " + error);
        }

        public void BuyDoubleZombBucks() { BuyProductID(productDoubleZombBucks); }
        public void BuyZombBucks20000() { BuyProductID(productZombBucks20000); }
        public void BuyZombBucks50000() { BuyProductID(productZombBucks50000); }
        public void BuyZombBucks150000() { BuyProductID(productZombBucks150000); }
        public void BuyZombBucks400000() { BuyProductID(productZombBucks400000); }
        public void BuyZombBucks1000000() { BuyProductID(productZombBucks1000000); }

        void BuyProductID(string productId)
        {
            storeController.InitiatePurchase(storeController.products.WithID(productId));
        }

        public void RestorePurchases()
        {
            // The callback's bool reports whether the restore succeeded; only a failure shows a
            // panel, and restored products arrive through ProcessPurchase.
            storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
                if (!result)
                {
                    mainMenuUIController.paymentDeclinedPanel.SetActive(true);
                }
            });
        }

        /// <summary>
        /// Double zomb bucks doubles every later run's money; a zomb bucks pack adds the amount at the
        /// end of its id.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            string productId = args.purchasedProduct.definition.id;

            if (productId == productDoubleZombBucks)
            {
                GameController.instance.doubleZombBucksOn = true;
            }
            else
            {
                // Example: in zomb_bucks_150000 the last underscore comes just before 150000, so
                // 150000 is added.
                GameController.instance.zombBucks += Convert.ToInt32(productId.Substring(productId.LastIndexOf('_') + 1));
            }

            // The game is saved before returning Complete, which tells Unity IAP the product has
            // been delivered and need not be sent again.
            GameController.instance.SaveGame();
            mainMenuUIController.SetMoneyCountText();
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
            mainMenuUIController.paymentDeclinedPanel.SetActive(true);
        }
    }
}
