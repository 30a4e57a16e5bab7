/*
 * Forwards Unity log messages by type, and only exceptions reach a real handler,
 * JalreTo.ReportCrash; the other handlers are empty. A single instance is kept across scene loads
 * so that each message is handled once.
 */
using UnityEngine;

public class LogRouter : MonoBehaviour
{
    private static LogRouter Instance { get; set; }

    void Awake()
    {
        // A second copy, for example from reloading a scene that contains one, destroys itself,
        // which keeps only one subscriber on logMessageReceived.
        if (Instance != null)
        {
            // We are already setup
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keep the handler attached only while
        // this component is enabled.
        Application.logMessageReceived += OnLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        // Route to the appropriate service
        switch (type)
        {
            case LogType.Assert:
                LogAssertion(condition, stackTrace);
                break;
            case LogType.Error:
                LogError(condition, stackTrace);
                break;
            case LogType.Exception:
                LogException(condition, stackTrace);
                break;
            case LogType.Warning:
                LogWarning(condition, stackTrace);
                break;
            case LogType.Log:
                LogMessage(condition, stackTrace);
                break;
        }
    }

    void LogAssertion(string condition, string stackTrace)
    {
    }

    /// <summary>
    /// Exceptions are the only log type passed on; the condition is the message and the stack trace
    /// goes with it.
    /// </summary>
    void LogException(string condition, string stackTrace)
    {
        JalreTo.ReportCrash(condition, stackTrace);
    }

    void LogError(string condition, string stackTrace)
    {
    }

    void LogWarning(string condition, string stackTrace)
    {
    }

    void LogMessage(string condition, string stackTrace)
    {
    }
}
