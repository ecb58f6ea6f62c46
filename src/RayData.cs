using UnityEngine;

/// <summary>
/// One ray of the line of sight: where it starts, where it goes and what it hit.
/// </summary>
public class RayData
{
    public Vector3 m_start;
    public Vector3 m_direction;
    public Vector3 m_end;
    public Vector3 m_endTransformed;
    public bool m_hit;
    public Collider m_hitCollider;

    /// <summary>
    /// angleY is a yaw in degrees: 0 points along +z and 90 along +x.
    /// </summary>
    public void SetData(Vector3 start, float angleY, float distance)
    {
        m_start = start;
        m_direction = Quaternion.Euler(0, angleY, 0) * Vector3.forward;
        m_end = m_start + m_direction * distance;
    }
}
