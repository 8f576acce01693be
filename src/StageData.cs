/*
 * Stores a stage's grid coordinates and prefab name, both as public fields and as matching
 * properties.
 */
using UnityEngine;

public class StageData : MonoBehaviour 
{
    public int m_stageX = 0;
    public int m_stageY = 0;
    public string m_prefabName = string.Empty;

    public int stageX
    {
        get { return m_stageX; }
        set { m_stageX = value; }
    }

    public int stageY
    {
        get { return m_stageY; }
        set { m_stageY = value; }
    }

    public string prefabName
    {
        get { return m_prefabName; }
        set { m_prefabName = value; }
    }
}
