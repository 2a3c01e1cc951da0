/*
 * A button that flips between Up and Down on each press inside its rectangle, then tells
 * callbackObj through OnToggleUp or OnToggleDown, passing its label. OnDown simply forwards to
 * OnUp, so the same press test runs in either state. The status setter only stores and logs the
 * new value.
 */
namespace Airport2015.Gameplay.UI
{
    using UnityEngine;

    public class Toggle : Button
    {
        #region Accessors

        public override Status status
        {
            get
            {
                return _status;
            }
            set
            {
                // Writing the same status again returns without logging.
                if (value == _status)
                    // Return if the status is same.
                    return;

                _status = value;
                switch (value)
                {
                    #region Up

                    case Status.Up:
                        Debug.Log("Status.Up (" + name + ")");

                        // Do Nothing.
                        break;

                    #endregion

                    #region Down

                    case Status.Down:
                        Debug.Log("Status.Down (" + name + ")");

                        // Do Nothing.
                        break;

                    #endregion
                }
            }
        }

        #endregion

        #region Callbacks

        protected override void OnUp()
        {
            Rect r = Rect.MinMaxRect(left, top, right, bottom);
            r = MultipleScreens.Rescale(r);

            // Stays (-1, -1) when no press began this frame or the platform is neither PC nor
            // Mobile.
            Vector2 v = new Vector2(-1, -1);
            switch (world.platform)
            {
                case Platform.PC:
                    // Only the frame a press starts counts, so holding the button does not toggle
                    // it every frame.
                    if (world.b2Input.GetMouseButtonDown(0))
                    {
                        // Find mosuePosition in screen coordinate.
                        v = world.b2Input.mousePosition;
                        v.y = Screen.height - v.y;
                    }
                    break;

                case Platform.Mobile:
                    // GetTouchBegan fills fingerId, which FindTouch then uses to read that touch's
                    // position.
                    if (world.b2Input.GetTouchBegan(out fingerId))
                    {
                        // Find Touch position in screen coordinate.
                        Touch touch = world.b2Input.FindTouch(fingerId);
                        v = touch.position;
                        v.y = Screen.height - v.y;
                    }
                    break;
            }

            if (r.Contains(v))
            {
                switch (status)
                {
                    case Status.Up:
                        status = Status.Down;
                        break;
                    case Status.Down:
                        status = Status.Up;
                        break;
                }

                if (callbackObj != null)
                {
                    // The message follows the flip, so it names the new state; going from Up to
                    // Down sends OnToggleDown.
                    switch (status)
                    {
                        case Status.Up:
                            Debug.Log("SendMessage (" + name + ") -> OnToggleUp (parameter: " + label + ") (" + callbackObj.name + ")");
                            callbackObj.SendMessage("OnToggleUp", label);
                            break;

                        case Status.Down:
                            Debug.Log("SendMessage (" + name + ") -> OnToggleDown (parameter: " + label + ") (" + callbackObj.name + ")");
                            callbackObj.SendMessage("OnToggleDown", label);
                            break;
                    }
                }

                // The click sound plays for any press inside the rectangle, even when callbackObj
                // is null.
                world.audioManager.Play("ui_click");
            }
        }

        protected override void OnDown()
        {
            OnUp();
        }

        #endregion
    }
}
