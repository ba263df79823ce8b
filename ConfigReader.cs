/*
 * Stores a JSON config string and an error string that outside code passes in through LoadConfig
 * and ReportError. It also sets flags that callers can check with HasConfig and HasError before
 * they read GetConfigJson or GetError.
 */
using UnityEngine;

public class ConfigReader : MonoBehaviour, IConfigReader {
	private bool _configRead;
	private bool _errored;
	public string ConfigFileName = "client_settings.json";

	private string _configJson = string.Empty;
	private string _errString = string.Empty;

	public ConfigReader()
	{
		
	}

	public bool HasConfig()
	{
		return _configRead;
	}

	public bool HasError()
	{
		return _errored;
	}

	public string GetConfigJson()
	{
        Debug.Log("Someone out there has asked for our config!");
		return _configJson;
	}

	public string GetError()
	{
		return _errString;
	}

	public void LoadConfig(string config)
	{
        Debug.Log("Loaded the following config: " + config);
		// Null or empty input is ignored, so HasConfig stays false and any JSON loaded earlier is
		// kept.
		if(string.IsNullOrEmpty(config))
		{
			return;
		}
		
		_configJson = config;
		_configRead = true;
	}

	public void ReportError(string error)
	{
		Debug.Log("Config Reader Settings Error: " + error);
		// Each report overwrites the previous message, and the error flag is never cleared.
		_errString = error;
		_errored = true;
	}


}
