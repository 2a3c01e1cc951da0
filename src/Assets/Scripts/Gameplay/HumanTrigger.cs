/*
 * A trigger volume on an airplane that ends the walk to the plug-in point. When an object named
 * Human with a Human component enters, the trigger starts the airplane's electricity minigame and
 * removes the plug the character carries. It then freezes the character and sets its action to
 * ElectricityPlugIn. Init creates the box trigger and two child markers, FixCam and SkinPos, and
 * then a fixed camera setting aimed at FixCam, which must already exist. SkinPos tweens an object
 * onto the SkinPos marker and starts the minigame when the move ends.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class HumanTrigger : MonoBehaviour
    {
        public GameObject fixCamObj;
        public CameraInfo fixCamInfo;

        public GameObject skinPosObj;

        public Human human;

        public AirplaneBackup airplane;

        void OnTriggerEnter(Collider other)
        {
            GameObject obj = other.gameObject;
            // Only an object named exactly Human passes; any other object is ignored.
            if (obj.name != "Human") return;

            human = obj.GetComponent<Human>();
            if (human == null) { Debug.Log("Human is not existed!"); return; }

            Debug.Log("Human Enter");

            airplane.AddMinigameElectricity(new Vector3(0, 50, 0), Vector3.zero);

            human.RemovePlug();
            human.Freeze();
            human.action = Human.Action.ElectricityPlugIn;
        }

        public void Init()
        {
            AddCollider();
            AddFixCam();
            AddSkinPos();

            SetCameraInfo();
        }

        public void SetCameraInfo()
        {
            fixCamInfo = new CameraInfo();
            fixCamInfo.m_CameraType = CameraType.FIXED;
            fixCamInfo.m_MinAngleH = 0;
            fixCamInfo.m_MaxAngleH = 0;
            fixCamInfo.m_MinAngleV = 0;
            fixCamInfo.m_MaxAngleV = 0;
            fixCamInfo.m_MinDisance = 0;
            fixCamInfo.m_MaxDisance = 0;
            fixCamInfo.m_RotSpeed = 0.1f;
            fixCamInfo.m_ZoomSpeed = 1.0f;
            fixCamInfo.m_FlyTo = true;
            fixCamInfo.m_TargetPos = fixCamObj.transform;
            fixCamInfo.m_LookAt = fixCamObj.transform;
            fixCamInfo.m_LookTarget = fixCamObj;
        }

        public void SkinPos(GameObject obj)
        {
            if (skinPosObj == null) return;
            if (obj == null) return;

            Vector3 pos = skinPosObj.transform.position;
            Vector3 rot = skinPosObj.transform.eulerAngles;

            // Both tweens take one second. Only the move has a completion callback, which is sent
            // to OnSkinPosComplete on this trigger.
            iTween.MoveTo(obj, iTween.Hash(
                "position", pos,
                "time", 1,
                "oncomplete", "OnSkinPosComplete",
                "oncompletetarget", gameObject
            ));
            iTween.RotateTo(obj, iTween.Hash(
                "rotation", rot,
                "time", 1
            ));
        }

        public void OnSkinPosComplete()
        {
            Debug.Log("OnSkinPosComplete (Human Trigger)");

            // Uses the same arguments as OnTriggerEnter.
            airplane.AddMinigameElectricity(new Vector3(0, 50, 0), Vector3.zero);
        }

        public void AddCollider()
        {
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;
        }

        public void AddFixCam()
        {
            fixCamObj = new GameObject("FixCam");
            fixCamObj.transform.parent = transform;
            fixCamObj.transform.localPosition = new Vector3(0, 0.25f, 0);
            fixCamObj.transform.localEulerAngles = Vector3.zero;
            fixCamObj.transform.localScale = Vector3.one;
        }

        public void AddSkinPos()
        {
            skinPosObj = new GameObject("SkinPos");
            skinPosObj.transform.parent = transform;
            // The same local spot as FixCam, 0.25 units above the trigger's origin.
            skinPosObj.transform.localPosition = new Vector3(0, 0.25f, 0);
            skinPosObj.transform.localEulerAngles = Vector3.zero;
            skinPosObj.transform.localScale = Vector3.one;
        }
    }
}
