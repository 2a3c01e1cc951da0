/*
 * Cargo center for arrivals. On connect it gathers the attached dollies whose cargo belongs to an
 * arrival operation and asks to unload them. Unloading takes 3 seconds per dolly, with an
 * "UnLoading..." popup box shown meanwhile.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class CargoCenterUnload : CargoCenter {
    public List<CarDolly> m_UnloadDolly;
    protected override void MainAwake() {
        m_CenterType = CargoCenterType.UNLOAD;
        m_UnloadDolly = new List<CarDolly>();
    }
    protected override void StartLoading()
    {
        m_Loading = true;
        // For example, 2 dollies give 6 seconds. Setting enabled lets Update drive Loading after
        // AskQuestion disabled the component.
        m_TimeTarget = m_UnloadDolly.Count * 3;
        m_Time = 0;
        enabled = true;
        world.uiManager.AddPopupBox(PopupBox.Type.None, "Cargo Center", new GUIContent("UnLoading..."), null, gameObject, string.Empty);
    }
    protected override void EndLoading() {
        base.EndLoading();
        foreach (CarDolly dolly in m_UnloadDolly) {
            Cargo cargo = dolly.m_Cargo.GetComponent<Cargo>();
        }
        // Removes the box that StartLoading added.
        world.uiManager.RemovePopupBoxes(gameObject);
    }
    protected override void FindOperations()
    {
        m_UnloadDolly.Clear();
        for (int i = 0; i < DollyList.Count; ++i) {
            // Dollies without cargo are skipped, and any cargo present must have an operation,
            // since IsArrival is read from it.
            if (DollyList[i].m_Cargo == null) {
                continue;
            }
            Cargo cargo = DollyList[i].m_Cargo.GetComponent<Cargo>();
            if (IsMyTypeOfOperation(cargo.m_Operation)) {
                m_UnloadDolly.Add(DollyList[i]);
                Debug.Log("FindOperations: " + cargo + "|" + cargo.m_Operation);
                // Adds one entry per matching dolly, so two dollies of the same operation add it
                // twice.
                AddOperation(cargo.m_Operation);
            }
        }
    }
    protected override bool IsMyTypeOfOperation(Operation operation) {
        return operation.IsArrival;
    }
    public override void OnConnected() {
        FindOperations ();
        if (m_UnloadDolly.Count > 0) {
            AskQuestion ("Unload Cargo", "Do you want to unload cargo ?");
        } else {
            ShowGui();
        }
    }
    public override void OnDisconnected() {
        // Resets the same state as the base method, without calling it.
        m_Destabilize = false;
        if (enabled) {
            enabled = false;
        }
    }
    protected override void OnPopupResponse(bool flag)
    {
        if (flag) {
            StartLoading ();
        } else {
            Disconnect();
        }
    }
    public override void ShowGui()
    {
    }
}

}
