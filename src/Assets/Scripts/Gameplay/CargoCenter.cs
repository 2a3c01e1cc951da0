/*
 * Cargo centre behaviour whose hooks (MainAwake, MainUpdate, MainGUI, OnPopupResponse, ShowGui)
 * are empty here. Init runs MainAwake and FindOperations and then disables the component, so
 * Update runs only once something enables it again. While m_Loading is set, Update counts m_Time
 * up to m_TimeTarget and then hands control back to the minigame car's driver; otherwise it calls
 * MainUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class CargoCenter : MonoBehaviour {
    public List<Operation> operations;
    public CargoCenterAreaType m_CenterAreaType;
    public CargoCenterType m_CenterType;
    public GuiPopupCargoTest m_CenterPopup;
    public MinigameTransporter minigame { get; set; }
    public World world { get; set; }
    /// <summary>
    /// Reads world.mission on every access, so world must be set first.
    /// </summary>
    public InProgress mission { get { return world.mission; } }
    public int m_CurrMissionTaskIdx;
    public bool m_Destabilize;
    public bool m_Loading;
    public float m_TimeTarget;
    public float m_Time;
    protected CarDriver_Transporter Driver {
        get { 
            if (minigame.m_MinigameCar != null) {
                return minigame.m_MinigameCar.GetComponent<CarDriver_Transporter>();
            }
            return null;
        }
    }
    public List<CarDolly> DollyList {
        get {
            if (Driver != null) {
                return Driver.dollies;
            }
            // A fresh empty list when there is no driver, so callers can iterate without a null
            // check, but anything added to it is lost.
            return new List<CarDolly>();
        }
    }
    public float LoadingPercent { 
        get {
            // Zero while no target is set. For example, m_Time 3 of m_TimeTarget 12 gives 0.25,
            // which Percentage shows as 25%.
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
    private void Awake () {
        operations = new List<Operation>();
    }
    public void Init () {
        MainAwake();
        FindOperations ();
        if (enabled) {
            enabled = false;
        }
    }
    protected virtual void FindOperations ()
    {
        operations = new List<Operation>();
    }
    protected virtual void AddOperation(Operation operation) {
        operations.Add(operation);
    }
    public virtual void OnConnected() {
    }
    public virtual void OnDisconnected() {
        enabled = false;
        m_Destabilize = false;
    }
    protected virtual void MainAwake()
    {
    }
    protected virtual void MainUpdate()
    {
    }
    protected virtual void MainGUI()
    {
    }
    protected virtual void OnPopupResponse(bool flag)
    {
    }
    protected virtual void StartLoading()
    {
        // Only raises the flag; m_Time and m_TimeTarget keep whatever values they had.
        m_Loading = true;
    }
    protected virtual void Loading()
    {
        m_Time += Time.deltaTime;
        if (m_Time >= m_TimeTarget) {
            EndLoading();
        }
    }
    protected virtual void EndLoading()
    {
        // Control returns to the car's driver before the flag drops, so on the next frame Update
        // goes back to MainUpdate.
        Disconnect();
        m_Loading = false;
    }
    protected virtual void Disconnect()
    {
        m_Destabilize = true;
        minigame.m_MinigameCar.GetComponent<CarDriver>().DriverHaveControl();
    }
    protected virtual void AskQuestion(string title, string conect) 
    {
        // The popup is given this GameObject and the method name OnPopupResponse for its answer;
        // disabling the component afterwards stops Update.
        PopupManager.PopupHandler.AskQuestion(gameObject, title, conect, "OnPopupResponse");
        if (enabled) {
            enabled = false;
        }
    }

    protected virtual bool IsMyTypeOfOperation(Operation gate) {
        return false;
    }

    private void Update()
    {
        if (m_Loading)
        {
            Loading();
        }
        else {
            MainUpdate();
        }
    }

    public virtual void ShowGui ()
    {
    }
}

}
