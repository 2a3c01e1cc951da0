/*
 * Shows the end-of-mission result panel and turns the player's click into leaving the mission.
 * Init builds a tree of UI Image and Text children under a title bar and a content background, and
 * each child starts fully transparent. A chain of coroutines then reveals them in a fixed order.
 * Each coroutine removes its own name from `tweens`, schedules the next link, and starts iTween
 * ValueTo animations whose named callbacks write positions and text. A click while `tweens` still
 * holds entries runs the head link at once; a click once it is empty closes the box and completes
 * or abandons the mission. A second, frame-stepped path (AddTweeningValues, Tweening, NextTween,
 * CheckLevelUp) shares the `tweens` and `delays` lists under different step names and writes the
 * saved career level and experience.
 */
namespace Airport2015.Gameplay.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using Airport2015.Data.XML;
    using Airport2015.Gameplay.Dynamic;
    using Airport2015.Gameplay.Mission;
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary>
    /// Result panel component. It relies on the B2Base2D members `world`, `parent`, `alpha`,
    /// `visible`, `inputPhase` and `isVisible`. The public result values (profits, times, levels,
    /// experience) are read by the Add methods while Init runs, so they need their final values
    /// before Init is called.
    /// </summary>
    public class ResultBox : B2Base2D
    {
        /// <summary>
        /// Ordered queue of step names that are still pending; the first entry is the step now
        /// waiting or running. Init fills it with coroutine step names ("SlideIn" … "ExpTweening").
        /// AddTweeningValues fills it instead with frame-stepped names ("Body_MoveIn" …). An empty
        /// list means the sequence has finished, and the next click closes the box.
        /// </summary>
        public List<string> tweens;
        /// <summary>
        /// Step durations in seconds, kept index-parallel to `tweens` by AddTweeningValues.
        /// NextTween removes index 0 from both lists together, so they must stay the same length.
        /// Init replaces only `tweens` and leaves this list empty, as Awake created it.
        /// </summary>
        public List<float> delays;
        /// <summary>
        /// Time.time at which Tweening moves on to the next step. NextTween sets it to the current
        /// time plus the delay of the new head.
        /// </summary>
        public float nextTween;
        public float nextTerminate;
        
        // Styles
        protected Dictionary<string, Color> colors;
        /// <summary>
        /// One 1x1 texture per entry in `colors`, under the same key. AddGUIStyles builds them, and
        /// AddBg wraps them in sprites for the flat-coloured backgrounds.
        /// </summary>
        protected Dictionary<string, Texture2D> textures;
        
        // Tweenings
        // Body
        private Vector2 original_Body_Pos;
        // TaskProfit
        private float taskProfitTweenX;
        /// <summary>
        /// Resting position of the task-profit value text, recorded by AddTweeningValues before it
        /// shifts the text right by `taskProfitTweenX`. Tweening moves the text back toward this
        /// point, and NextTween snaps it onto the point exactly.
        /// </summary>
        private Vector2 original_TaskProfitContent_Pos;
        // Compensation
        private float compensationTweenX;
        /// <summary>
        /// Resting position of the compensation value text, used the same way as the task-profit
        /// position: recorded before the 100-unit right shift, then approached and finally
        /// restored.
        /// </summary>
        private Vector2 original_CompensationContent_Pos;
        // TimeUsed
        private float timeUsedTweenX;
        /// <summary>
        /// Resting position kept for a time-used row. The "TimeUsed_MoveIn" cases in Tweening and
        /// NextTween do nothing, so no shown code writes or reads this position.
        /// </summary>
        private Vector2 original_TimeUsedContent_Pos;
        // TimeBonus
        private float timeBonusTweenX;
        /// <summary>
        /// Resting position of the time-bonus value text, recorded before its right shift and
        /// restored by NextTween when "TimeBonus_MoveIn" finishes.
        /// </summary>
        private Vector2 original_TimeBonusContent_Pos;
        // VehicleBonus
        private float vehicleBonusTweenX;
        /// <summary>
        /// Resting position of the vehicle-bonus value text, recorded before its right shift and
        /// restored by NextTween when "VehicleBonus_MoveIn" finishes.
        /// </summary>
        private Vector2 original_VehicleBonusContent_Pos;
        // TotalProfit
        private float totalProfitTweenX;
        /// <summary>
        /// Resting position of the total-profit value text, recorded before its right shift and
        /// restored by NextTween when "TotalProfit_MoveIn" finishes.
        /// </summary>
        private Vector2 original_TotalProfitContent_Pos;
        
        // Datas
        public string tween
        {
            // Head of the queue, or "None" when the queue is empty. OnClickScreen prefixes it with
            // "WaitAnd" to get the coroutine name to restart, and reads it only when the queue is
            // non-empty.
            get { return tweens.Count == 0 ? "None" : tweens[0]; }
        }
        public float delay
        {
            // Duration of the head step. An empty list gives float.MaxValue, which makes
            // `Time.fixedDeltaTime/delay` in Tweening effectively zero. It also pushes `nextTween`
            // out of reach, so nothing advances further.
            get { return delays.Count == 0 ? float.MaxValue : delays[0]; }
        }
        
        public string gateName;
        public string missionName;
        /// <summary>
        /// Task profit as a raw float. WaitAndTaskProfitTweening floors it before counting up, so
        /// 1234.7 ends as 1234 on screen.
        /// </summary>
        public float taskProfit;
        /// <summary>
        /// Compensation amount, counted up without flooring. Its text callback writes exactly zero
        /// as a plain coin "0" and any other value with a leading minus.
        /// </summary>
        public float compensation;
        /// <summary>
        /// Time used, in seconds; the displays split it into minutes (value / 60) and seconds
        /// (value % 60).
        /// </summary>
        public float timeUsed;
        /// <summary>
        /// Time allowed, in seconds. It is formatted as the right half of "used / limit" and
        /// subtracted from timeUsed to get the remaining time shown in the time-bonus caption.
        /// </summary>
        public float timeLimited;
        public float timeBonus;
        public float vehicleBonus;
        public float totalProfit;
        public string playerName;
        /// <summary>
        /// Career level index used by the coroutine path. It indexes
        /// `Data.Preferences.Global.nextLevelExp`, so it must be a valid index there.
        /// OnExpBarImageValueToComplete increments it after each filled bar.
        /// </summary>
        public int currentLevel;
        public float expGain;
        /// <summary>
        /// Cumulative experience, compared against the absolute thresholds in `nextLevelExp`. The
        /// bar shows its position between the previous threshold and the threshold of the current
        /// level.
        /// </summary>
        public float currentExp;
        /// <summary>
        /// Experience still needed to reach the next threshold, shown as the localized
        /// "Result_Exp_Title" followed by its rounded-up value. The experience animations assume it
        /// equals `nextLevelExp[currentLevel] - currentExp`.
        /// </summary>
        public float requiredLevelUpExp;

        /// <summary>
        /// Running display counters for the frame-stepped path. Tweening raises them a little per
        /// call, and NextTween snaps them to the real values. The Add methods print some of them at
        /// Init, so they normally start at zero.
        /// </summary>
        public float display_taskProfit;
        public float display_compensation;
        public float display_timeUsed;
        public float display_timeBonus;
        public float display_vehicleBonus;
        public float display_totalProfit;
        public float display_expGain;
        public float display_currentExp;
        
        /// <summary>
        /// Loop flag for the "ExpBar" finish in NextTween, which calls CheckLevelUp repeatedly
        /// until no further level is gained.
        /// </summary>
        private bool isCheckingLevelup;
        
        // GetComponent
        public Manager manager
        {
            // The owning Manager. It is null when `parent` is not a Manager, and OnClickScreen
            // calls RemoveResultBox through it.
            get { return parent as Manager; }
        }
        public RectTransform rectTransform
        {
            // Looks the RectTransform up with GetComponent on every access; the properties below
            // all go through it.
            get { return gameObject.GetComponent<RectTransform>(); }
        }
        public Vector2 anchoredPosition
        {
            // Position of the whole box relative to its anchors. The slide-in callback changes
            // only its x.
            get { return rectTransform.anchoredPosition; }
            set { rectTransform.anchoredPosition = value; }
        }
        public float width 
        { 
            // Box width taken from sizeDelta.x. The layout divides it into fifths, quarters,
            // eighths and tenths to size and place columns, so it must already be set when Init
            // runs.
            get{ return rectTransform.sizeDelta.x; }
        }
        public float height 
        { 
            // Box height from sizeDelta.y. The fixed 80-unit title and 600-unit content
            // backgrounds do not use it.
            get{ return rectTransform.sizeDelta.y; }
        }
        
        /// <summary>
        /// Creates every collection Init and the coroutines rely on. AddGUIStyles adds to `colors`
        /// and `textures` straight away, so they cannot be null by then.
        /// </summary>
        public override void Awake()
        {
            // Base setup runs first, before the collections are allocated.
            base.Awake();
            // Subobjects
            textures = new Dictionary<string, Texture2D>();
            colors = new Dictionary<string, Color>();
            // Starts empty. DropVehicleBonusIcons draws one icon for each entry present when it
            // runs, so entries must be added after this allocation.
            vehicleTypes = new List<Airport2015.Gameplay.Dynamic.Vehicle.Type>();
            vehicleIconImages = new List<Image>();
            tweens = new List<string>();
            delays = new List<float>();
        }
        
        /// <summary>
        /// Builds the panel and starts the reveal chain. The order of the Add calls matters.
        /// AddGUIStyles must come first because later steps look up `colors` and `textures`. AddBg
        /// must come next because every other element is parented to `contentBgImage` or
        /// `titleBgImage`. Most later Add methods place their element relative to one created
        /// earlier: compensation below task profit, the rank row below time, and so on.
        /// </summary>
        public override void Init()
        {
            // Input phase stays at the base-class value Up.
            inputPhase = InputPhase.Up;
            
            // Base-class alpha starts at 0 and the box is marked visible; OnUpdate and
            // OnFixedUpdate run only while `isVisible` holds.
            alpha = 0f;
            visible = true;
            
            // Resets the two interval fields to their declared defaults before the layout steps
            // run.
            leftIntervalY = -32f;
            rightIntervalY = -60f;
            AddGUIStyles();
            AddBg();
            AddTitle();
            AddTaskProfit();
            AddCompensation();
            AddTimeBonus();
            AddVehicleBonus();
            AddHorizontalLine();
            AddTotalProfit();
            AddMissionId();
            AddTime();
            AddRank();
            AddExpGain();
            AddExpBar();
            AddNextLevelExp();
            
            // Replaces the queue with the coroutine chain in the order it plays. Each name
            // prefixed with "WaitAnd" is the name of a coroutine below, which is what lets
            // OnClickScreen restart the head by string. Each coroutine removes its own name when
            // it starts, so the list empties as soon as the last one begins.
            tweens = new List<string>
            {
                "SlideIn", "TaskProfitTweening", "CompensationTweening", "TimeBonusTweening", "VehicleBonusTweening", "TotalProfitTweening", "MissionIdTweening", "TimeTweening", "RankTweening", "ExpTweening"
            };
            // Started by string name with no wait, so StopCoroutine("WaitAndSlideIn") in
            // OnClickScreen can stop it.
            StartCoroutine("WaitAndSlideIn", 0f);
            
            // The result sound plays only for a completed mission; a failed one opens silently.
            if(world.mission.isCompleted)
            {
	            world.audioManager.Play("ui_result");
            }
        }
        
        /// <summary>
        /// First link of the chain. It removes "SlideIn" at once, so the head becomes
        /// "TaskProfitTweening" and a click now skips that step's wait. It schedules the next link
        /// 0.5 s later and slides the box's x from where it is to 960 over 0.5 s. Cumulative start
        /// times of the links: task profit 0.5, compensation 1.0, time bonus 1.5, vehicle bonus
        /// 2.0, total 3.0, mission id 3.5, time 4.0, rank 4.5, experience 5.0.
        /// </summary>
        IEnumerator WaitAndSlideIn(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("SlideIn");
            StartCoroutine("WaitAndTaskProfitTweening", 0.5f);
            
            float from = anchoredPosition.x;
            float to = 960f;
            // The tween name combines the object's name with the step, so each box has its own
            // name. iTween calls "OnSlideInValueToUpdate" by that string with each float, so
            // renaming the callback means changing the string here too.
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|SlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnSlideInValueToUpdate"));
        }
        /// <summary>
        /// Reveals the task-profit row. Three things run together for this row. The value counts
        /// linearly from 0 to the floored profit over 1 s. The value text slides in from 100 units
        /// left of its resting x over 0.5 s, easing out. The value text, icon and caption fade from
        /// 0 to full over 1 s.
        /// </summary>
        IEnumerator WaitAndTaskProfitTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("TaskProfitTweening");
            StartCoroutine("WaitAndCompensationTweening", 0.5f);
            
            // Value
            float from = 0f;
            float to = Mathf.FloorToInt(taskProfit);
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TaskProfitValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnTaskProfitValueToUpdate"));
            
            // Position
            from = taskProfitValueText.rectTransform.anchoredPosition.x - 100f;
            to = taskProfitValueText.rectTransform.anchoredPosition.x;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TaskProfitSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnTaskProfitSlideInUpdate"));
            
            // Reverses the instant CrossFadeAlpha(0, 0) made in AddTaskProfit. CrossFadeAlpha
            // changes the CanvasRenderer alpha and leaves Graphic.color as it is.
            taskProfitValueText.CrossFadeAlpha(1f, 1f, false);
            taskProfitIconImage.CrossFadeAlpha(1f, 1f, false);
            taskProfitCaptionText.CrossFadeAlpha(1f, 1f, false);
        }
        /// <summary>
        /// Reveals the compensation row the same way as the task-profit row. The target is the raw
        /// compensation, not floored, so the callback's "0" rounding decides the last digit shown.
        /// </summary>
        IEnumerator WaitAndCompensationTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("CompensationTweening");
            StartCoroutine("WaitAndTimeBonusTweening", 0.5f);
            
            // Value
            float from = 0f;
            float to = compensation;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|CompensationValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnCompensationValueToUpdate"));
            
            // Position
            from = compensationValueText.rectTransform.anchoredPosition.x - 100f;
            to = compensationValueText.rectTransform.anchoredPosition.x;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|CompensationSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnCompensationSlideInUpdate"));
            compensationValueText.CrossFadeAlpha(1f, 1f, false);
            compensationIconImage.CrossFadeAlpha(1f, 1f, false);
            compensationCaptionText.CrossFadeAlpha(1f, 1f, false);
        }
        /// <summary>
        /// Reveals the time-bonus row; counts from 0 to the floored time bonus, slides the value in
        /// from 100 units left and fades in the row.
        /// </summary>
        IEnumerator WaitAndTimeBonusTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("TimeBonusTweening");
            StartCoroutine("WaitAndVehicleBonusTweening", 0.5f);
            
            // Value
            float from = 0f;
            float to = Mathf.FloorToInt(timeBonus);
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TimeBonusValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnTimeBonusValueToUpdate"));
            
            // Position
            from = timeBonusValueText.rectTransform.anchoredPosition.x - 100f;
            to = timeBonusValueText.rectTransform.anchoredPosition.x;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TimeBonusSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnTimeBonusSlideInUpdate"));
            timeBonusValueText.CrossFadeAlpha(1f, 1f, false);
            timeBonusIconImage.CrossFadeAlpha(1f, 1f, false);
            timeBonusCaptionText.CrossFadeAlpha(1f, 1f, false);
        }
        /// <summary>
        /// Reveals the vehicle-bonus row. It waits 1 s rather than 0.5 s before the total-profit
        /// link, and it starts the icon drop, which begins 1 s after this step.
        /// </summary>
        IEnumerator WaitAndVehicleBonusTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("VehicleBonusTweening");
            StartCoroutine("WaitAndTotalProfitTweening", 1f);
            
            // Value
            float from = 0f;
            float to = Mathf.FloorToInt(vehicleBonus);
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|VehicleBonusValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnVehicleBonusValueToUpdate"));
            
            // Position
            from = vehicleBonusValueText.rectTransform.anchoredPosition.x - 100f;
            to = vehicleBonusValueText.rectTransform.anchoredPosition.x;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|VehicleBonusSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnVehicleBonusSlideInUpdate"));
            
            vehicleBonusValueText.CrossFadeAlpha(1f, 1f, false);
            vehicleBonusIconImage.CrossFadeAlpha(1f, 1f, false);
            vehicleBonusCaptionText.CrossFadeAlpha(1f, 1f, false);
            
            // Runs alongside the chain and is not listed in `tweens`, so clicks never shorten it.
            // With three vehicle types, the icons appear 1.1, 1.2 and 1.3 s after this step; the
            // total-profit link starts at 1.0 s.
            StartCoroutine("DropVehicleBonusIcons", 1f);
        }
        /// <summary>
        /// Drops one small icon per entry in `vehicleTypes` below the vehicle-bonus caption, 0.1 s
        /// apart. Each icon starts at 3x scale and shrinks to 1x over 0.25 s with iTween.ScaleTo.
        /// These icons are not added to `vehicleIconImages`.
        /// </summary>
        IEnumerator DropVehicleBonusIcons(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            // Horizontal gap between icons, 5 units. Together with the 32-unit icon size it sets a
            // pitch of 37 units per icon.
            float interval = 5f;
            for(int i = 0; i < vehicleTypes.Count; i++)
            {
                yield return new WaitForSeconds(0.1f);
                
                Airport2015.Gameplay.Dynamic.Vehicle.Type _vehicleType = vehicleTypes[i];
                // Default sprite name for a type that no case below matches. Each case maps a
                // vehicle type to a sprite file name under "UI/Result/icon/".
                string _vehicleIcon = "01";
                switch(_vehicleType)
                {
                    case Vehicle.Type.Pushback:
                        _vehicleIcon = "01";
                        break;
                    case Vehicle.Type.JetBridge:
                        _vehicleIcon = "02";
                        break;
                    case Vehicle.Type.CargoLoader:
                        _vehicleIcon = "03";
                        break;
                    case Vehicle.Type.CargoTransporter:
                        _vehicleIcon = "04";
                        break;
                    case Vehicle.Type.Refuel:
                        _vehicleIcon = "05";
                        break;
                    case Vehicle.Type.Catering:
                        _vehicleIcon = "06";
                        break;
                    case Vehicle.Type.Deice:
                        _vehicleIcon = "07";
                        break;
                    case Vehicle.Type.SnowPlow:
                        _vehicleIcon = "08";
                        break;
                    case Vehicle.Type.SnowBlower:
                        _vehicleIcon = "09";
                        break;
                    case Vehicle.Type.SnowBroom:
                        _vehicleIcon = "10";
                        break;
                    case Vehicle.Type.PassengerStair:
                        _vehicleIcon = "11";
                        break;
                    case Vehicle.Type.PassengerBus:
                        _vehicleIcon = "12";
                        break;
                    case Vehicle.Type.ElectricityTransporter:
                        _vehicleIcon = "13";
                        break;
                    case Vehicle.Type.FollowMe:
                        _vehicleIcon = "14";
                        break;
                }
                GameObject _iconObj = new GameObject();
                // The hash code is appended so that icons of the same type still get distinct
                // names in the hierarchy.
                _iconObj.name = "VehicleIcon["+_vehicleType.ToString()+"] (" + _iconObj.GetHashCode() + ")";
                // Passing false keeps the local layout values set below, rather than preserving
                // the world position.
                _iconObj.transform.SetParent(vehicleBonusCaptionText.transform, false);
                Image _image = _iconObj.AddComponent<Image>();
                Vector2 _sizeDelta = new Vector2(32f, 32f);
                _image.sprite = Resources.Load<Sprite>("UI/Result/icon/" + _vehicleIcon);
                _image.rectTransform.anchorMin = new Vector2(0f, 1f);
                _image.rectTransform.anchorMax = new Vector2(0f, 1f);
                _image.rectTransform.sizeDelta = _sizeDelta;
                _image.rectTransform.pivot = new Vector2(0.5f, 0.5f);
                // The icon centre is offset by half its size from the caption's top-left, then
                // shifted 37 units per index and dropped below the caption's height. With caption
                // height 80: i = 0 gives (11, -96), i = 1 gives (48, -96), i = 2 gives (85, -96).
                _image.rectTransform.anchoredPosition = new Vector2(_sizeDelta.x/2f, -_sizeDelta.y/2f) + new Vector2(_sizeDelta.x * i + interval * (i-1), -vehicleBonusCaptionText.rectTransform.sizeDelta.y);
                _image.rectTransform.localRotation = Quaternion.identity;
                // Starts oversized so the ScaleTo below reads as the icon landing.
                _image.rectTransform.localScale = Vector3.one * 3f;
                
                iTween.ScaleTo(_iconObj, Vector3.one * 1f, 0.25f);
            }
        }
        /// <summary>
        /// Reveals the total row. It counts to the floored total and slides the value in, and it
        /// fades in the value together with the separator line, since the total row has no icon or
        /// caption.
        /// </summary>
        IEnumerator WaitAndTotalProfitTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("TotalProfitTweening");
            StartCoroutine("WaitAndMissionIdTweening", 0.5f);
            
            // Value
            float from = 0f;
            float to = Mathf.FloorToInt(totalProfit);
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TotalProfitValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnTotalProfitValueToUpdate"));
            
            // Position
            from = totalProfitValueText.rectTransform.anchoredPosition.x - 100f;
            to = totalProfitValueText.rectTransform.anchoredPosition.x;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TotalProfitSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnTotalProfitSlideInUpdate"));
            
            totalProfitValueText.CrossFadeAlpha(1f, 1f, false);
            horizontalLineImage.CrossFadeAlpha(1f, 1f, false);
        }
        /// <summary>
        /// Reveals the mission id in the right column. It drops 50 units from above its resting y
        /// over 0.5 s (a positive y offset moves up in anchored coordinates) while fading in.
        /// </summary>
        IEnumerator WaitAndMissionIdTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("MissionIdTweening");
            StartCoroutine("WaitAndTimeTweening", 0.5f);
            
            // Position
            float from = missionIdText.rectTransform.anchoredPosition.y + 50f;
            float to = missionIdText.rectTransform.anchoredPosition.y;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|MissionIdSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnMissionIdSlideInUpdate"));
            missionIdText.CrossFadeAlpha(1f, 1f, false);
        }
        /// <summary>
        /// Reveals the time row. The text slides in from the left while a second ValueTo counts the
        /// used time from 0 to `timeUsed` over 1 s, rewriting the "used / limit" text on each
        /// update.
        /// </summary>
        IEnumerator WaitAndTimeTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("TimeTweening");
            StartCoroutine("WaitAndRankTweening", 0.5f);
            
            // Position
            float from = timeText.rectTransform.anchoredPosition.x - 100f;
            float to = timeText.rectTransform.anchoredPosition.x;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TimeSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnTimeSlideInUpdate"));
            
            // Value
            from = 0f;
            to = timeUsed;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|TimeUsedValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnTimeUsedValueToUpdate"));
            timeText.CrossFadeAlpha(1f, 1f, false);
            timeCaptionText.CrossFadeAlpha(1f, 1f, false);
        }
        /// <summary>
        /// Reveals the rank area. The caption drops 50 units from above, the rank text slides in
        /// from 100 units left, and the icon, caption and rank text fade in. This is the last link
        /// that starts another.
        /// </summary>
        IEnumerator WaitAndRankTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("RankTweening");
            StartCoroutine("WaitAndExpTweening", 0.5f);
            
            // Captions
            float from = rankCaptionText.rectTransform.anchoredPosition.y + 50f;
            float to = rankCaptionText.rectTransform.anchoredPosition.y;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|RankCaptionSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnRankCaptionSlideInUpdate"));
            
            // Values
            from = rankText.rectTransform.anchoredPosition.x - 100f;
            to = rankText.rectTransform.anchoredPosition.x;
            iTween.ValueTo(gameObject, iTween.Hash("name", name + "|RankSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnRankSlideInUpdate"));
            rankIconImage.CrossFadeAlpha(1f, 1f, false);
            rankCaptionText.CrossFadeAlpha(1f, 1f, false);
            rankText.CrossFadeAlpha(1f, 1f, false);
        }
        /// <summary>
        /// Final link. It removes "ExpTweening" at once, which empties `tweens`, so any click from
        /// here on, even during the experience animations, closes the box. It slides and fades in
        /// the experience widgets, waits 1 s, then starts three linked 1 s ValueTos for the gain
        /// counter, the bar and the remaining-experience text.
        /// </summary>
        IEnumerator WaitAndExpTweening(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            
            tweens.Remove("ExpTweening");

	        // ExpGain
	        float from = expGainText.rectTransform.anchoredPosition.y + 50f;
	        float to = expGainText.rectTransform.anchoredPosition.y;
	        iTween.ValueTo(gameObject, iTween.Hash("name", name + "|ExpGainSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnExpGainSlideInUpdate"));
	        
	        from = nextLevelExpText.rectTransform.anchoredPosition.x - 100f;
	        to = nextLevelExpText.rectTransform.anchoredPosition.x;
	        iTween.ValueTo(gameObject, iTween.Hash("name", name + "|NextLevelExpSlideIn", "from", from, "to", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "OnNextLevelExpSlideInUpdate"));
	        expGainText.CrossFadeAlpha(1f, 1f, false);
	        expBgImage.CrossFadeAlpha(1f, 1f, false);
	        expBarImage.CrossFadeAlpha(1f, 1f, false);
	        nextLevelExpText.CrossFadeAlpha(1f, 1f, false);
	        
	        yield return new WaitForSeconds(1f);
	        
	        // Value
	        from = expGain;
	        // The gain counter runs down to whatever is left after filling the current level. With
	        // expGain 300 and requiredLevelUpExp 120 it goes from 300 to 180; with expGain 50 it
	        // goes from 50 to 0.
	        to = Mathf.Max(expGain - requiredLevelUpExp, 0f);
	        Debug.Log("ExpGainValueTo ("+from+", "+to+")");
	        iTween.ValueTo(gameObject, iTween.Hash("name", name + "|ExpGainValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnExpGainValueToUpdate"));
	        
	        // ExpBar
	        from = currentExp;
	        // The bar target is capped at the current level's threshold. With currentExp 880, gain
	        // 300 and threshold 1000, the bar runs from 880 to 1000. A full bar then triggers
	        // OnExpBarImageValueToComplete through "oncomplete".
	        to = Mathf.Min(currentExp + expGain, Data.Preferences.Global.nextLevelExp[currentLevel]);
	        Debug.Log("ExpBarImageValueTo ("+from+", "+to+")");
	        iTween.ValueTo(gameObject, iTween.Hash("name", name + "|ExpBarImageValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnExpBarImageValueToUpdate", "oncomplete", "OnExpBarImageValueToComplete"));
	
	        // NextLevelExp
	        from = requiredLevelUpExp;
	        // The remaining-experience text runs down from requiredLevelUpExp to the shortfall
	        // after this gain, never below 0. With threshold 1000, currentExp 880 and gain 300 it
	        // goes from 120 to max(1000 - 1180, 0) = 0.
	        to = Mathf.Max(Data.Preferences.Global.nextLevelExp[currentLevel] - (currentExp + expGain), 0f);
	        Debug.Log("NextLevelExpValueTo ("+from+", "+to+")");
	        iTween.ValueTo(gameObject, iTween.Hash("name", name + "|NextLevelExpValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnNextLevelExpValueToUpdate"));
        }
        
        /// <summary>
        /// Physics-step work of the base class happens only while the box is visible.
        /// </summary>
        public override void OnFixedUpdate()
        {
            if(!isVisible) return;
            
            base.OnFixedUpdate();
        }
        
        /// <summary>
        /// Per-frame work of the base class and click polling happen only while the box is visible.
        /// </summary>
        public override void OnUpdate()
        {
            if(!isVisible) return;
            
            base.OnUpdate();
            
            GetInput();
        }
        
        /// <summary>
        /// Sets up the frame-stepped reveal used by Tweening and NextTween. It replaces both queues
        /// with parallel names and durations and records each element's resting position. It then
        /// moves the body right by one MultipleScreens.width and each value text right by 100
        /// units, and makes the rows transparent. Tweening moves everything leftward back to rest.
        /// It reads the components made by the Add methods, so it can only run after Init has built
        /// them.
        /// </summary>
        private void AddTweeningValues()
        {
            tweens = new List<string>();
            delays = new List<float>();
            
            tweens.Add("Body_MoveIn");
            delays.Add(.25f);
            // Records the body's resting position before the line below moves it a full screen
            // width to the right.
            original_Body_Pos = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y);
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + MultipleScreens.width, rectTransform.anchoredPosition.y);
            
            tweens.Add("TaskProfit_MoveIn");
            delays.Add(.5f);
            // The offset is stored per row because Tweening divides the remaining distance by it,
            // and the step size depends on that ratio.
            taskProfitTweenX = 100f;
            original_TaskProfitContent_Pos = new Vector2(taskProfitValueText.rectTransform.anchoredPosition.x, taskProfitValueText.rectTransform.anchoredPosition.y);
            taskProfitValueText.rectTransform.anchoredPosition = new Vector2(taskProfitValueText.rectTransform.anchoredPosition.x + taskProfitTweenX, taskProfitValueText.rectTransform.anchoredPosition.y);
            taskProfitValueText.CrossFadeAlpha(0f, 0f, false);
            taskProfitIconImage.CrossFadeAlpha(0f, 0f, false);
            taskProfitCaptionText.CrossFadeAlpha(0f, 0f, false);
            
            tweens.Add("Compensation_MoveIn");
            delays.Add(.5f);
            compensationTweenX = 100f;
            original_CompensationContent_Pos = new Vector2(compensationValueText.rectTransform.anchoredPosition.x, compensationValueText.rectTransform.anchoredPosition.y);
            compensationValueText.rectTransform.anchoredPosition = new Vector2(compensationValueText.rectTransform.anchoredPosition.x + compensationTweenX, compensationValueText.rectTransform.anchoredPosition.y);
            compensationValueText.CrossFadeAlpha(0f, 0f, false);
            compensationIconImage.CrossFadeAlpha(0f, 0f, false);
            compensationCaptionText.CrossFadeAlpha(0f, 0f, false);

            tweens.Add("TimeBonus_MoveIn");
            delays.Add(.5f);
            timeBonusTweenX = 100f;
            original_TimeBonusContent_Pos = new Vector2(timeBonusValueText.rectTransform.anchoredPosition.x, timeBonusValueText.rectTransform.anchoredPosition.y);
            timeBonusValueText.rectTransform.anchoredPosition = new Vector2(timeBonusValueText.rectTransform.anchoredPosition.x + timeBonusTweenX, timeBonusValueText.rectTransform.anchoredPosition.y);
            timeBonusValueText.CrossFadeAlpha(0f, 0f, false);
            timeBonusIconImage.CrossFadeAlpha(0f, 0f, false);
            timeBonusCaptionText.CrossFadeAlpha(0f, 0f, false);

            tweens.Add("VehicleBonus_MoveIn");
            delays.Add(.5f);
            vehicleBonusTweenX = 100f;
            original_VehicleBonusContent_Pos = new Vector2(vehicleBonusValueText.rectTransform.anchoredPosition.x, vehicleBonusValueText.rectTransform.anchoredPosition.y);
            vehicleBonusValueText.rectTransform.anchoredPosition = new Vector2(vehicleBonusValueText.rectTransform.anchoredPosition.x + vehicleBonusTweenX, vehicleBonusValueText.rectTransform.anchoredPosition.y);
            vehicleBonusValueText.CrossFadeAlpha(0f, 0f, false);
            vehicleBonusIconImage.CrossFadeAlpha(0f, 0f, false);
            vehicleBonusCaptionText.CrossFadeAlpha(0f, 0f, false);
            // Hides the icons listed in `vehicleIconImages`; NextTween fades them back in when
            // "TimeBonus_MoveIn" finishes.
            foreach(Image _image in vehicleIconImages)
            {
                _image.CrossFadeAlpha(0f, 0f, false);
            }
            
            tweens.Add("TotalProfit_MoveIn");
            delays.Add(.75f);
            totalProfitTweenX = 100f;
            original_TotalProfitContent_Pos = new Vector2(totalProfitValueText.rectTransform.anchoredPosition.x, totalProfitValueText.rectTransform.anchoredPosition.y);
            totalProfitValueText.rectTransform.anchoredPosition = new Vector2(totalProfitValueText.rectTransform.anchoredPosition.x + totalProfitTweenX, totalProfitValueText.rectTransform.anchoredPosition.y);
            totalProfitValueText.CrossFadeAlpha(0f, 0f, false);
            
            // The last two steps move nothing. "ExpGain_Display" counts the gain up, and "ExpBar"
            // transfers it into experience with level-up checks.
            tweens.Add("ExpGain_Display");
            delays.Add(0.5f);
            
            tweens.Add("ExpBar");
            delays.Add(1f);
        }
        
        // Styles
        protected virtual void AddGUIStyles()
        {
            // Registers the colours used for styling. Keys ending in "|0.8" hold the same colour
            // at 0.8 alpha. Dictionary.Add throws on a repeated key, so calling this twice on the
            // same instance throws. An override must still provide "Purple", "Grey|0.8" and
            // "LightGrey", which later steps look up by name.
            colors.Add("Grey", new Color(0.2784314f, 0.32941177f, 0.36078432f, 1f));
			colors.Add("Grey|0.8", new Color(0.2784314f, 0.32941177f, 0.36078432f, 0.8f));
            colors.Add("LightGrey", new Color(0.6666667f, 0.6666667f, 0.6666667f, 1f));
            colors.Add("Purple", new Color(0.5019608f, 0.09019608f, 0.21960784f, 1f));
            colors.Add("Purple|0.8", new Color(0.5019608f, 0.09019608f, 0.21960784f, 0.8f));
            colors.Add("White", new Color(1f, 1f, 1f, 1f));
            colors.Add("White|0.8", new Color(1f, 1f, 1f, 0.8f));
            foreach(KeyValuePair<string, Color> _color in colors)
            {
                // Builds a one-pixel texture of each colour. Apply uploads the SetPixel change,
                // and without it the texture would not show the new colour.
                Texture2D _texture = new Texture2D(1, 1);
                _texture.SetPixel(0, 0, _color.Value);
                _texture.Apply();
                _texture.filterMode = FilterMode.Bilinear;
                textures.Add(_color.Key, _texture);
            }
        }
        
        // PaintComponents
        List<Image> vehicleIconImages;
        public List<Vehicle.Type> vehicleTypes;
        
        /// <summary>
        /// Declared defaults for the two interval values; Init assigns the same numbers again.
        /// </summary>
        float leftIntervalY = -32f;
        float rightIntervalY = -60f;

        /// <summary>
        /// Builds the two backgrounds. The title bar is full width and 80 units tall at the
        /// top-left. The content panel is 600 units tall directly beneath it, at y = -80. All
        /// layout here uses top-left anchors and a (0,1) pivot, so positive x goes right and
        /// negative y goes down from the top edge.
        /// </summary>
        private void AddBg()
        {
            GameObject _titleBgObj = new GameObject();
            _titleBgObj.name = "TitleBackground (" + _titleBgObj.GetHashCode() + ")";
            _titleBgObj.transform.SetParent(transform, false);
            titleBgImage = _titleBgObj.AddComponent<Image>();
            // Wraps the 1x1 purple texture in a sprite; the Image stretches that one pixel over
            // the whole bar.
            titleBgImage.sprite = Sprite.Create(textures["Purple"], new Rect(0f, 0f, textures["Purple"].width, textures["Purple"].height), new Vector2(0f, 0f));
            titleBgImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            titleBgImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            titleBgImage.rectTransform.sizeDelta = new Vector2(width, 80);
            titleBgImage.rectTransform.pivot = new Vector2(0f, 1f);
            titleBgImage.rectTransform.anchoredPosition = new Vector2(0f, 0f);
            titleBgImage.rectTransform.localRotation = Quaternion.identity;
            titleBgImage.rectTransform.localScale = Vector3.one;
            
            GameObject _contentBgObj = new GameObject();
            _contentBgObj.name = "ContentBackground (" + _contentBgObj.GetHashCode() + ")";
            _contentBgObj.transform.SetParent(transform, false);
            contentBgImage = _contentBgObj.AddComponent<Image>();
            contentBgImage.sprite = Sprite.Create(textures["Grey|0.8"], new Rect(0f, 0f, textures["Grey|0.8"].width, textures["Grey|0.8"].height), new Vector2(0f, 0f));
            contentBgImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            contentBgImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            contentBgImage.rectTransform.sizeDelta = new Vector2(width, 600f);
            contentBgImage.rectTransform.pivot = new Vector2(0f, 1f);
            contentBgImage.rectTransform.anchoredPosition = titleBgImage.rectTransform.anchoredPosition + new Vector2(0f, -titleBgImage.rectTransform.sizeDelta.y);
            contentBgImage.rectTransform.localRotation = Quaternion.identity;
            contentBgImage.rectTransform.localScale = Vector3.one;
        }
        
        /// <summary>
        /// Writes the localized success or failure heading into the title bar. The text is inset 20
        /// units from the left and 10 from the top, and its box is 40 narrower and 20 shorter than
        /// the bar (so 60 tall). Best fit scales the font between 8 and 60.
        /// </summary>
        private void AddTitle()
        {
            GameObject _titleObj = new GameObject();
            _titleObj.name = "Title (" + _titleObj.GetHashCode() + ")";
            _titleObj.transform.SetParent(titleBgImage.gameObject.transform, false);
            
            Text _text = _titleObj.AddComponent<Text>();
			string tx = world.mission.isCompleted ? Data.XML.Manager.Global.localization["Result_Title_Success"] : Data.XML.Manager.Global.localization["Result_Title_Fail"];
            _text.text = tx;
            _text.font = (Resources.Load("Font/impact") as Font);
            _text.color = Color.white;
            _text.resizeTextForBestFit = true;
            _text.rectTransform.anchorMin = new Vector2(0f, 1f);
            _text.rectTransform.anchorMax = new Vector2(0f, 1f);
            _text.rectTransform.sizeDelta = titleBgImage.rectTransform.sizeDelta - new Vector2(40f, 20f);
            _text.rectTransform.pivot = new Vector2(0f, 1f);
            _text.resizeTextMinSize = 8;
            _text.resizeTextMaxSize = 60;
            _text.rectTransform.anchoredPosition = new Vector2(20f, -10f);
            _text.rectTransform.localRotation = Quaternion.identity;
            _text.rectTransform.localScale = Vector3.one;
        }
        
        /// <summary>
        /// Builds the first left-column row as value, icon and caption from left to right, with
        /// 20-unit gaps. With width 1000, the value spans x 40–240 at y -60, the icon 260–324, and
        /// the caption starts at 344. The later rows copy this layout one row lower each.
        /// </summary>
        private void AddTaskProfit()
        {
            float interval = 20f;
            GameObject _valueObj = new GameObject();
            _valueObj.name = "TaskProfitValue(" + _valueObj.GetHashCode() + ")";
            _valueObj.transform.SetParent(contentBgImage.transform, false);
            taskProfitValueText = _valueObj.AddComponent<Text>();
            // Shows the rounded-up display counter, which is normally 0 at this point; the reveal
            // animations overwrite it.
            taskProfitValueText.text = world.coinSign + Mathf.CeilToInt(display_taskProfit);
            taskProfitValueText.font = (Resources.Load("Font/impact") as Font);
            taskProfitValueText.fontSize = 50;
            taskProfitValueText.alignment = TextAnchor.MiddleRight;
            taskProfitValueText.color = Color.white;
            taskProfitValueText.rectTransform.anchorMin = new Vector2(0f, 1f);
            taskProfitValueText.rectTransform.anchorMax = new Vector2(0f, 1f);
            taskProfitValueText.rectTransform.sizeDelta = new Vector2(width / 5f, 64f);
            taskProfitValueText.rectTransform.pivot = new Vector2(0f, 1f);
            taskProfitValueText.rectTransform.anchoredPosition = new Vector2(40f, -60f);
            taskProfitValueText.rectTransform.localRotation = Quaternion.identity;
            taskProfitValueText.rectTransform.localScale = Vector3.one;
            
            GameObject _iconObj = new GameObject();
            _iconObj.name = "TaskProfitIcon (" + _iconObj.GetHashCode() + ")";
            _iconObj.transform.SetParent(contentBgImage.transform, false);
            taskProfitIconImage = _iconObj.AddComponent<Image>();
            taskProfitIconImage.sprite = Resources.Load<Sprite>("UI/Result/result_coin");
            taskProfitIconImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            taskProfitIconImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            taskProfitIconImage.rectTransform.sizeDelta = new Vector2(64f, 64f);
            taskProfitIconImage.rectTransform.pivot = new Vector2(0f, 1f);
            taskProfitIconImage.rectTransform.anchoredPosition = taskProfitValueText.rectTransform.anchoredPosition + new Vector2(taskProfitValueText.rectTransform.sizeDelta.x + interval, 0f);
            taskProfitIconImage.rectTransform.localRotation = Quaternion.identity;
            taskProfitIconImage.rectTransform.localScale = Vector3.one;
            
            GameObject _captionObj = new GameObject();
            _captionObj.name = "TaskProfitCaption (" + _captionObj.GetHashCode() + ")";
            _captionObj.transform.SetParent(contentBgImage.transform, false);
            taskProfitCaptionText = _captionObj.AddComponent<Text>();
            taskProfitCaptionText.text = Data.XML.Manager.Global.localization["Result_TaskProfit_Title"];
            taskProfitCaptionText.font = (Resources.Load("Font/impact") as Font);
            taskProfitCaptionText.fontSize = 30;
            taskProfitCaptionText.alignment = TextAnchor.MiddleLeft;
            taskProfitCaptionText.color = colors["LightGrey"];
            taskProfitCaptionText.resizeTextMinSize = 8;
            taskProfitCaptionText.resizeTextMaxSize = 50;
            taskProfitCaptionText.rectTransform.anchorMin = new Vector2(0f, 1f);
            taskProfitCaptionText.rectTransform.anchorMax = new Vector2(0f, 1f);
            taskProfitCaptionText.rectTransform.sizeDelta = new Vector2(width / 5f, 80f);
            taskProfitCaptionText.rectTransform.pivot = new Vector2(0f, 1f);
            taskProfitCaptionText.rectTransform.anchoredPosition = taskProfitIconImage.rectTransform.anchoredPosition + new Vector2(taskProfitIconImage.rectTransform.sizeDelta.x + interval, 0f);
            taskProfitCaptionText.rectTransform.localRotation = Quaternion.identity;
            taskProfitCaptionText.rectTransform.localScale = Vector3.one;
            
            // Hides all three elements instantly; a later CrossFadeAlpha(1, …) is what makes them
            // appear.
            taskProfitValueText.CrossFadeAlpha(0f, 0f, false);
            taskProfitIconImage.CrossFadeAlpha(0f, 0f, false);
            taskProfitCaptionText.CrossFadeAlpha(0f, 0f, false);
        }
        /// <summary>
        /// Builds the compensation row one row below task profit: y = -60 - 64 - 20 = -144, with
        /// the icon and caption placed with the same 20-unit gaps.
        /// </summary>
        private void AddCompensation()
        {
            float interval = 20f;
            leftIntervalY -= 88f;
            GameObject _valueObj = new GameObject();
            _valueObj.name = "CompensationValue (" + _valueObj.GetHashCode() + ")";
            _valueObj.transform.SetParent(contentBgImage.gameObject.transform, false);
            compensationValueText = _valueObj.AddComponent<Text>();
            compensationValueText.text = world.coinSign + '0';
            compensationValueText.font = (Resources.Load("Font/impact") as Font);
            compensationValueText.fontSize = 50;
            compensationValueText.alignment = TextAnchor.MiddleRight;
            compensationValueText.color = Color.white;
            compensationValueText.rectTransform.anchorMin = new Vector2(0f, 1f);
            compensationValueText.rectTransform.anchorMax = new Vector2(0f, 1f);
            compensationValueText.rectTransform.sizeDelta = new Vector2(width / 5f, 64f);
            compensationValueText.rectTransform.pivot = new Vector2(0f, 1f);

			compensationValueText.rectTransform.anchoredPosition =
				taskProfitValueText.rectTransform.anchoredPosition + new Vector2(0f, -taskProfitValueText.rectTransform.sizeDelta.y - interval);

			compensationValueText.rectTransform.localRotation = Quaternion.identity;
            compensationValueText.rectTransform.localScale = Vector3.one;
            
            GameObject _iconObj = new GameObject();
            _iconObj.name = "CompensationIcon (" + _iconObj.GetHashCode() + ")";
            _iconObj.transform.SetParent(contentBgImage.transform, false);
            compensationIconImage = _iconObj.AddComponent<Image>();
            compensationIconImage.sprite = Resources.Load<Sprite>("UI/Result/crash_compensation");
            compensationIconImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            compensationIconImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            compensationIconImage.rectTransform.sizeDelta = new Vector2(64f, 64f);
            compensationIconImage.rectTransform.pivot = new Vector2(0f, 1f);

			compensationIconImage.rectTransform.anchoredPosition =
				compensationValueText.rectTransform.anchoredPosition + new Vector2(compensationValueText.rectTransform.sizeDelta.x + interval, 0f);

			compensationIconImage.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
            compensationIconImage.rectTransform.localScale = Vector3.one;
            
            GameObject _captionObj = new GameObject();
            _captionObj.name = "CompensationCaption (" + _captionObj.GetHashCode() + ")";
            _captionObj.transform.SetParent(contentBgImage.transform, false);
            compensationCaptionText = _captionObj.AddComponent<Text>();
            compensationCaptionText.text = Data.XML.Manager.Global.localization["Result_Compensation_Title"];
            compensationCaptionText.font = (Resources.Load("Font/impact") as Font);
            compensationCaptionText.fontSize = 30;
            compensationCaptionText.alignment = TextAnchor.MiddleLeft;
            compensationCaptionText.color = colors["LightGrey"];
            compensationCaptionText.resizeTextMinSize = 8;
            compensationCaptionText.resizeTextMaxSize = 50;
            compensationCaptionText.rectTransform.anchorMin = new Vector2(0f, 1f);
            compensationCaptionText.rectTransform.anchorMax = new Vector2(0f, 1f);
            compensationCaptionText.rectTransform.sizeDelta = new Vector2(width / 5f, 80f);
            compensationCaptionText.rectTransform.pivot = new Vector2(0f, 1f);
            compensationCaptionText.rectTransform.anchoredPosition = compensationIconImage.rectTransform.anchoredPosition + new Vector2(compensationIconImage.rectTransform.sizeDelta.x + interval, 0f);
            compensationCaptionText.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
            compensationCaptionText.rectTransform.localScale = Vector3.one;
            
            compensationValueText.CrossFadeAlpha(0f, 0f, false);
            compensationIconImage.CrossFadeAlpha(0f, 0f, false);
            compensationCaptionText.CrossFadeAlpha(0f, 0f, false);
        }
        /// <summary>
        /// Builds the time-bonus row at y = -228. Its caption adds the remaining time (limit minus
        /// used) on a second line as minutes'seconds, with both parts made positive by Mathf.Abs.
        /// With limit 300 and used 245.5, the remaining 54.5 shows as "00'55", because the seconds
        /// are rounded up.
        /// </summary>
        private void AddTimeBonus()
        {
            float interval = 20f;
            GameObject _valueObj = new GameObject();
            _valueObj.name = "TimeBonusValue (" + _valueObj.GetHashCode() + ")";
            _valueObj.transform.SetParent(contentBgImage.gameObject.transform, false);
            timeBonusValueText = _valueObj.AddComponent<Text>();
            timeBonusValueText.text = world.coinSign + Mathf.CeilToInt(display_timeBonus);
            timeBonusValueText.font = (Resources.Load("Font/impact") as Font);
            timeBonusValueText.fontSize = 50;
            timeBonusValueText.alignment = TextAnchor.MiddleRight;
            timeBonusValueText.color = Color.white;
            timeBonusValueText.rectTransform.anchorMin = new Vector2(0f, 1f);
            timeBonusValueText.rectTransform.anchorMax = new Vector2(0f, 1f);
            timeBonusValueText.rectTransform.sizeDelta = new Vector2(width / 5f, 64f);
            timeBonusValueText.rectTransform.pivot = new Vector2(0f, 1f);

			timeBonusValueText.rectTransform.anchoredPosition =
				compensationValueText.rectTransform.anchoredPosition + new Vector2(0f, -compensationValueText.rectTransform.sizeDelta.y - interval);

			timeBonusValueText.rectTransform.localRotation = Quaternion.identity;
            timeBonusValueText.rectTransform.localScale = Vector3.one;
            
            GameObject _iconObj = new GameObject();
            _iconObj.name = "TimeBonusIcon (" + _iconObj.GetHashCode() + ")";
            _iconObj.transform.SetParent(contentBgImage.transform, false);
            timeBonusIconImage = _iconObj.AddComponent<Image>();
            timeBonusIconImage.sprite = Resources.Load<Sprite>("UI/Result/time_bonus");
            timeBonusIconImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            timeBonusIconImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            timeBonusIconImage.rectTransform.sizeDelta = new Vector2(64f, 64f);
            timeBonusIconImage.rectTransform.pivot = new Vector2(0f, 1f);
            timeBonusIconImage.rectTransform.anchoredPosition = timeBonusValueText.rectTransform.anchoredPosition + new Vector2(timeBonusValueText.rectTransform.sizeDelta.x + interval, 0f);
            timeBonusIconImage.rectTransform.localRotation = Quaternion.identity;
            timeBonusIconImage.rectTransform.localScale = Vector3.one;
            
            GameObject _captionObj = new GameObject();
            _captionObj.name = "TimeBonusCaption (" + _captionObj.GetHashCode() + ")";
            _captionObj.transform.SetParent(contentBgImage.transform, false);
            float _timeBonus = timeLimited - timeUsed;
            int _minutes = Mathf.Abs(Mathf.FloorToInt(_timeBonus / 60f));
            int _seconds = Mathf.Abs(Mathf.CeilToInt(_timeBonus % 60f));
            timeBonusCaptionText = _captionObj.AddComponent<Text>();
            timeBonusCaptionText.text = Data.XML.Manager.Global.localization["Result_TimeBonus_Title"] + "\n(" + _minutes.ToString("00") + "'" + _seconds.ToString("00") + ")";
            timeBonusCaptionText.font = (Resources.Load("Font/impact") as Font);
            timeBonusCaptionText.fontSize = 30;
            timeBonusCaptionText.alignment = TextAnchor.MiddleLeft;
            timeBonusCaptionText.color = colors["LightGrey"];
            timeBonusCaptionText.resizeTextMinSize = 8;
            timeBonusCaptionText.resizeTextMaxSize = 50;
            timeBonusCaptionText.rectTransform.anchorMin = new Vector2(0f, 1f);
            timeBonusCaptionText.rectTransform.anchorMax = new Vector2(0f, 1f);
            timeBonusCaptionText.rectTransform.sizeDelta = new Vector2(width / 5f, 80f);
            timeBonusCaptionText.rectTransform.pivot = new Vector2(0f, 1f);
            timeBonusCaptionText.rectTransform.anchoredPosition = timeBonusIconImage.rectTransform.anchoredPosition + new Vector2(timeBonusIconImage.rectTransform.sizeDelta.x + interval, 0f);
            timeBonusCaptionText.rectTransform.localRotation = Quaternion.identity;
            timeBonusCaptionText.rectTransform.localScale = Vector3.one;
            
            timeBonusValueText.CrossFadeAlpha(0f, 0f, false);
            timeBonusIconImage.CrossFadeAlpha(0f, 0f, false);
            timeBonusCaptionText.CrossFadeAlpha(0f, 0f, false);
        }
        /// <summary>
        /// Builds the vehicle-bonus row at y = -312. DropVehicleBonusIcons later hangs the dropped
        /// icons from this row's caption.
        /// </summary>
        private void AddVehicleBonus()
        {
            float interval = 20f;
            GameObject _valueObj = new GameObject();
            _valueObj.name = "VehicleBonusValue (" + _valueObj.GetHashCode() + ")";
            _valueObj.transform.SetParent(contentBgImage.gameObject.transform, false);
            vehicleBonusValueText = _valueObj.AddComponent<Text>();
            vehicleBonusValueText.text = world.coinSign + Mathf.CeilToInt(display_vehicleBonus);
            vehicleBonusValueText.font = (Resources.Load("Font/impact") as Font);
            vehicleBonusValueText.fontSize = 50;
            vehicleBonusValueText.alignment = TextAnchor.MiddleRight;
            vehicleBonusValueText.color = Color.white;
            vehicleBonusValueText.rectTransform.anchorMin = new Vector2(0f, 1f);
            vehicleBonusValueText.rectTransform.anchorMax = new Vector2(0f, 1f);
            vehicleBonusValueText.rectTransform.sizeDelta = new Vector2(width / 5f, 64f);
            vehicleBonusValueText.rectTransform.pivot = new Vector2(0f, 1f);

			vehicleBonusValueText.rectTransform.anchoredPosition =
				timeBonusValueText.rectTransform.anchoredPosition + new Vector2(0f, -timeBonusValueText.rectTransform.sizeDelta.y - interval);

			vehicleBonusValueText.rectTransform.localRotation = Quaternion.identity;
            vehicleBonusValueText.rectTransform.localScale = Vector3.one;
            
            GameObject _iconObj = new GameObject();
            _iconObj.name = "VehicleBonusIcon (" + _iconObj.GetHashCode() + ")";
            _iconObj.transform.SetParent(contentBgImage.transform, false);
            vehicleBonusIconImage = _iconObj.AddComponent<Image>();
            vehicleBonusIconImage.sprite = Resources.Load<Sprite>("UI/Result/vehicle_bonus");
            vehicleBonusIconImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            vehicleBonusIconImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            vehicleBonusIconImage.rectTransform.sizeDelta = new Vector2(64f, 64f);
            vehicleBonusIconImage.rectTransform.pivot = new Vector2(0f, 1f);
            vehicleBonusIconImage.rectTransform.anchoredPosition = vehicleBonusValueText.rectTransform.anchoredPosition + new Vector2(vehicleBonusValueText.rectTransform.sizeDelta.x + interval, 0f);
            vehicleBonusIconImage.rectTransform.localRotation = Quaternion.identity;
            vehicleBonusIconImage.rectTransform.localScale = Vector3.one;
            
            GameObject _captionObj = new GameObject();
            _captionObj.name = "VehicleBonusCaption (" + _captionObj.GetHashCode() + ")";
            _captionObj.transform.SetParent(contentBgImage.transform, false);
            vehicleBonusCaptionText = _captionObj.AddComponent<Text>();
            vehicleBonusCaptionText.text = Data.XML.Manager.Global.localization["Result_VehicleBonus_Title"];
            vehicleBonusCaptionText.font = (Resources.Load("Font/impact") as Font);
            vehicleBonusCaptionText.fontSize = 30;
            vehicleBonusCaptionText.alignment = TextAnchor.MiddleLeft;
            vehicleBonusCaptionText.color = colors["LightGrey"];
            vehicleBonusCaptionText.resizeTextMinSize = 8;
            vehicleBonusCaptionText.resizeTextMaxSize = 50;
            vehicleBonusCaptionText.rectTransform.anchorMin = new Vector2(0f, 1f);
            vehicleBonusCaptionText.rectTransform.anchorMax = new Vector2(0f, 1f);
            vehicleBonusCaptionText.rectTransform.sizeDelta = new Vector2(width / 5f, 80f);
            vehicleBonusCaptionText.rectTransform.pivot = new Vector2(0f, 1f);
            vehicleBonusCaptionText.rectTransform.anchoredPosition = vehicleBonusIconImage.rectTransform.anchoredPosition + new Vector2(vehicleBonusIconImage.rectTransform.sizeDelta.x + interval, 0f);
            vehicleBonusCaptionText.rectTransform.localRotation = Quaternion.identity;
            vehicleBonusCaptionText.rectTransform.localScale = Vector3.one;
            
            vehicleBonusValueText.CrossFadeAlpha(0f, 0f, false);
            vehicleBonusIconImage.CrossFadeAlpha(0f, 0f, false);
            vehicleBonusCaptionText.CrossFadeAlpha(0f, 0f, false);
        }
        
        /// <summary>
        /// Draws a 10-unit separator a quarter of the width wide, 20 units below the vehicle-bonus
        /// value (y = -396). The sprite is sliced so its border keeps its shape when stretched.
        /// </summary>
        private void AddHorizontalLine()
        {
            float interval = 20f;
            GameObject _lineObj = new GameObject();
            _lineObj.name = "HorizontalLine (" + _lineObj.GetHashCode() + ")";
            _lineObj.transform.SetParent(contentBgImage.transform, false);
            horizontalLineImage = _lineObj.AddComponent<Image>();
            horizontalLineImage.sprite = Resources.Load<Sprite>("UI/Result/horizontal_line");
            horizontalLineImage.type = Image.Type.Sliced;
            horizontalLineImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            horizontalLineImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            horizontalLineImage.rectTransform.sizeDelta = new Vector2(width / 4f, 10);

			horizontalLineImage.rectTransform.anchoredPosition =
				vehicleBonusValueText.rectTransform.anchoredPosition + new Vector2(0f, -vehicleBonusValueText.rectTransform.sizeDelta.y - interval);

			horizontalLineImage.rectTransform.pivot = new Vector2(0f, 1f);
            horizontalLineImage.rectTransform.localRotation = Quaternion.identity;
            horizontalLineImage.rectTransform.localScale = Vector3.one;
            
            horizontalLineImage.CrossFadeAlpha(0f, 0f, false);
        }
        /// <summary>
        /// Builds the total value 20 units under the separator (y = -426). It is taller than the
        /// other values (96) and best-fit up to size 70. Its initial text already shows the floored
        /// total, hidden until faded in.
        /// </summary>
        private void AddTotalProfit()
        {
            float interval = 20f;
            GameObject _valueObj = new GameObject();
            _valueObj.name = "TotalProfitValue (" + _valueObj.GetHashCode() + ")";
            _valueObj.transform.SetParent(contentBgImage.transform, false);
            totalProfitValueText = _valueObj.AddComponent<Text>();
            totalProfitValueText.text = world.coinSign + Mathf.FloorToInt(totalProfit);
            totalProfitValueText.font = (Resources.Load("Font/impact") as Font);
            totalProfitValueText.fontSize = 50;
            totalProfitValueText.alignment = TextAnchor.MiddleRight;
            totalProfitValueText.color = Color.white;
            totalProfitValueText.resizeTextForBestFit = true;
            totalProfitValueText.resizeTextMinSize = 8;
            totalProfitValueText.resizeTextMaxSize = 70;
            totalProfitValueText.rectTransform.anchorMin = new Vector2(0f, 1f);
            totalProfitValueText.rectTransform.anchorMax = new Vector2(0f, 1f);
            totalProfitValueText.rectTransform.sizeDelta = new Vector2(width / 5f, 96f);
            totalProfitValueText.rectTransform.pivot = new Vector2(0f, 1f);

			totalProfitValueText.rectTransform.anchoredPosition =
				horizontalLineImage.rectTransform.anchoredPosition + new Vector2(0f, -horizontalLineImage.rectTransform.sizeDelta.y - interval);

			totalProfitValueText.rectTransform.localRotation = Quaternion.identity;
            totalProfitValueText.rectTransform.localScale = Vector3.one;
            
            totalProfitValueText.CrossFadeAlpha(0f, 0f, false);
        }
        
        /// <summary>
        /// Starts the right column at 60% of the width on the first row. With width 1000 the
        /// mission id sits at x 600, y -60.
        /// </summary>
        private void AddMissionId()
        {
            GameObject _missionObj = new GameObject();
            _missionObj.name = "MissionId (" + _missionObj.GetHashCode() + ")";
            _missionObj.transform.SetParent(contentBgImage.transform, false);
            
            missionIdText = _missionObj.AddComponent<Text>();
            missionIdText.text = world.mission.id;
            missionIdText.font = (Resources.Load("Font/impact") as Font);
            missionIdText.fontSize = 50;
            missionIdText.alignment = TextAnchor.MiddleLeft;
            missionIdText.color = Color.white;
            missionIdText.resizeTextForBestFit = true;
            missionIdText.resizeTextMinSize = 8;
            missionIdText.resizeTextMaxSize = 60;
            missionIdText.rectTransform.anchorMin = new Vector2(0f, 1f);
            missionIdText.rectTransform.anchorMax = new Vector2(0f, 1f);
            missionIdText.rectTransform.sizeDelta = new Vector2(width / 5f, 64f);
            missionIdText.rectTransform.pivot = new Vector2(0f, 1f);
            missionIdText.rectTransform.anchoredPosition = new Vector2((width / 10f) * 6f, -60f);
            missionIdText.rectTransform.localRotation = Quaternion.identity;
            missionIdText.rectTransform.localScale = Vector3.one;
            
            missionIdText.CrossFadeAlpha(0f, 0f, false);
        }
        
        /// <summary>
        /// Builds the time text directly under the mission id (zero gap), with its caption 20 units
        /// to its right. The text starts as zero used time over the limit: timeLimited 185 gives
        /// 185 / 60 → 3 and 185 % 60 → 5, so "00'00 / 03'05". The seconds are rounded up, so 184.2
        /// also shows "03'05".
        /// </summary>
        private void AddTime()
        {
            float interval = 0f;
            GameObject _timeObj = new GameObject();
            _timeObj.name = "Time (" + _timeObj.GetHashCode() + ")";
            _timeObj.transform.SetParent(contentBgImage.transform, false);

			int _minutes;
			int _seconds;

			string _text = string.Empty;
	        _minutes = _seconds = 0;
	        _text += _minutes.ToString("00") + "'" + _seconds.ToString("00") + " / ";
	        _minutes = Mathf.Abs(Mathf.FloorToInt(timeLimited / 60f));
	        _seconds = Mathf.Abs(Mathf.CeilToInt(timeLimited % 60f));
	        _text += _minutes.ToString("00") + "'" + _seconds.ToString("00");

            timeText = _timeObj.AddComponent<Text>();
            timeText.text = _text;
            timeText.font = (Resources.Load("Font/impact") as Font);
            timeText.fontSize = 40;
            timeText.alignment = TextAnchor.MiddleRight;
            timeText.color = Color.white;
            timeText.resizeTextForBestFit = true;
            timeText.rectTransform.anchorMin = new Vector2(0f, 1f);
            timeText.rectTransform.anchorMax = new Vector2(0f, 1f);
            timeText.rectTransform.sizeDelta = new Vector2(width / 4f, 64f);
            timeText.rectTransform.pivot = new Vector2(0f, 1f);

			timeText.rectTransform.anchoredPosition =
				missionIdText.rectTransform.anchoredPosition + new Vector2(0f, -missionIdText.rectTransform.sizeDelta.y - interval);

			timeText.rectTransform.localRotation = Quaternion.identity;
            timeText.rectTransform.localScale = Vector3.one;
            
            interval = 20f;
            GameObject _captionObj = new GameObject();
            _captionObj.name = "TimeCaption (" + _captionObj.GetHashCode() + ")";
            _captionObj.transform.SetParent(contentBgImage.transform, false);
            timeCaptionText = _captionObj.AddComponent<Text>();
            timeCaptionText.text = Data.XML.Manager.Global.localization["Result_TimeUsed_Title"];
            timeCaptionText.font = (Resources.Load("Font/impact") as Font);
            timeCaptionText.alignment = TextAnchor.MiddleLeft;
            timeCaptionText.color = colors["LightGrey"];
            timeCaptionText.resizeTextForBestFit = true;
            timeCaptionText.resizeTextMinSize = 8;
            timeCaptionText.resizeTextMaxSize = 50;
            timeCaptionText.rectTransform.anchorMin = new Vector2(0f, 1f);
            timeCaptionText.rectTransform.anchorMax = new Vector2(0f, 1f);
            timeCaptionText.rectTransform.sizeDelta = new Vector2(width / 8f, 64f);
            timeCaptionText.rectTransform.pivot = new Vector2(0f, 1f);

			timeCaptionText.rectTransform.anchoredPosition =
				timeText.rectTransform.anchoredPosition + new Vector2(timeText.rectTransform.sizeDelta.x + interval, 0f);

			timeCaptionText.rectTransform.localRotation = Quaternion.identity;
            timeCaptionText.rectTransform.localScale = Vector3.one;
            
            timeText.CrossFadeAlpha(0f, 0f, false);
            timeCaptionText.CrossFadeAlpha(0f, 0f, false);
        }
        
        /// <summary>
        /// Builds the rank block: a 128-unit icon 20 units under the time text, the caption to the
        /// icon's right, and the rank name under the caption. The rank text uses a centre pivot, so
        /// after aligning its top-left with the caption's bottom it is shifted by half its size.
        /// With width 1000 that shift is (+125, -32).
        /// </summary>
        private void AddRank()
        {
            float interval = 20f;
            GameObject _iconObj = new GameObject();
            _iconObj.name = "RankIcon (" + _iconObj.GetHashCode() + ")";
            _iconObj.transform.SetParent(contentBgImage.transform, false);

            rankIconImage = _iconObj.AddComponent<Image>();
            rankIconImage.sprite = Resources.Load<Sprite>("UI/Result/result_career");
            rankIconImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            rankIconImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            rankIconImage.rectTransform.sizeDelta = new Vector2(128f, 128f);
            rankIconImage.rectTransform.pivot = new Vector2(0f, 1f);

			rankIconImage.rectTransform.anchoredPosition =
				timeText.rectTransform.anchoredPosition + new Vector2(0f, -timeText.rectTransform.sizeDelta.y - interval);

			rankIconImage.rectTransform.localRotation = Quaternion.identity;
            rankIconImage.rectTransform.localScale = Vector3.one;
            
            GameObject _captionObj = new GameObject();
            _captionObj.name = "RankCaption (" + _captionObj.GetHashCode() + ")";
            _captionObj.transform.SetParent(contentBgImage.transform, false);
            rankCaptionText = _captionObj.AddComponent<Text>();
            rankCaptionText.text = Data.XML.Manager.Global.localization["Result_PlayerInfo_Title"];
            rankCaptionText.font = (Resources.Load("Font/impact") as Font);
            rankCaptionText.alignment = TextAnchor.MiddleLeft;
            rankCaptionText.color = Color.white;
            rankCaptionText.resizeTextForBestFit = true;
            rankCaptionText.resizeTextMinSize = 8;
            rankCaptionText.resizeTextMaxSize = 50;
            rankCaptionText.rectTransform.anchorMin = new Vector2(0f, 1f);
            rankCaptionText.rectTransform.anchorMax = new Vector2(0f, 1f);
            rankCaptionText.rectTransform.sizeDelta = new Vector2(width / 5f, 64f);
            rankCaptionText.rectTransform.pivot = new Vector2(0f, 1f);
            rankCaptionText.rectTransform.anchoredPosition =
                rankIconImage.rectTransform.anchoredPosition + new Vector2(rankIconImage.rectTransform.sizeDelta.x + interval, 0f);
            rankCaptionText.rectTransform.localRotation = Quaternion.identity;
            rankCaptionText.rectTransform.localScale = Vector3.one;
            
            interval = 0f;
            GameObject _rankObj = new GameObject();
            _rankObj.name = "Rank (" + _rankObj.GetHashCode() + ")";
            _rankObj.transform.SetParent(contentBgImage.transform, false);
            Vector2 _sizeDelta = new Vector2(width / 4f, 64f);
            rankText = _rankObj.AddComponent<Text>();
            // The name comes from the level index, so it follows `currentLevel` as it was when
            // Init ran.
            rankText.text = Data.Preferences.Global.GetCareerLevelName(currentLevel);
            rankText.font = (Resources.Load("Font/impact") as Font);
            rankText.alignment = TextAnchor.MiddleRight;
            rankText.color = Color.white;
            rankText.resizeTextForBestFit = true;
            rankText.resizeTextMinSize = 8;
            rankText.resizeTextMaxSize = 50;
            rankText.rectTransform.anchorMin = new Vector2(0f, 1f);
            rankText.rectTransform.anchorMax = new Vector2(0f, 1f);
            rankText.rectTransform.sizeDelta = _sizeDelta;
            rankText.rectTransform.pivot = new Vector2(.5f, .5f);
            rankText.rectTransform.anchoredPosition =
                rankCaptionText.rectTransform.anchoredPosition + new Vector2(0f, -rankCaptionText.rectTransform.sizeDelta.y - interval);
            rankText.rectTransform.anchoredPosition +=
				new Vector2((_sizeDelta.x)/2, -_sizeDelta.y/2);

			rankText.rectTransform.localRotation = Quaternion.identity;
            rankText.rectTransform.localScale = Vector3.one;
            
            rankIconImage.CrossFadeAlpha(0f, 0f, false);
            rankCaptionText.CrossFadeAlpha(0f, 0f, false);
            rankText.CrossFadeAlpha(0f, 0f, false);
        }
        
        /// <summary>
        /// Places the gained-experience line at the icon's x, 20 units below the rank text's
        /// anchored y. That y is a centre point because of the rank text's centre pivot. Best fit
        /// is off, so size 40 is kept.
        /// </summary>
        private void AddExpGain()
        {
            float interval = 20f;
            GameObject _expObj = new GameObject();
            _expObj.name = "ExpGain (" + _expObj.GetHashCode() + ")";
            _expObj.transform.SetParent(contentBgImage.transform, false);
            expGainText = _expObj.AddComponent<Text>();
            expGainText.text = Data.XML.Manager.Global.localization["Result_ExpGain_Title"] + " + " + Mathf.CeilToInt(expGain);
            expGainText.font = (Resources.Load("Font/impact") as Font);
            expGainText.fontSize = 40;
            expGainText.alignment = TextAnchor.MiddleLeft;
            expGainText.color = Color.white;
            expGainText.resizeTextForBestFit = false;
            expGainText.rectTransform.anchorMin = new Vector2(0f, 1f);
            expGainText.rectTransform.anchorMax = new Vector2(0f, 1f);
            expGainText.rectTransform.sizeDelta = new Vector2(width / 4, 64f);
            expGainText.rectTransform.pivot = new Vector2(0f, 1f);

			expGainText.rectTransform.anchoredPosition =
				new Vector2(rankIconImage.rectTransform.anchoredPosition.x, rankText.rectTransform.anchoredPosition.y) + new Vector2(0f, -rankText.rectTransform.sizeDelta.y - interval);

			expGainText.rectTransform.localRotation = Quaternion.identity;
            expGainText.rectTransform.localScale = Vector3.one;
            expGainText.CrossFadeAlpha(0f, 0f, false);
        }
        /// <summary>
        /// Builds the experience bar as a background and a Filled, horizontal foreground of the
        /// same size at the same spot, under the gain line and aligned with the rank caption.
        /// </summary>
        private void AddExpBar()
        {
            float interval = 0f;
            GameObject _expBgObj = new GameObject();
            _expBgObj.name = "ExpBarBackground (" + _expBgObj.GetHashCode() + ")";
            _expBgObj.transform.SetParent(contentBgImage.transform, false);

            expBgImage = _expBgObj.AddComponent<Image>();
            expBgImage.sprite = Resources.Load<Sprite>("UI/Result/result_expbar_bg");
            expBgImage.rectTransform.anchorMin = new Vector2(0f, 1f);
            expBgImage.rectTransform.anchorMax = new Vector2(0f, 1f);
            expBgImage.rectTransform.sizeDelta = new Vector2(width / 4, 48f);
            expBgImage.rectTransform.pivot = new Vector2(0f, 1f);
            expBgImage.rectTransform.anchoredPosition =
				new Vector2(rankCaptionText.rectTransform.anchoredPosition.x, expGainText.rectTransform.anchoredPosition.y) + new Vector2(0f, -expGainText.rectTransform.sizeDelta.y - interval);

			expBgImage.rectTransform.localRotation = Quaternion.identity;
            expBgImage.rectTransform.localScale = Vector3.one;

	        GameObject expBarObj = new GameObject();
	        expBarObj.name = "ExpBar (" + expBarObj.GetHashCode() + ")";
	        expBarObj.transform.SetParent(contentBgImage.transform, false);

	        expBarImage = expBarObj.AddComponent<Image>();
	        expBarImage.sprite = Resources.Load<Sprite>("UI/Result/result_expbar");
	        expBarImage.rectTransform.anchorMin = new Vector2(0f, 1f);
	        expBarImage.rectTransform.anchorMax = new Vector2(0f, 1f);
	        expBarImage.rectTransform.sizeDelta = new Vector2(width / 4, 48f);
	        expBarImage.rectTransform.pivot = new Vector2(0f, 1f);
	        expBarImage.type = Image.Type.Filled;
	        expBarImage.fillMethod = Image.FillMethod.Horizontal;

			// The band starts at the previous level's threshold, or at 0 on level 0. With
			// thresholds [100, 300, 600], level 1 and currentExp 200, the fill is (200 - 100) /
			// (300 - 100) = 0.5.
			float _defaultExp = currentLevel == 0 ? 0 : Data.Preferences.Global.nextLevelExp[currentLevel-1];
	        expBarImage.fillAmount = (currentExp - _defaultExp) / (Data.Preferences.Global.nextLevelExp[currentLevel] - _defaultExp);
	        // Keeps the fill within 0–1 even when currentExp lies outside the band of the current
	        // level.
	        expBarImage.fillAmount = Mathf.Clamp(expBarImage.fillAmount, 0f, 1f);

			expBarImage.rectTransform.anchoredPosition = expBgImage.rectTransform.anchoredPosition;

			expBarImage.rectTransform.localRotation = Quaternion.identity;
	        expBarImage.rectTransform.localScale = Vector3.one;

			expBgImage.CrossFadeAlpha(0f, 0f, false);
	        expBarImage.CrossFadeAlpha(0f, 0f, false);
        }
        
        /// <summary>
        /// Builds the remaining-experience line directly under the bar. At the maximum career level
        /// it shows the localized max text; otherwise it shows the exp title and the rounded-up
        /// requiredLevelUpExp.
        /// </summary>
        private void AddNextLevelExp()
        {
            float interval = 0f;
            GameObject _nextLevelExpObj = new GameObject();
            _nextLevelExpObj.name = "NextLevelExp (" + _nextLevelExpObj.GetHashCode() + ")";
            _nextLevelExpObj.transform.SetParent(contentBgImage.transform, false);
            nextLevelExpText = _nextLevelExpObj.AddComponent<Text>();
            string text = currentLevel == Data.Preferences.Global.maxCareerLevel ? Data.XML.Manager.Global.localization["Result_LevelMax"] : Data.XML.Manager.Global.localization["Result_Exp_Title"] + " " + Mathf.CeilToInt(requiredLevelUpExp);
            nextLevelExpText.text = text;
            nextLevelExpText.font = (Resources.Load("Font/impact") as Font);
            nextLevelExpText.alignment = TextAnchor.MiddleRight;
            nextLevelExpText.color = colors["LightGrey"];
            nextLevelExpText.resizeTextForBestFit = true;
            nextLevelExpText.resizeTextMinSize = 8;
            nextLevelExpText.resizeTextMaxSize = 50;
            nextLevelExpText.rectTransform.anchorMin = new Vector2(0f, 1f);
            nextLevelExpText.rectTransform.anchorMax = new Vector2(0f, 1f);
            nextLevelExpText.rectTransform.sizeDelta = new Vector2(width / 4, 64f);
            nextLevelExpText.rectTransform.pivot = new Vector2(0f, 1f);

			nextLevelExpText.rectTransform.anchoredPosition =
				expBarImage.rectTransform.anchoredPosition + new Vector2(0f, -expBarImage.rectTransform.sizeDelta.y - interval);

			nextLevelExpText.rectTransform.localRotation = Quaternion.identity;
            nextLevelExpText.rectTransform.localScale = Vector3.one;
            nextLevelExpText.CrossFadeAlpha(0f, 0f, false);
        }
        
        // PaintComponents
        // Component - Background
        Image titleBgImage;
        /// <summary>
        /// The components below are assigned once by the Add methods during Init; the coroutines
        /// and callbacks use them only afterward.
        /// </summary>
        Image taskProfitIconImage;
        Image compensationIconImage;
        Image timeUsedIconImage;
        Image timeBonusIconImage;
        Image vehicleBonusIconImage;
        Image horizontalLineImage;
        Image contentBgImage;
        Image rankIconImage;
        Image expBgImage;
        Image expBarImage;
        
        // Component - Text
        Text taskProfitValueText;
        Text taskProfitCaptionText;
        Text compensationValueText;
        Text compensationCaptionText;
        Text timeUsedContentText;
        Text timeUsedTitleText;
        Text timeBonusValueText;
        Text timeBonusCaptionText;
        Text vehicleBonusValueText;
        Text vehicleBonusCaptionText;
        Text totalProfitValueText;
        Text missionIdText;
        Text timeText;
        Text timeCaptionText;
        Text rankCaptionText;
        Text rankText;
        Text expGainText;
        Text nextLevelExpText;
        
        // Inputs
        protected void GetInput()
        {
            // Turns a left mouse press on PC, or a touch that has just begun on mobile, into a
            // screen click. The touch call writes the finger id into the base-class `fingerId`.
            // Other platforms produce no clicks here.
            switch (world.platform)
            {
                case Platform.PC:
                    if(world.b2Input.GetMouseButtonDown(0))
                    {
                        OnClickScreen();
                    }
                    break;

                case Platform.Mobile:
                    if (world.b2Input.GetTouchBegan(out fingerId))
                    {
                        OnClickScreen();
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Handles a screen click. While the tutorial is at step "E5" the click is ignored. Once
        /// the queue is empty, it plays a sound, removes the box, completes or abandons the
        /// mission, and opens the level map. Otherwise it restarts the head's coroutine with no
        /// wait, skipping one pending delay per click. Example: a click during the wait before the
        /// time bonus stops "WaitAndTimeBonusTweening" and runs it now, which makes
        /// "VehicleBonusTweening" the new head.
        /// </summary>
        protected void OnClickScreen()
        {
	        if(world.tutorialManager.step != null)
	        {
		        switch(world.tutorialManager.step.id)
		        {
			        case "E5":
			        	return;
		        }
	        }
            // The exit path runs only when every reveal link has at least started, because each
            // coroutine removes its name on entry.
            if(tweens.Count == 0)
            {
	            world.audioManager.Play("UISFX02_coinclap");
                manager.RemoveResultBox();

	            if(world.mission.isCompleted)
	            {
		            world.CompleteMission(world.mission.id);
	            }
	            else
	            {
		            world.AbandonMission(world.mission.id);
	            }
                
                world.uiManager.OnButtonClick("LevelMap");
            }
            else if(tweens.Count > 0)
            {
				// StopCoroutine by string stops the copy that is still waiting, so the step does
				// not run twice when the fresh copy starts.
				string _coroutine = "WaitAnd" + tween;
            	StopCoroutine(_coroutine);
               	StartCoroutine(_coroutine, 0f);
            }
        }
        
        /// <summary>
        /// Advances the head step of the frame-stepped path by one call. The step sizes use
        /// Time.fixedDeltaTime, so they assume one call per physics step. At the end it calls
        /// NextTween once `nextTween` has passed.
        /// </summary>
        void Tweening()
        {
            switch(tween)
            {
                case "Body_MoveIn":
					// Moves left by remaining distance × 2 × fixedDeltaTime / delay, an ease-out
					// that shrinks each call. With delay 0.25 and a 0.02 s step, each call covers
					// 16% of the remaining distance.
					float distPerWidth = Mathf.Abs(Vector2.Distance(rectTransform.anchoredPosition, original_Body_Pos) / MultipleScreens.width);
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x - MultipleScreens.width*distPerWidth*(Time.fixedDeltaTime/delay)*2f, rectTransform.anchoredPosition.y);
                    break;

                case "TaskProfit_MoveIn":
					distPerWidth = Mathf.Abs(Vector2.Distance(taskProfitValueText.rectTransform.anchoredPosition, original_TaskProfitContent_Pos) / taskProfitTweenX);
                    // Same ease-out for the row offset: with delay 0.5, a 0.02 s step and 100
                    // units left, the first call moves 8 units and the next about 7.36.
                    taskProfitValueText.rectTransform.anchoredPosition = new Vector2(taskProfitValueText.rectTransform.anchoredPosition.x - taskProfitTweenX*distPerWidth*(Time.fixedDeltaTime/delay)*2f, taskProfitValueText.rectTransform.anchoredPosition.y);
                    // Adds value × fixedDeltaTime / delay each call, so after `delay` seconds'
                    // worth of calls the counter reaches the full value. NextTween then snaps it
                    // to the exact number.
                    display_taskProfit += (Time.fixedDeltaTime/delay)*taskProfit;
                    taskProfitValueText.text = world.coinSign + Mathf.CeilToInt(display_taskProfit);
                    break;
                    
                case "Compensation_MoveIn":
					distPerWidth = Mathf.Abs(Vector2.Distance(compensationValueText.rectTransform.anchoredPosition, original_CompensationContent_Pos) / compensationTweenX);
                    compensationValueText.rectTransform.anchoredPosition = new Vector2(compensationValueText.rectTransform.anchoredPosition.x - compensationTweenX*distPerWidth*(Time.fixedDeltaTime/delay)*2f, compensationValueText.rectTransform.anchoredPosition.y);
                    display_compensation += (Time.fixedDeltaTime/delay)*compensation;
					// A compensation that rounds up to 0 shows a plain coin "0"; anything else
					// shows the coin sign, then "- ", then the rounded-up counter.
					string s = Mathf.CeilToInt(compensation) == 0 ?
						world.coinSign + '0' : world.coinSign + "- " + Mathf.CeilToInt(display_compensation);
                    compensationValueText.text = s;
                    break;
                    
                case "TimeUsed_MoveIn":
                    break;
                    
                case "TimeBonus_MoveIn":
					distPerWidth = Mathf.Abs(Vector2.Distance(timeBonusValueText.rectTransform.anchoredPosition, original_TimeBonusContent_Pos) / timeBonusTweenX);
                    timeBonusValueText.rectTransform.anchoredPosition = new Vector2(timeBonusValueText.rectTransform.anchoredPosition.x - timeBonusTweenX*distPerWidth*(Time.fixedDeltaTime/delay)*2f, timeBonusValueText.rectTransform.anchoredPosition.y);
                    display_timeBonus += (Time.fixedDeltaTime/delay)*timeBonus;
                    timeBonusValueText.text = world.coinSign + Mathf.CeilToInt(display_timeBonus);
                    break;
                    
                case "VehicleBonus_MoveIn":
					distPerWidth = Mathf.Abs(Vector2.Distance(vehicleBonusValueText.rectTransform.anchoredPosition, original_VehicleBonusContent_Pos) / vehicleBonusTweenX);
                    vehicleBonusValueText.rectTransform.anchoredPosition = new Vector2(vehicleBonusValueText.rectTransform.anchoredPosition.x - vehicleBonusTweenX*distPerWidth*(Time.fixedDeltaTime/delay)*2f, vehicleBonusValueText.rectTransform.anchoredPosition.y);
                    display_vehicleBonus += (Time.fixedDeltaTime/delay)*vehicleBonus;
                    vehicleBonusValueText.text = world.coinSign + Mathf.CeilToInt(display_vehicleBonus);
                    break;
                    
                case "TotalProfit_MoveIn":
					distPerWidth = Mathf.Abs(Vector2.Distance(totalProfitValueText.rectTransform.anchoredPosition, original_TotalProfitContent_Pos) / totalProfitTweenX);
                    totalProfitValueText.rectTransform.anchoredPosition = new Vector2(totalProfitValueText.rectTransform.anchoredPosition.x - totalProfitTweenX*distPerWidth*(Time.fixedDeltaTime/delay)*2f, totalProfitValueText.rectTransform.anchoredPosition.y);
                    display_totalProfit += (Time.fixedDeltaTime/delay)*totalProfit;
                    totalProfitValueText.text = world.coinSign + Mathf.CeilToInt(display_totalProfit);
                    break;
                    
                case "ExpGain_Display":
                    display_expGain += (Time.fixedDeltaTime/delay)*expGain;
                    expGainText.text = Data.XML.Manager.Global.localization["Result_ExpGain_Title"] + " + " + Mathf.CeilToInt(display_expGain);
                    break;
                    
                // Transfers experience into currentExp while the saved career level is below the
                // maximum and gain remains. Each call moves fixedDeltaTime / delay ×
                // display_expGain (6 per call with delay 1, step 0.02 and gain 300). When either
                // condition fails, it finishes the step through NextTween.
                case "ExpBar":
	                var careerLevelCount = Data.Preferences.Global.maxCareerLevel;
	                if(Data.Preferences.Global.careerLevel < careerLevelCount
						&& expGain > 0f)
	                {
	                    currentExp +=  (Time.fixedDeltaTime/delay)*display_expGain;
                    	expGain -= (Time.fixedDeltaTime/delay)*display_expGain;
                    	// Keeps the remaining gain from going below zero after the last partial
                    	// transfer.
                    	expGain = Mathf.Clamp(expGain, 0f, float.MaxValue);
	                    if(currentExp >= requiredLevelUpExp)
	                    {
	                        // A level-up here writes the saved career level directly and emits the
	                        // level icon at the caption's position, with y negated for the
	                        // particle system.
	                        Data.Preferences.Global.careerLevel++;
	                        rankCaptionText.text = Data.XML.Manager.Global.localization["Result_PlayerInfo_Title"] + '\n' + Data.Preferences.Global.GetCareerLevelName(Data.Preferences.Global.careerLevel);
	                        world.uiManager.particleSystem.Emit(Resources.Load("UI/Garage/icon_lvl") as Texture2D, new Vector3(rankCaptionText.rectTransform.anchoredPosition.x, -rankCaptionText.rectTransform.anchoredPosition.y), 1f, 2f, 1f, 0f, 0f, false, Vector2.zero, 0f);
	                    }
	                    
	                    // Recomputes the remaining amount against the threshold of the possibly
	                    // new level, then refreshes the text and fill from it.
	                    requiredLevelUpExp = Data.Preferences.Global.nextLevelExp[Data.Preferences.Global.careerLevel] - currentExp;
	                    string text = Data.Preferences.Global.careerLevel >= Data.Preferences.Global.maxCareerLevel ? Data.XML.Manager.Global.localization["Result_LevelMax"] : Data.XML.Manager.Global.localization["Result_Exp_Title"] + " " + Mathf.CeilToInt(requiredLevelUpExp);
	                    nextLevelExpText.text = text;
	
	                    float fillAmount = currentExp / requiredLevelUpExp;
	                    expBarImage.fillAmount = fillAmount;
	                }
                    else
                    {
                        NextTween();
                    }
                    break;
            }
            
            // Time-based advance: once `delay` seconds have passed since the step began, the step
            // is finished and the queue moves on.
            if(Time.time < nextTween) return;
            NextTween();
        }
        /// <summary>
        /// Finishes the head step and pops it. It snaps that step's element and counter to their
        /// final state, and fades in the row the next step animates. Then it removes index 0 from
        /// both queues, sets `nextTween` from the new head's delay, and plays a clang unless the
        /// queue is empty or the new head is "Idle". `tweens[0]` throws on an empty list, so this
        /// may only be called while a step is pending.
        /// </summary>
        void NextTween()
        {
            switch(tweens[0])
            {
                case "Body_MoveIn":
                    // Ending the body move-in reveals the task-profit row, which the next step
                    // animates.
                    rectTransform.anchoredPosition = new Vector2(original_Body_Pos.x, original_Body_Pos.y);
                    taskProfitValueText.CrossFadeAlpha(1f, 1f, false);
                    taskProfitIconImage.CrossFadeAlpha(1f, 1f, false);
                    taskProfitCaptionText.CrossFadeAlpha(1f, 1f, false);
                    break;

                case "TaskProfit_MoveIn":
                    taskProfitValueText.rectTransform.anchoredPosition = new Vector2(original_TaskProfitContent_Pos.x, original_TaskProfitContent_Pos.y);
                    display_taskProfit = taskProfit;
                    taskProfitValueText.text = world.coinSign + Mathf.CeilToInt(display_taskProfit);
                    compensationValueText.CrossFadeAlpha(1f, 1f, false);
                    compensationIconImage.CrossFadeAlpha(1f, 1f, false);
                    compensationCaptionText.CrossFadeAlpha(1f, 1f, false);
                    break;
                    
                case "Compensation_MoveIn":
                    // Text Compensation
                    compensationValueText.rectTransform.anchoredPosition = new Vector2(original_CompensationContent_Pos.x, original_CompensationContent_Pos.y);
                    display_compensation = compensation;
					string s = Mathf.CeilToInt(compensation) == 0 ?
						world.coinSign + '0' : world.coinSign + "- " + Mathf.CeilToInt(display_compensation);
					compensationValueText.text = s;
                    timeBonusValueText.CrossFadeAlpha(1f, 1f, false);
                    timeBonusIconImage.CrossFadeAlpha(1f, 1f, false);
                    timeBonusCaptionText.CrossFadeAlpha(1f, 1f, false);
                    break;
                    
                case "TimeUsed_MoveIn":
                    break;
                    
                case "TimeBonus_MoveIn":
                    timeBonusValueText.rectTransform.anchoredPosition = new Vector2(original_TimeBonusContent_Pos.x, original_TimeBonusContent_Pos.y);
                    display_timeBonus = timeBonus;
                    timeBonusValueText.text = world.coinSign + Mathf.CeilToInt(display_timeBonus);
                    vehicleBonusValueText.CrossFadeAlpha(1f, 1f, false);
                    vehicleBonusIconImage.CrossFadeAlpha(1f, 1f, false);
                    vehicleBonusCaptionText.CrossFadeAlpha(1f, 1f, false);
                    foreach(Image _image in vehicleIconImages)
                    {
                        _image.CrossFadeAlpha(1f, 1f, false);
                    }
                    break;
                    
                case "VehicleBonus_MoveIn":
                    vehicleBonusValueText.rectTransform.anchoredPosition = new Vector2(original_VehicleBonusContent_Pos.x, original_VehicleBonusContent_Pos.y);
                    display_vehicleBonus = vehicleBonus;
                    vehicleBonusValueText.text = world.coinSign + Mathf.CeilToInt(display_vehicleBonus);
                    totalProfitValueText.CrossFadeAlpha(1f, 1f, false);
                    break;
                    
                case "TotalProfit_MoveIn":
                    totalProfitValueText.rectTransform.anchoredPosition = new Vector2(original_TotalProfitContent_Pos.x, original_TotalProfitContent_Pos.y);
                    display_totalProfit = totalProfit;
                    totalProfitValueText.text = world.coinSign + Mathf.CeilToInt(display_totalProfit);
                    break;
                    
                case "ExpGain_Display":
                    display_expGain = expGain;
                    expGainText.text = Data.XML.Manager.Global.localization["Result_ExpGain_Title"] + " + " + Mathf.CeilToInt(display_expGain);
                    break;
                    
                case "ExpBar":
	                // Settles experience in one go. currentExp becomes the saved experience plus
	                // the shown gain, and the remainder is measured against the saved career
	                // level's threshold. CheckLevelUp then repeats until no further level is
	                // gained, and the result is stored back into the saved experience.
	                currentExp = Data.Preferences.Global.exp + display_expGain;
	                requiredLevelUpExp = Data.Preferences.Global.nextLevelExp[Data.Preferences.Global.careerLevel] - currentExp;
	                // A threshold of float.MaxValue marks the top level and selects the max text
	                // instead of a number.
	                string text = Data.Preferences.Global.nextLevelExp[Data.Preferences.Global.careerLevel] >= float.MaxValue ? Data.XML.Manager.Global.localization["Result_LevelMax"] : Data.XML.Manager.Global.localization["Result_Exp_Title"] + " " + Mathf.CeilToInt(requiredLevelUpExp);
	                nextLevelExpText.text = text;
                    isCheckingLevelup = true;
                    while(isCheckingLevelup)
                    {
                        isCheckingLevelup = CheckLevelUp();
                    }
                    Data.Preferences.Global.exp = currentExp;
                    break;
            }
                    
            tweens.RemoveAt(0);
            delays.RemoveAt(0);
            // Uses the delay of the new head. With the queue now empty, `delay` is float.MaxValue
            // and Time.time + MaxValue stays at MaxValue, so the time check in Tweening never
            // passes again.
            nextTween = Time.time + delay;
            
            Debug.Log("ApplyTween ("+tween+")");
            
            if(tweens.Count == 0)
            {
            }
            else
            {
	            // The sound marks the start of each new step; an "Idle" entry starts silently.
	            switch(tweens[0])
	            {
		            case "Idle":
		            	break;
		            default:
	                	world.audioManager.Play("UISFX01_clang-ping");
	                	break;
	            }
            }
        }
        
        /// <summary>
        /// Applies at most one level-up per call and returns true when it did, so the caller loops
        /// until false. Example with thresholds [100, 300, 600], level 0 and currentExp 350: level
        /// 0 → 1, then 1 → 2, then 350 &lt; 600 returns false. At or above maxCareerLevel it shows
        /// the max text or the remaining amount, fills the bar and stops. It reads
        /// `nextLevelExp[careerLevel]` even then, so the array needs an entry at that index.
        /// </summary>
        bool CheckLevelUp()
        {
	        var careerLevelCount = Data.Preferences.Global.maxCareerLevel;
	        if (Data.Preferences.Global.careerLevel >= careerLevelCount)
	        {
		        string text = Data.Preferences.Global.nextLevelExp[Data.Preferences.Global.careerLevel] == float.MaxValue ? Data.XML.Manager.Global.localization["Result_LevelMax"] : Data.XML.Manager.Global.localization["Result_Exp_Title"] + " " + Mathf.CeilToInt(requiredLevelUpExp);
		        nextLevelExpText.text = text;
		        expBarImage.fillAmount = 1f;
		        return false;
	        }
	        else if (currentExp >= Data.Preferences.Global.nextLevelExp[Data.Preferences.Global.careerLevel])
	        {
		        // Stores the experience before raising the level, so the saved pair reflects the
		        // moment of the level-up.
		        Data.Preferences.Global.exp = currentExp;
                Data.Preferences.Global.careerLevel++;
                world.uiManager.particleSystem.Emit(Resources.Load("UI/Garage/icon_lvl") as Texture2D, new Vector3(rankCaptionText.rectTransform.anchoredPosition.x, -rankCaptionText.rectTransform.anchoredPosition.y), 1f, 2f, 1f, 0f, 0f, false, Vector2.zero, 0f);
                rankCaptionText.text = Data.XML.Manager.Global.localization["Result_PlayerInfo_Title"] + '\n' + Data.Preferences.Global.GetCareerLevelName(Data.Preferences.Global.careerLevel);
                requiredLevelUpExp = Data.Preferences.Global.nextLevelExp[Data.Preferences.Global.careerLevel] - currentExp;
                string text = Data.Preferences.Global.nextLevelExp[Data.Preferences.Global.careerLevel] == float.MaxValue ? Data.XML.Manager.Global.localization["Result_LevelMax"] : Data.XML.Manager.Global.localization["Result_Exp_Title"] + " " + Mathf.CeilToInt(requiredLevelUpExp);
                nextLevelExpText.text = text;

                float fillAmount = currentExp / requiredLevelUpExp;
                expBarImage.fillAmount = fillAmount;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// iTween calls the methods from here down by their string names, with each interpolated
        /// float. A rename must be matched in the "onupdate" or "oncomplete" string of its ValueTo
        /// hash. The position callbacks copy the Vector2, change one axis and write it back,
        /// because anchoredPosition returns a copy.
        /// </summary>
        private void OnSlideInValueToUpdate(float _val)
        {
            Vector2 _pos = anchoredPosition;
            _pos.x = _val;
            anchoredPosition = _pos;
        }
        private void OnTaskProfitValueToUpdate(float _val)
        {
            // ToString("0") rounds to the nearest whole number, so 1233.6 shows as 1234.
            taskProfitValueText.text = world.coinSign + _val.ToString("0");
        }
        private void OnTaskProfitSlideInUpdate(float _val)
        {
            Vector2 _pos = taskProfitValueText.rectTransform.anchoredPosition;
            _pos.x = _val;
            taskProfitValueText.rectTransform.anchoredPosition = _pos;
        }
        private void OnCompensationValueToUpdate(float _val)
        {
            // Only an exact 0 shows the plain coin "0"; any other value shows "- ", the coin sign
            // and the rounded value.
            compensationValueText.text = _val == 0f ? world.coinSign + '0' : "- " + world.coinSign + _val.ToString("0");
        }
        private void OnCompensationSlideInUpdate(float _val)
        {
            Vector2 _pos = compensationValueText.rectTransform.anchoredPosition;
            _pos.x = _val;
            compensationValueText.rectTransform.anchoredPosition = _pos;
        }
        private void OnTimeBonusValueToUpdate(float _val)
        {
            timeBonusValueText.text = world.coinSign + _val.ToString("0");
        }
        private void OnTimeBonusSlideInUpdate(float _val)
        {
            Vector2 _pos = timeBonusValueText.rectTransform.anchoredPosition;
            _pos.x = _val;
            timeBonusValueText.rectTransform.anchoredPosition = _pos;
        }
        private void OnVehicleBonusValueToUpdate(float _val)
        {
            vehicleBonusValueText.text = world.coinSign + _val.ToString("0");
        }
        private void OnVehicleBonusSlideInUpdate(float _val)
        {
            Vector2 _pos = vehicleBonusValueText.rectTransform.anchoredPosition;
            _pos.x = _val;
            vehicleBonusValueText.rectTransform.anchoredPosition = _pos;
        }
        private void OnTotalProfitValueToUpdate(float _val)
        {
            totalProfitValueText.text = world.coinSign + _val.ToString("0");
        }
        private void OnTotalProfitSlideInUpdate(float _val)
        {
            Vector2 _pos = totalProfitValueText.rectTransform.anchoredPosition;
            _pos.x = _val;
            totalProfitValueText.rectTransform.anchoredPosition = _pos;
        }
        private void OnMissionIdSlideInUpdate(float _val)
        {
            Vector2 _pos = missionIdText.rectTransform.anchoredPosition;
            _pos.y = _val;
            missionIdText.rectTransform.anchoredPosition = _pos;
        }
        private void OnTimeSlideInUpdate(float _val)
        {
            Vector2 _pos = timeText.rectTransform.anchoredPosition;
            _pos.x = _val;
            timeText.rectTransform.anchoredPosition = _pos;
        }
        /// <summary>
        /// Rebuilds "used / limit" from the animated used time. 75.3 gives floor(75.3 / 60) = 1
        /// minute and ceil(15.3) = 16 seconds, so "01'16 / …" with the fixed limit after the slash.
        /// </summary>
        private void OnTimeUsedValueToUpdate(float _val)
        {
            float _minutes, _seconds;
            string _text = string.Empty;
            _minutes = Mathf.Abs(Mathf.FloorToInt(_val / 60f));
            _seconds = Mathf.Abs(Mathf.CeilToInt(_val % 60f));
            _text += _minutes.ToString("00") + "'" + _seconds.ToString("00") + " / ";
            _minutes = Mathf.Abs(Mathf.FloorToInt(timeLimited / 60f));
            _seconds = Mathf.Abs(Mathf.CeilToInt(timeLimited % 60f));
            _text += _minutes.ToString("00") + "'" + _seconds.ToString("00");
            timeText.text = _text;
        }
        private void OnRankCaptionSlideInUpdate(float _val)
        {
            Vector2 _pos = rankCaptionText.rectTransform.anchoredPosition;
            _pos.y = _val;
            rankCaptionText.rectTransform.anchoredPosition = _pos;
        }
        private void OnRankSlideInUpdate(float _val)
        {
            Vector2 _pos = rankText.rectTransform.anchoredPosition;
            _pos.x = _val;
            rankText.rectTransform.anchoredPosition = _pos;
        }
        private void OnExpGainValueToUpdate(float _val)
        {
            expGainText.text = Data.XML.Manager.Global.localization["Result_ExpGain_Title"] + " + " + _val.ToString("0");
        }
        private void OnExpGainSlideInUpdate(float _val)
        {
            Vector2 _pos = expGainText.rectTransform.anchoredPosition;
            _pos.y = _val;
            expGainText.rectTransform.anchoredPosition = _pos;
        }
        /// <summary>
        /// Maps the animated experience onto the band of the current level with the same formula as
        /// AddExpBar, clamped to 0–1. Reaching the threshold gives exactly 1, which the completion
        /// handler tests for.
        /// </summary>
        private void OnExpBarImageValueToUpdate(float _val)
        {
			float _defaultExp = currentLevel == 0 ? 0 : Data.Preferences.Global.nextLevelExp[currentLevel-1];
            expBarImage.fillAmount = (_val - _defaultExp) / (Data.Preferences.Global.nextLevelExp[currentLevel] - _defaultExp);
            expBarImage.fillAmount = Mathf.Clamp(expBarImage.fillAmount, 0f, 1f);
        }
        /// <summary>
        /// Runs when a bar animation ends and handles one level-up of the coroutine path. A bar
        /// that did not reach exactly 1 stops the chain. A full bar moves experience to the
        /// threshold and raises `currentLevel`, refreshes the texts and resets the fill, pops the
        /// rank name in, then starts the next round unless the saved data reports the top level.
        /// Example with thresholds [100, 300, 600], currentExp 80, gain 300: rounds end at 100
        /// (full), 300 (full), then 380, with fill (380 - 300) / 300 ≈ 0.27.
        /// </summary>
        private void OnExpBarImageValueToComplete()
        {
            if(expBarImage.fillAmount == 1f)
            {
                // Subtracts what was spent filling the level; in the example above 300 becomes
                // 280, then 80.
                expGain  -= requiredLevelUpExp;
                currentExp = Data.Preferences.Global.nextLevelExp[currentLevel];
                // Only this box's level counter changes here; this method reads
                // Data.Preferences.Global but does not write it.
                currentLevel++;
                requiredLevelUpExp = Data.Preferences.Global.nextLevelExp[currentLevel] - currentExp;
                rankText.text = Data.Preferences.Global.GetCareerLevelName(currentLevel);
                expGainText.text = Data.XML.Manager.Global.localization["Result_ExpGain_Title"] + " + " + Mathf.CeilToInt(expGain).ToString("0");
                nextLevelExpText.text = currentLevel == Data.Preferences.Global.maxCareerLevel ? Data.XML.Manager.Global.localization["Result_LevelMax"] : Data.XML.Manager.Global.localization["Result_Exp_Title"] + " " + Mathf.CeilToInt(requiredLevelUpExp).ToString("0");
                float _defaultExp = currentLevel == 0 ? 0 : Data.Preferences.Global.nextLevelExp[currentLevel-1];
				// The new band starts exactly at currentExp, so the fill restarts at 0.
				expBarImage.fillAmount = (currentExp - _defaultExp) / (Data.Preferences.Global.nextLevelExp[currentLevel] - _defaultExp);
                
                float from = 0f;
                float to = 1f;
                
                // Scales the rank name from 0 to 1 over 0.5 s with an overshooting ease, so it
                // pops in.
                iTween.ValueTo(gameObject, iTween.Hash("name", name + "|RankEnlargeValueTo", "from", from, "to", to, "time", 0.5, "easetype", iTween.EaseType.easeOutBack, "onupdate", "OnRankEnlargeValueToUpdate"));
                // An instant hide followed by a 0.5 s fade-in makes the new rank name appear while
                // it grows.
                this.rankText.CrossFadeAlpha(0f, 0f, false);
                this.rankText.CrossFadeAlpha(1f, 0.5f, false);
                
                // At the top level no further rounds start, so the counters stay where this round
                // left them.
                if(Data.Preferences.Global.isLevelMax) return;
                
                // The next round uses the same three linked ValueTos as WaitAndExpTweening, now
                // against the new level's threshold. The bar's "oncomplete" re-enters this method,
                // so one round runs per level gained.
                from = expGain;
                to = Mathf.Max(expGain - requiredLevelUpExp, 0f);
                iTween.ValueTo(gameObject, iTween.Hash("name", name + "|ExpGainValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnExpGainValueToUpdate"));
                
                from = currentExp;
                to = Mathf.Min(currentExp + expGain, Data.Preferences.Global.nextLevelExp[currentLevel]);
                iTween.ValueTo(gameObject, iTween.Hash("name", name + "|ExpBarImageValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnExpBarImageValueToUpdate", "oncomplete", "OnExpBarImageValueToComplete"));
                
                from = requiredLevelUpExp;
                to = Mathf.Max(Data.Preferences.Global.nextLevelExp[currentLevel] - (currentExp + expGain), 0f);
                iTween.ValueTo(gameObject, iTween.Hash("name", name + "|NextLevelExpValueTo", "from", from, "to", to, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "OnNextLevelExpValueToUpdate"));
            }
        }
        private void OnNextLevelExpSlideInUpdate(float _val)
        {
            Vector2 _pos = nextLevelExpText.rectTransform.anchoredPosition;
            _pos.x = _val;
            nextLevelExpText.rectTransform.anchoredPosition = _pos;
        }
        private void OnNextLevelExpValueToUpdate(float _val)
        {
            // At the maximum level it shows the max text; otherwise it shows the exp title and the
            // animated value rounded up.
            var s = currentLevel == Data.Preferences.Global.maxCareerLevel ? Data.XML.Manager.Global.localization["Result_LevelMax"] : Data.XML.Manager.Global.localization["Result_Exp_Title"] + " " + Mathf.CeilToInt(_val).ToString("0");
            nextLevelExpText.text = s;
        }
        private void OnRankEnlargeValueToUpdate(float _val)
        {
             // Uniform scale from the rank pop-in tween; easeOutBack briefly pushes it past 1
             // before it settles.
             rankText.rectTransform.localScale = Vector3.one * _val;
        }
    }
}
