// Stand-in for the Android in-app billing plugin behind API.Manager.androidIAP: a store with no products; every purchase is answered unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidIAP {
  // The store's answer to queryInventory: product id -> price.
  public event Action<Dictionary<string, string>> queryInventorySucceededEvent;
  // The store's answer to purchaseProduct when nothing was paid: product id, reason.
  public event Action<string, string> purchaseFailedEvent;

  public void queryInventory () {
    Debug.Log ("AndroidIAP: queryInventory (no products)");
    if (queryInventorySucceededEvent != null) {
      queryInventorySucceededEvent (new Dictionary<string, string> ());
    }
  }

  public void purchaseProduct (string productId) {
    Debug.Log ("AndroidIAP: purchase " + productId + " not paid");
    if (purchaseFailedEvent != null) {
      purchaseFailedEvent (productId, "unpaid");
    }
  }
}
