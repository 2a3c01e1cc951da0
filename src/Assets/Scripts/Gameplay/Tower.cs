/*
 * Plays random radio clips from one of six speaker points set in a ring of radius 2, 33.5 units
 * above the tower. Init runs base.Init, creates the LookAt point, the speakers and the window
 * cubemap, then hides the tower. Making the tower visible schedules the first clip 5 to 10 seconds
 * ahead, and hiding it stores -1. While isVisible is true, OnFixedUpdate plays a clip each time
 * the scheduled time passes and sets the next one 1 to 5 seconds later.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Airport2015.Gameplay
{
	public class Tower : B2Base
	{
		public float nextCommunication;
		
		public List<Transform> speakers;
		
		public Transform lookAt;
		
		public override bool visible
		{
			get { return _visible; }
			set
			{
				var isSwitchedOn = true;
				_visible = value;
				// A value of false stores -1; a value of true schedules the first clip 5 to 10
				// seconds from now.
				if ( visible == false )
				{
					nextCommunication = -1;
				}
				else if ( visible == isSwitchedOn )
				{
					nextCommunication = Time.time + Random.Range ( 5.0f, 10.0f );
				}
			}
		}
		
		public override void Awake() 
		{
			base.Awake ();
			
			speakers = new List<Transform> ();
		}
		
		public override void Init() 
		{
			nextCommunication = -1;
			
			base.Init();
			// AddLookAt must come first, because AddSpeakers copies lookAt.localPosition.
			AddLookAt ();
			AddSpeakers ();
			FindWindow ();
			
			visible = false;
		}
		
		public void OnFixedUpdate () 
		{
			if ( isVisible == false )
				return;
			
			Communication ();
		}
		
		private void Communication() 
		{
			if ( Time.time < nextCommunication )
				return;
			
			// At most one clip is played per call, and the next is scheduled from the current
			// time.
			nextCommunication = Time.time + Random.Range ( 1.0f, 5.0f );
			// The integer range excludes the count, so the index lies between 0 and speakers.Count
			// - 1.
			var speakerID = Random.Range ( 0, speakers.Count );
			var audioClip = world.audioManager.RandomCommunication ();
			world.audioManager.Play ( audioClip, speakers[speakerID], false );
		}
		
		public void AddLookAt()
		{
			var lookAtGo = new GameObject ( "LookAt" );
			lookAtGo.transform.SetParent ( transform, false );
			lookAtGo.transform.localPosition = new Vector3 ( 0.0f, 33.5f, 0.0f );
			lookAt = lookAtGo.transform;
		}
		
		public void AddSpeakers()
		{
			var speakerContainerGo = new GameObject ( "Speakers" );
			speakerContainerGo.transform.SetParent ( transform, false );
			speakerContainerGo.transform.localPosition = lookAt.localPosition;
			var totalSpeakers = 6;
			var speakerPostionRadius = 2.0f;
			for ( var i = 0; i < totalSpeakers; ++i )
			{
				var speakerPosition = Vector3.zero;
				// The ring is divided into 60-degree steps. For i=1 with radius 2, x = cos60°·2 =
				// 1 and z = -sin60°·2 ≈ -1.732.
				var angle = Mathf.PI * 2 / totalSpeakers * i;
				speakerPosition.x += Mathf.Cos ( angle ) * speakerPostionRadius;
				speakerPosition.z -= Mathf.Sin ( angle ) * speakerPostionRadius;
				AddSpeaker ( speakerPosition );
			}
		}
		
		public void AddSpeaker( Vector3 _localPosition )
		{
			// Looks up the "Speakers" child by name, so AddSpeakers must create it before calling
			// here. The hash code is used to give each speaker a distinct name.
			var speakerContainerGo = transform.Find ( "Speakers" ).gameObject;
			var speakerGo = new GameObject();
			speakerGo.name = "Speaker (" + speakerGo.GetHashCode () + ")";
			speakerGo.transform.SetParent ( speakerContainerGo.transform, false );
			speakerGo.transform.localPosition = _localPosition;
			speakers.Add ( speakerGo.transform );
		}

		public void FindWindow()
		{
			var window = transform.FindChild ( "window" );
			if ( window == null )
			{
				Debug.Log ( "Window(Tower) is not existed!" );
				return;
			}
			
			Cubemap cube = null;
			// Periods other than Day and Night leave cube null, and it is passed to SetTexture as
			// is. Because this writes to sharedMaterial, every renderer using that material is
			// affected.
			switch ( World.Global.period ) {
				case World.Period.Day:
					cube = Resources.Load ( "Commons/Skyboxes/sky5X2_cube" ) as Cubemap;
					break;
				case World.Period.Night:
					cube = Resources.Load ( "Commons/Skyboxes/StarryNight_cube" ) as Cubemap;
					break;
				default:
					break;
			}
			window.renderer.sharedMaterial.SetTexture ( "_Cube", cube );
		}
	}
}
