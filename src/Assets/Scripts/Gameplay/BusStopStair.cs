/*
 * Bus stop at a passenger stair that serves both directions for the operation of the current stair
 * minigame. On connect it queues that operation, then asks for boarding or dropoff based on the
 * gate's purpose and on what the bus carries. Loading fills one half of the passenger task, and
 * EndLoading updates the bus, disconnects and marks the stair minigame finished. OnDisconnected
 * clears the queue, so each connection starts with a fresh list.
 */
using UnityEngine;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class BusStopStair : BusStop {
    protected override void MainAwake() {
        m_BusStopType = BusStopType.STAIR;
    }
    public override void OnConnected() {
        // The list is cleared on disconnect and this class leaves m_OperationIndex unchanged, so
        // at index 0 CurrentOperation is the operation just added.
        SetOperatingGate(m_Minigame.operation);
        CarMachine_Bus carMachine = m_Minigame.m_MinigameCar.GetComponent<CarMachine_Bus> ();

        if (CurrentOperation != null)
        {
            // For a departure, boarding is offered only if the bus already carries this same
            // operation. For an arrival, dropoff is offered only if the bus is empty, either null
            // or IsNone. Any other case gets the info message.
            if (CurrentOperation.gate.purpose == Gate.Purpose.Departure)
            {
                if (carMachine.m_CurrentGate != null && !carMachine.m_CurrentGate.IsNone)
                {
                    if (carMachine.m_CurrentGate == CurrentOperation)
                    {
                        AskBoarding();
                    }
                    else
                    {
                        ShowMsg();
                    }
                }
                else
                {
                    ShowMsg();
                }
            }
            else if (CurrentOperation.gate.purpose == Gate.Purpose.Arrival)
            {
                if (carMachine.m_CurrentGate == null || carMachine.m_CurrentGate.IsNone == true)
                {
                    AskDropoff();
                }
                else
                {
                    ShowMsg();
                }
            }
            else
            {
                ShowMsg();
            }
        }
        else
        {
            ShowMsg();
        }
    }
    protected override void BusStopPopupCallback(bool flag) {
        if (flag) {
            StartLoading();
        } else {
            Disconnect();
        }
    }
    public override void Loading()
    {
        m_Time += Time.deltaTime;
        Task task = CurrentOperation.FindTask(Task.Type.Passenger);
        // An arrival fills 0 to 50 percent and a departure 50 to 100; e.g. a departure 1 of 4
        // seconds in gives 62.5. Other purposes leave the percentage as it was.
        switch (CurrentOperation.gate.purpose)
        {
            case Gate.Purpose.Arrival:
                task.percentage = (Mathf.Clamp(m_Time / m_TimeTarget, 0f, 1f)) * 50;
                break;
            case Gate.Purpose.Departure:
                task.percentage = 50 + (Mathf.Clamp(m_Time / m_TimeTarget, 0f, 1f)) * 50;
                break;
        }
        Debug.Log("Percentage (BusStopStair): " + task.percentage + "%");
        if (m_Time >= m_TimeTarget)
        {
            EndLoading();
        }
    }
    public override void EndLoading() {
        CarMachine_Bus carMachine = m_Minigame.m_MinigameCar.GetComponent<CarMachine_Bus> ();
        if (CurrentOperation != null)
        {
            // A departure ends here, so the bus is emptied and the task completed. An arrival
            // leaves the operation on the bus for a dropoff stop to finish.
            if (CurrentOperation.IsDeparture)
            {
                carMachine.m_CurrentGate = null;
                CurrentOperation.CompleteTask(Task.Type.Passenger);
            }
            else if (CurrentOperation.IsArrival)
            {
                carMachine.m_CurrentGate = CurrentOperation;
            }
        }
        base.EndLoading();
		// Requires a CarMachine_Stair on the root object, whose m_PlayingMinigame has a
		// MinigameStair.
		CarMachine_Stair carMachineStair = transform.root.GetComponent<CarMachine_Stair>();
		MinigameStair minigameStair = carMachineStair.m_PlayingMinigame.GetComponent<MinigameStair> ();
		minigameStair.m_Finished = true;
    }
    private void ShowMsg()
    {
        PopupManager.PopupHandler.ShowInfo(gameObject, "Boarding / Dropoff", "No passenger to boarding or dropoff", "BusStopPopupCallback");
    }
    private void AskBoarding()
    {
        PopupManager.PopupHandler.AskQuestion(gameObject, "Boarding", "Do you want to start boarding ?", "BusStopPopupCallback");  
    }
    private void AskDropoff()
    {
        PopupManager.PopupHandler.AskQuestion(gameObject, "Dropoff", "Do you want to start dropoff ?", "BusStopPopupCallback");  
    }
    protected override void ShowGui() {
        m_GuiBusStop = gameObject.AddComponent<GuiPopupBusStop> ();
        m_GuiBusStop.SetBusStop (this);
        m_GuiBusStop.Show (true);
    }
    public override void OnDisconnected() {
        m_Operations.Clear ();
    }
}

}
