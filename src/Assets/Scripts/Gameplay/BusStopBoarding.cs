/*
 * Bus stop where passengers board. Loading fills the first half of the passenger task, then the
 * stop hands the operation to the bus so a later stop can finish it.
 */
using UnityEngine;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class BusStopBoarding : BusStop {
    protected override void MainAwake() {
        m_BusStopType = BusStopType.BOARDING;
    }
    public override void OnConnected() {
    }
    public override void OnDisconnected() {
    }
    /// <summary>
    /// Reply method named by the popups: yes starts loading, and no lets the driver leave.
    /// </summary>
    protected override void BusStopPopupCallback(bool flag) {
        if (flag) {
            StartLoading();
        } else {
            Disconnect();
        }
    }
    private void AskBoarding()
    {
        PopupManager.PopupHandler.AskQuestion(gameObject, "Boarding", "Do you want to let passenger get on the bus ?", "BusStopPopupCallback");         
    }
    private void ShowMsg()
    {
        PopupManager.PopupHandler.ShowInfo(gameObject, "Boarding", "You have no passenger to boarding.", "BusStopPopupCallback");
    }
    private void ConnectFail()
    {
        ShowMsg();
    }
    protected override void ShowGui() {
        // Each call adds a new popup component, which Disconnect closes.
        m_GuiBusStop = gameObject.AddComponent<GuiPopupBusStop> ();
        m_GuiBusStop.SetBusStop (this);
        m_GuiBusStop.Show (true);
    }
    public override void Loading()
    {
        m_Time += Time.deltaTime;
        Task task = CurrentOperation.FindTask(Task.Type.Passenger);
        // Boarding covers 0 to 50 percent; e.g. 2 of 4 seconds gives 25.
        task.percentage = (Mathf.Clamp(m_Time / m_TimeTarget, 0f, 1f)) * 50;
        Debug.Log("Percentage (BusStopBoarding): " + task.percentage + "%");
        if (m_Time >= m_TimeTarget) {
            EndLoading ();
        }
    }
    public override void EndLoading()
    {
        Debug.Log("Bus Stop Boarding End Loading");
        CarMachine_Bus carMachine = m_Minigame.m_MinigameCar.GetComponent<CarMachine_Bus> ();
        // CurrentOperation is read before the index moves on, so the bus carries the operation
        // that was just served.
        carMachine.m_CurrentGate = CurrentOperation;
        ++m_OperationIndex;
        base.EndLoading ();
    }
}

}
