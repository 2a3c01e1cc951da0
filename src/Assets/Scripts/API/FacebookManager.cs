using UnityEngine;

using Airport2015.Gameplay.Dynamic;

using XmlManager = Airport2015.Data.XML.Manager;

namespace Airport2015.API {
    // Sign-in and sharing through the Facebook SDK (FB).
    public class FacebookManager {
        // _publish: ask for the permission to post (sharing), else only to sign in.
        public void FacebookLogin(bool _publish) {
            FB.Login(_publish ? "publish_actions" : "public_profile", OnLoginComplete);
        }

        public void FacebookLogout() {
            FB.Logout();
        }

        // Posts the vehicle just unlocked.
        public void FacebookFeedDialog(Vehicle.Type _vehicleType) {
            // Both texts use localization keys built from the enum name. For example, Refuel reads
            // "UnlockVehicle_Refuel_Name" and "UnlockVehicle_Refuel_Description".
            FB.Feed(
                XmlManager.Global.localization["UnlockVehicle_" + _vehicleType.ToString() + "_Name"],
                XmlManager.Global.localization["UnlockVehicle_" + _vehicleType.ToString() + "_Description"],
                OnFeedComplete);
        }

        /// <summary>
        /// The outcome is only logged; sign-in state is not stored here.
        /// </summary>
        private void OnLoginComplete(bool _loggedIn) {
            Debug.Log("FacebookLogin (" + (_loggedIn ? "signed in" : "not signed in") + ")");
        }

        private void OnFeedComplete(bool _posted) {
            Debug.Log("FacebookFeedDialog (" + (_posted ? "posted" : "not posted") + ")");
        }
    }
}
