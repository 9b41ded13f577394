/*
 * Sends exception and assert log messages to a remote logging endpoint as a form post carrying
 * device and build details. OnEnable hooks HandleLog into Unity's log callback, and CrashLog lets
 * other code push an error with extra data through the same path. HandleLog drops repeats by
 * message, stack and extra data and stops sending after LIMIT_CRASHES distinct reports, then
 * starts one coroutine per new report. The public output, stack, result and data fields hold the
 * latest message, stack, server reply and extra data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NorvitiaExceptionHandler : MonoBehaviour
{
    private static NorvitiaExceptionHandler s_Instance = null;
    /// <summary>
    /// Looks up the scene instance on first access and caches it; returns null when there is none,
    /// and logs a hint only in the editor.
    /// </summary>
    public static NorvitiaExceptionHandler Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(NorvitiaExceptionHandler)) as NorvitiaExceptionHandler;
                if (s_Instance == null)
                {
                    if (Application.isEditor)
                    {
                        Debug.Log("Could not locate a NorvitiaExceptionHandler object. You have to have exactly one NorvitiaExceptionHandler in the scene.");
                    }
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Cap on distinct reports while this object lives, since LoggedExceptions is cleared only in
    /// Awake.
    /// </summary>
    public const int LIMIT_CRASHES = 5;

    private List<string> LoggedExceptions = new List<string>();

    public string output = string.Empty;
    public string stack = string.Empty;
    public string result = string.Empty;
    public string data = string.Empty;


    void Awake()
    {
        // Kept across scene loads so the log hook and the list of sent reports survive level
        // changes.
        DontDestroyOnLoad(gameObject);
        LoggedExceptions.Clear();
    }

    void OnEnable()
    {
        Application.RegisterLogCallback(HandleLog);
    }

    void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    public void CrashLog(string error, string stackTrace, string extraData)
    {
        // StartCoroutine in HandleLog runs ThreadLogError up to its first yield at once, so the
        // form reads data before the next line but one clears it again.
        data = extraData;
        HandleLog(error, stackTrace, LogType.Exception);
        data = string.Empty;
    }

    void HandleLog(string error, string stackTrace, LogType type)
    {
        // output and stack are updated for every log message, including those filtered out below.
        output = type.ToString() + ": " + error;
        stack = stackTrace;
        result = string.Empty;

        // Once the cap is reached, nothing else is checked or sent.
        if (LoggedExceptions.Count >= LIMIT_CRASHES)
            return;

        if (type != LogType.Assert && type != LogType.Exception)
            return;

        // Ignore too chatty debug outputs
        if (error.Contains("Call connect() and wait for onConnected()"))
            return;

        // For example, error "X", stack "S" and no extra data give "X-S-"; an identical later
        // report is dropped.
        string key = error + "-" + stackTrace + "-" + data;
        if (LoggedExceptions.Contains(key))
            return;
        LoggedExceptions.Add(key);

        // When offline the report is still recorded in LoggedExceptions, so the same error is not
        // sent later.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            StartCoroutine(
                ThreadLogError(error, stackTrace)
                );
        }
    }

    private IEnumerator ThreadLogError(string error, string stackTrace)
    {
        WWWForm form = new WWWForm();
        form.AddField("Error", error);
        form.AddField("StackTrace", stackTrace);
        form.AddField("Key", "YOUR_LOG_KEY");
        form.AddField("Data", data);
        form.AddField("Product", Globals.GAMENAME + " - " + NorvitiaPlatform.platformType.ToString());
        form.AddField("Version", Globals.VERSION + " - " + Globals.VERSIONCODE);
        form.AddField("DeviceModel", SystemInfo.deviceModel);
        form.AddField("DeviceType", SystemInfo.deviceType.ToString());
        form.AddField("LoadedLevelName", Application.loadedLevelName);
        form.AddField("MaxTextureSize", SystemInfo.maxTextureSize);
        form.AddField("OperatingSystem", SystemInfo.operatingSystem);
        form.AddField("Platform", Application.platform.ToString());
        form.AddField("SystemMemorySize", SystemInfo.systemMemorySize);
        form.AddField("UnityVersion", Application.unityVersion);
        form.AddField("SystemLanguage", Application.systemLanguage.ToString());

        WWW www = new WWW("https://www.gamestudio.example/logerror.php", form);
        yield return www;

        // result is filled only when the request finished without an error.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            result = "Logged! " + www.text;
        }
        www.Dispose();
    }
}
