// Billing front end (GC.purchaser): sells the locked chapters behind the Map's paywalls and
// keeps GC.ChaptersUnlocked in line with the store's record of bought products.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Game
{
    public class Purchaser : IStoreListener
    {
        // One product per offer: walls 1 and 2 sell chapter 2, wall 3 chapters 3-4, wall 4 chapters 5-6.
        static readonly string[] PRODUCTS = { "chapter2", "chapters3to4", "chapters5to6" };
        static readonly int[][] PRODUCTCHAPTERS = { new int[] { 2 }, new int[] { 3, 4 }, new int[] { 5, 6 } };

        private IStoreController controller;
        private IExtensionProvider extensions;
        private bool paywallopen = false;

        // Starts the store; its record of bought products unlocks their chapters (OnInitialized).
        public void Init()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string id in PRODUCTS)
                builder.AddProduct(id, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void ActivatePaywall(int wall, float delay)
        {
            GC.Instance.StartCoroutine(Paywall(wall, delay));
        }

        IEnumerator Paywall(int wall, float delay)
        {
            yield return new WaitForSeconds(delay);
            paywallopen = true;
            // The platform's purchase dialog stands for the offer.
            if (controller == null)
                ClosePaywall();
            else
                controller.InitiatePurchase(PRODUCTS[wall <= 2 ? 0 : wall - 2]);
        }

        public void RestorePurchases()
        {
            if (extensions != null)
                extensions.GetExtension<IAppleExtensions>().RestoreTransactions(OnRestored);
        }

        void OnRestored(bool success)
        {
            Debug.Log("Purchaser: restore " + (success ? "done" : "failed"));
        }

        void UnlockOwned()
        {
            bool changed = false;
            for (int i = 0; i < PRODUCTS.Length; i++)
            {
                Product p = controller.products.WithID(PRODUCTS[i]);
                if (p != null && p.hasReceipt)
                    changed |= Unlock(i);
            }
            if (changed)
            {
                GC.Instance.SaveGame();
                if (GC.Instance.MapInstance != null)
                    GC.Instance.MapInstance.UpdateLocks();
            }
        }

        bool Unlock(int product)
        {
            bool changed = false;
            foreach (int ch in PRODUCTCHAPTERS[product])
            {
                if (!GC.Instance.ChaptersUnlocked[ch])
                    changed = true;
                GC.Instance.ChaptersUnlocked[ch] = true;
            }
            return changed;
        }

        // Hands the Map back: locks redrawn, and after a paywall the Map waits for input again.
        void ClosePaywall()
        {
            Map map = GC.Instance.MapInstance;
            if (map != null)
            {
                map.UpdateLocks();
                if (paywallopen)
                    map.phase = 10;
            }
            paywallopen = false;
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            this.extensions = extensions;
            UnlockOwned();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Purchaser: store not available (" + error + ")");
        }

        // A paid purchase, or a bought product that a restore reports.
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            int product = Array.IndexOf(PRODUCTS, e.purchasedProduct.definition.id);
            if (product >= 0)
            {
                Unlock(product);
                GC.Instance.SaveGame();
            }
            ClosePaywall();
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchaser: purchase failed (" + failureReason + ")");
            ClosePaywall();
        }
    }
}
