/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class TipsFollowMe : MonoBehaviour
{
		void Start ()
		{
				
		}

		void Update ()
		{
		}
}
