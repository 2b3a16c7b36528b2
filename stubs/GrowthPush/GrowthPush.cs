// Stand-in for the Growth Push SDK (push notifications): logs what it is given. The device
// token is a local one, given once a token has been requested.
using UnityEngine;

public class GrowthPush
{
    private static readonly GrowthPush s_Instance = new GrowthPush();

    private string m_DeviceToken;

    private GrowthPush()
    {
    }

    public enum Environment
    {
        Development,
        Production,
    }

    public static GrowthPush GetInstance()
    {
        return s_Instance;
    }

    public void Initialize(string applicationId, string credentialId, Environment environment, bool adInfoEnabled)
    {
        Debug.Log("[GrowthPush] initialized " + applicationId + " (" + environment + ")");
    }

    public void RequestDeviceToken(string senderId)
    {
        m_DeviceToken = "local-device-token";
        Debug.Log("[GrowthPush] device token requested (sender " + senderId + ")");
    }

    public string GetDeviceToken()
    {
        return m_DeviceToken;
    }

    public void ClearBadge()
    {
        Debug.Log("[GrowthPush] badge cleared");
    }

    public void TrackEvent(string name)
    {
        Debug.Log("[GrowthPush] event " + name);
    }
}
