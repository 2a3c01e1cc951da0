/*
 * Bus stop where passengers leave the bus. It accepts only a bus that carries one of its own
 * operations, fills the second half of the passenger task and then completes it.
 */
using UnityEngine;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class BusStopDropoff : BusStop {
    protected override void MainAwake() {
        m_BusStopType = BusStopType.DROP_OFF;
    }
    /// <summary>
    /// Selects the queued operation that matches the one the bus carries. A bus with no operation,
    /// or with one this stop does not hold, gets an info message instead of the question.
    /// </summary>
    public override void OnConnected() {
        CarMachine_Bus carMachine = m_Minigame.m_MinigameCar.GetComponent<CarMachine_Bus> ();
        if (carMachine.m_CurrentGate != null)
        {
            for (int i = 0; i < m_Operations.Count; ++i)
            {
                if (m_Operations[i] == carMachine.m_CurrentGate)
                {
                    m_OperationIndex = i;
                    AskDropoff();
                    return;
                }
            }
            ShowMsg();
        }
        else
        {
            ShowMsg();
        }
    }
    public override void OnDisconnected() {
    }
    public override void Loading()
    {
        m_Time += Time.deltaTime;
        Task task = CurrentOperation.FindTask(Task.Type.Passenger);
        // Dropoff covers 50 to 100 percent; e.g. 3 of 6 seconds gives 75.
        task.percentage = 50 + (Mathf.Clamp(m_Time / m_TimeTarget, 0f, 1f)) * 50;
        Debug.Log("Percentage (BusStopDropoff): " + task.percentage + "%");
        if (m_Time >= m_TimeTarget) {
            EndLoading ();
        }
    }
    public override void EndLoading()
    {
        // Empties the bus and completes the passenger task before Disconnect, with
        // m_OperationIndex left as OnConnected set it.
        CarMachine_Bus carMachine = m_Minigame.m_MinigameCar.GetComponent<CarMachine_Bus> ();
        carMachine.m_CurrentGate = null;
        CurrentOperation.CompleteTask (Task.Type.Passenger);
        base.EndLoading();
    }
    private void AskDropoff()
    {
        PopupManager.PopupHandler.AskQuestion(gameObject, "Dropoff", "Do you want to start dropoff ?", "BusStopPopupCallback");         
    }
    private void ShowMsg()
    {
        PopupManager.PopupHandler.ShowInfo(gameObject, "Dropoff", "You have no passenger to dropoff at here", "BusStopPopupCallback");
    }
    /// <summary>
    /// Yes starts loading, and no returns control to the driver.
    /// </summary>
    protected override void BusStopPopupCallback(bool flag) {
        if (flag) {
            StartLoading();
        } else {
            Disconnect();
        }
    }
    protected override void ShowGui() {
        m_GuiBusStop = gameObject.AddComponent<GuiPopupBusStop> ();
        m_GuiBusStop.SetBusStop (this);
        m_GuiBusStop.Show (true);
    }
}

}
