using UnityEngine;
using System.Collections.Generic;

using Airport2015.Gameplay;

namespace Airport2015.API {
    // The game's front to the analytics (Flurry), social (Facebook) and store (in-app billing) services.
    public class Manager : MonoBehaviour {
        public World world;

        // Flurry is a mobile service: null on PC.
        public FlurryManager flurryManager;
        public FacebookManager facebookManager;
        public AndroidIAP androidIAP;

        // The store's ids of the three coin packs the coin shop sells; the store's inventory answer brings their prices (empty until then).
        public List<string> productNames;
        public List<string> productPrices;

        public void Init() {
            this.productNames = new List<string>() { "coins_pack1", "coins_pack2", "coins_pack3" };
            this.productPrices = new List<string>() { string.Empty, string.Empty, string.Empty };

            if(this.world.platform == Platform.Mobile) {
                this.flurryManager = new FlurryManager();
            }

            this.facebookManager = new FacebookManager();

            this.androidIAP = new AndroidIAP();
            this.androidIAP.queryInventorySucceededEvent += OnQueryInventorySucceeded;
            this.androidIAP.purchaseFailedEvent += OnPurchaseFailed;
        }

        public void buyProduct(string _name) {
            Debug.Log("buyProduct (" + _name + ")");
            this.androidIAP.purchaseProduct(_name);
        }

        private void OnQueryInventorySucceeded(Dictionary<string, string> _products) {
            // An empty answer keeps the default ids and blank prices instead of wiping them.
            if(_products.Count == 0) return;

            // Names are rebuilt in the order the store returns them. A price is written to the
            // slot matching its name's position, and only while a slot exists.
            this.productNames.Clear();
            foreach(KeyValuePair<string, string> product in _products) {
                // With more than three products, every name is added but prices past the third are
                // dropped, so productNames can outgrow productPrices.
                if(this.productNames.Count < this.productPrices.Count) {
                    this.productPrices[this.productNames.Count] = product.Value;
                }
                this.productNames.Add(product.Key);
            }

            // The price box refreshes only if it is open.
            if(this.world.uiManager.iapBox != null) {
                this.world.uiManager.iapBox.UpdatePrice();
            }
        }

        private void OnPurchaseFailed(string _name, string _error) {
            Debug.Log("Purchase failed (" + _name + "): " + _error);
        }
    }
}
