/*
 * Base for bus stop points that run a timed passenger transfer for the bus minigame. Awake finds
 * or adds the MinigameBus, calls the MainAwake hook and disables the component, so Update does
 * nothing until StartLoading enables it. While m_Loading is set, each frame adds to m_Time until
 * it reaches m_TimeTarget; then EndLoading calls Disconnect, which gives the car back to its
 * driver. Subclasses supply the popups, the GUI and how the passenger task's percentage grows.
 */
using System.Collections.Generic;
using UnityEngine;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class BusStop : MonoBehaviour {
    public BusStopType m_BusStopType;
    public GuiPopupBusStop m_GuiBusStop;
    public MinigameBus m_Minigame;
    public bool m_Destabilize;
    public bool m_Loading;
    public List<Operation> m_Operations;
    public int m_OperationIndex;
    public float m_TimeTarget;
    public float m_Time;
    public float LoadingPercent {
        get {
            // Returns 0 when m_TimeTarget is 0 or less instead of dividing; e.g. 1.5 of 3 seconds
            // gives 0.5, shown as "50%".
            return m_TimeTarget > 0 ? m_Time / m_TimeTarget : 0;
        }
    }
    public string Percentage {
        get {
            return string.Format("{0:00}%", LoadingPercent * 100.0f);
        }
    }
    public string LoadingLabel {
        get {
            return "Loading...... " + Percentage;
        }
    }
    public Operation CurrentOperation {
        get {
            // Null once m_OperationIndex has passed the last queued operation.
            if (m_Operations.Count == 0 || m_OperationIndex >= m_Operations.Count) {
                return null;
            }
            return (m_Operations[m_OperationIndex]);
        }
    }
    void Awake () 
    {
        m_Operations = new List<Operation>();
        m_Minigame = transform.GetComponent<MinigameBus>();
        if (m_Minigame == null) {
            m_Minigame = gameObject.AddComponent<MinigameBus>();
        }
        m_Minigame.SetBusStop (this);
        m_Minigame.Init ();
        MainAwake();
        if (enabled) {
            enabled = false;
        }
    }
	void Update () {
        MainUpdate();
    }
    protected virtual void MainAwake() 
    {
    }
    protected virtual void MainUpdate() 
    {
        if (m_Loading) {
            Loading ();
        }
    }
    protected virtual void ShowGui() 
    {
    }
    protected virtual void BusStopPopupCallback(bool flag) 
    {
    }
    protected virtual void Disconnect() 
    {
        CarDriver driver = m_Minigame.m_MinigameCar.GetComponent<CarDriver>();
        driver.DriverHaveControl();
        m_Destabilize = true;
        if (m_GuiBusStop != null) {
            m_GuiBusStop.Close();
            m_GuiBusStop = null;
        }
    }
    public virtual void StartLoading() 
    {
        if (!enabled) {
            enabled = true;
        }
        m_Time = 0;
        m_Loading = true;
        ShowGui ();
    }
    public virtual void Loading() 
    {
        m_Time += Time.deltaTime;
		// Needs a current operation with a Passenger task, and the percentage set here is not
		// clamped.
		Task task = CurrentOperation.FindTask(Task.Type.Passenger);
        task.percentage = (m_Time / m_TimeTarget) * 100;
		if (m_Time >= m_TimeTarget) {
			EndLoading();
		}
    }
    public virtual void EndLoading()
    {
        m_Loading = false;
        Disconnect ();
    }
    public virtual void OnConnected() {
    }
    public virtual void OnDisconnected() {
    }
    public virtual void SetOperatingGate(Operation gate)
    {
        // Appends without checking, so the same operation can be queued twice.
        m_Operations.Add (gate);
    }
}

}
