/*
 * Keeps a Container child and a list of Cart cubes inside it, with the last cart as the current
 * one, and runs the container's physics step. A meal object moves by iTween: MealGetReady sends it
 * to m_Ready and arms the drag check, MealUpdate sends it to m_To once the drag passes m_MealDrag,
 * and arrival resets it to m_From and sets m_MealFinish. Autoback switches m_MachineState between
 * AUTOBACK and NORMAL.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay
{
	public class CarMachine_Food : CarMachine
	{
		public Container container;
		public List<Cart> carts;
		/// <summary>
		/// Throws when carts is empty, so AddCart must run before this is read.
		/// </summary>
		public Cart cart {get {return carts[carts.Count-1];}}
		public enum Phase {NORMAL, LOADING_MEAL, AUTOBACK};
		
		public Phase m_MachineState;
		public Transform m_From;
		public Transform m_To;
		public Transform m_Ready;
		
		public GameObject m_Meal;
		/// <summary>
		/// The drag threshold is scaled by myMaths.ScaleRatio, so it follows the game's unit scale.
		/// </summary>
		public float m_MealDrag = 100 * myMaths.ScaleRatio;
		
		public float m_MealLoadSpeed;
		
		public bool m_MealLoading;
		public bool m_MealFinish;
		public bool m_MealPositionReady;

		string [] ani_names = new string[2]{"ws747", "space"};
		
		public void Awake()
		{
			// Created in Awake, so the list exists before Init or AddCart.
			carts = new List<Cart>();
		}
		
		public override void Init()
		{
			// Clip names are set before base.Init.
			m_ClipsNames = ani_names;
			
			AddTriggerPoint();
			AddContainer();

			base.Init();
		}

		public void FixedUpdate(){
			if(container != null){
				container.OnFixedUpdate();
			}
		}
		
		public override void MachineUpdate()
		{
		}
		
		void AddTriggerPoint()
		{
			GameObject obj = new GameObject("TriggerPoint");
			obj.transform.parent = transform;
			obj.transform.localPosition = new Vector3(0.00f, 0.50f, 2.10f);
			obj.transform.localEulerAngles = Vector3.zero;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.AddComponent<BoxCollider>();
			TriggerPoint pt = obj.AddComponent<TriggerPoint>();
			pt.m_PointType = TriggerPoint.Type.FOOD;
		}

		public void AddContainer(){
			GameObject go = new GameObject("Container");
			go.transform.parent = this.transform;
			container = go.AddComponent<Container>();
			container.machine = this;
			container.Init();
			container.localPosition = new Vector3(0, 1, 0);
			container.localRotation = Vector3.zero;
			container.localScale = Vector3.one;
		}

		public void AddCart(){
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
			// The hash code keeps each cart's name distinct.
			go.name = "Cart (" + go.GetHashCode() + ")";
			go.transform.parent = this.container.transform;
			Cart component = go.AddComponent<Cart>();
			component.machine = this;
			component.Init();
			component.localPosition = new Vector3(0, -0.15f, -1.2f);
			component.localRotation = Vector3.zero;
			component.localScale = Vector3.one*0.5f;
			carts.Add (component);
		}

		public void RemoveCart(Cart cart){
			GameObject go = cart.gameObject;
			// The cart leaves the list first, so the cart property no longer returns it, and then
			// both the component and its object are destroyed.
			carts.Remove(cart);
			GameObject.Destroy(cart);
			GameObject.Destroy(go);
		}
		
		private void MealUpdate()
		{
			if(m_MealLoading)
				return;
			if(!m_MealPositionReady)
				return;
				
			// Runs only when no load is in progress and the meal is at the ready point.
			if(InputBase.InputManager.CateringDrag > m_MealDrag)
			{
				MealGO();
			}
		}

		void MealGO()
		{
			// Clearing the flag first stops a continuing drag from starting a second move.
			m_MealPositionReady = false;
			
			if(m_Meal && m_To)
			{
				MealTo(m_To, "MealArrivalTargetPt");
			}
		}
		
		void MealTo(Transform trm, string cb)
		{
			// iTween calls the completion method by name on this gameObject, so cb must name an
			// existing method such as MealPositionReady or MealArrivalTargetPt.
			iTween.MoveTo(m_Meal, iTween.Hash("position", trm, "speed" , m_MealLoadSpeed, 
				"oncomplete", cb, "oncompletetarget", gameObject));
		}
		
		public void MealGetReady()
		{
			if(m_Meal && m_Ready)
			{
				MealTo(m_Ready, "MealPositionReady");
			}
		}
		
		void MealPositionReady()
		{
			m_MealLoading = false;
			m_MealPositionReady = true;
		}
		
		void MealArrivalTargetPt()
		{
			m_MealLoading = false;
			m_MealFinish = true;
		
			if(m_From)
			{
				// The meal snaps back to m_From so the next load starts from the source.
				m_Meal.transform.position = m_From.position;
			}
		}
		
		void MealCounted()
		{
			m_MealFinish = false;
		}
		
		public override void AutobackStart()
		{
			base.AutobackStart();
			m_MachineState = Phase.AUTOBACK;
		}
		
		public override void AutobackFinish()
		{
			base.AutobackFinish();
			m_MachineState = Phase.NORMAL;
		}
	}
}
