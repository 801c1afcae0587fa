using UnityEngine;

/// <summary>
/// The screen fade between scenes. MenuInput looks it up; nothing calls it yet.
/// </summary>
public class FadeManager : MonoBehaviour
{
}
