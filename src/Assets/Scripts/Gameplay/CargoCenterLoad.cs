/*
 * Runs a cargo-loading station for departure operations. On connect it collects the mission's
 * departure operations that have a cargo task and shows a popup for this center. The player pages
 * through those operations, adds random cargo to free dollies tagged with the current operation,
 * and can drop the most recent one. Once loading starts, each update advances it while m_Loading
 * is set, and disconnecting clears the added dollies.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class CargoCenterLoad : CargoCenter {
    /// <summary>
    /// Raw page counter that NextPage and PrevPage wrap; readers should go through PageIndex, which
    /// clamps it.
    /// </summary>
    public int m_PageIndex;
    /// <summary>
    /// Dollies filled here, in order of addition, so DropCargo can undo the newest first.
    /// </summary>
    public List<CarDolly> m_AddedDolly;
    public List<int> m_CargoTakenBefore;
    public Operation CurrentOperation {
        get {
            return PageIndex >= 0 ? operations[PageIndex] : null;
        }
    }
    public int PageIndex {
        get {
            // With no operations the range is 0 to -1, and Mathf.Clamp then yields -1 for an index
            // of 0, so CurrentOperation returns null instead of indexing.
            return Mathf.Clamp(m_PageIndex, 0, operations.Count - 1);
        }
    }
    public string PageLabel {
        get {
            // One-based for display: index 2 of 5 operations gives "3 / 5".
            return (PageIndex + 1) + " / " + operations.Count;
        }
    }
    protected override void MainAwake() {
        m_CenterType = CargoCenterType.LOAD;
        m_AddedDolly = new List<CarDolly>();
		m_CargoTakenBefore = new List<int>();
    }
    protected override bool IsMyTypeOfOperation(Operation operation) {
        return operation.IsDeparture;
    }
    protected override void MainUpdate()
    {
        if (m_Loading) {
            Loading();
        }
    }
    public override void OnConnected() {
		FindOperations ();
        ShowGui ();
    }
    public override void ShowGui() {
        m_CenterPopup = gameObject.AddComponent<GuiPopupCargoTest> ();
        m_CenterPopup.SetCenter (this);
        m_CenterPopup.Show (true);
    }
    protected override void FindOperations ()
    {

		m_CargoTakenBefore.Clear ();
        base.FindOperations();
        if (mission != null) {
            foreach (Operation operation in mission.operations) {
                if (operation.HasTask(Task.Type.Cargo) && IsMyTypeOfOperation(operation)) {
                    AddOperation(operation);
                }
            }
        }
    }
    protected override void AddOperation(Operation operation) {
        base.AddOperation(operation);
    }
    protected override void OnPopupResponse(bool flag)
    {
        if (flag)
        {
            StartLoading ();
        }
        // Re-enables the component whether or not loading was accepted.
        enabled = true;
    }
    public override void OnDisconnected() {
        base.OnDisconnected();
        m_AddedDolly.Clear ();
    }
    protected override void StartLoading()
    {
        m_Loading = true;
        // Duration scales with the dollies added: 4 dollies give a target of 12.
        m_TimeTarget = m_AddedDolly.Count * 3;
        m_Time = 0;
    }
    public void Exit() {
        // Confirmation is only asked when there is cargo to load.
        if (m_AddedDolly.Count > 0) {
            AskQuestion ("Load Cargo", "Are you sure ?");
        } else {
            Disconnect();
        }
    }
    public void NextPage()
    {
        ++m_PageIndex;
        if (m_PageIndex >= operations.Count)
        {
            m_PageIndex = 0;
        }
    }
    public void PrevPage()
    {
        --m_PageIndex;
        if (m_PageIndex < 0)
        {
            m_PageIndex = operations.Count - 1;
        }
    }
    public void AddCargo()
    {
        // Picks the first dolly that has a cargo slot but no cargo yet.
        CarDolly dolly = DollyList.Find(item => item.m_CargoPos != null && item.m_Cargo == null);
        if (dolly != null) {
            AddCargo(dolly);
        }
    }
    void AddCargo(CarDolly dolly) {
        dolly.RandomCargo();
        Cargo cargo = dolly.m_Cargo.GetComponent<Cargo>();
        // Ties the new cargo to the operation on the page shown now.
        cargo.m_Operation = CurrentOperation;
        m_AddedDolly.Add(dolly);
    }
    public void DropCargo()
    {
        if (m_AddedDolly.Count > 0) {
            m_AddedDolly[m_AddedDolly.Count - 1].DestroyCargo();
            m_AddedDolly.RemoveAt(m_AddedDolly.Count - 1);
        }
    }
}

}
