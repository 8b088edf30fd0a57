/*
 * A MonoBehaviour whose Start, Update and OnGUI methods all have empty bodies.
 */
using UnityEngine;
public class TicketMechTest : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}

    void OnGUI()
	{

	}

	
}
