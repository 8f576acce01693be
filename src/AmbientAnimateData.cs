using UnityEngine;

/// <summary>
/// AmbientAnimateData
/// </summary>
[System.Serializable]
public class AmbientAnimateData
{

    /// <summary>
    /// instanceID
    /// </summary>
    private int instanceID = -1;

    /// <summary>
    /// color
    /// </summary>
    public Color color = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// speed
    /// </summary>
    public float speed = 1.0f;

    /// <summary>
    /// timeout
    /// </summary>
    public float timeout = 3.0f;

    /// <summary>
    /// GetDefaultData
    /// </summary>
    /// <returns></returns>
    public static AmbientAnimateData GetDefaultData()
    {
        // A fresh object on every call: white, speed 1, timeout 3 seconds, instance ID -1.
        AmbientAnimateData aad = new AmbientAnimateData();
        aad.SetDefaultInstanceID();
        aad.color = new Color(1f, 1f, 1f, 1f);
        aad.speed = 1.0f;
        aad.timeout = 3.0f;
        return aad;
    }

    /// <summary>
    /// setDefaultInstanceID
    /// </summary>
    public void SetDefaultInstanceID()
    {
        // -1 marks data that AmbientManager never times out.
        instanceID = -1;
    }

    /// <summary>
    /// SetInstanceID
    /// </summary>
    /// <param name="ac">AmbientController</param>
    public void SetInstanceID(AmbientController ac)
    {
        // Any ID other than -1 makes AmbientManager switch to the default colour after timeout
        // seconds.
        instanceID = ac.GetInstanceID();
    }

    /// <summary>
    /// GetInstanceID
    /// </summary>
    /// <returns></returns>
    public int GetInstanceID()
    {
        return instanceID;
    }
}
