/*
 * Entry point of the end-of-session screen: Start passes the data from Net to Interface, and Exit
 * ends the server session with the stored reason and then asks for the activity named Initial.
 */
using UnityEngine;
using Zenject;
using Imagine.Interface.Framework;

public class EoSMain : MonoBehaviour
{
	public EoSNet Net;
	public EoSInterface Interface;

	[Inject]
	private Imagine.Framework.ServerCommunication.IServerCommunication _serverCommunication;
	[Inject]
	private IActivityLoader _activityLoader;
	[Inject]
	private Imagine.Interface.Framework.ISessionData _sessionData;

	public void Start()
	{
		EoSData data = Net.GetData();

		Interface.UpdateScreen(data);
	}

	public void Exit()
	{
		_serverCommunication.TerminateSession(_sessionData.EndOfSessionInfo.EndReason);
		Debug.Log("End session!");
		_activityLoader.GetNextActivity("Initial");
	}
}
