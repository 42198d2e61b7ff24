using UnityEngine;

/// <summary>
/// The level's controller.
/// </summary>
public class LevelController:MonoBehaviour
{
    public delegate void AlertTarget (Transform obj);

    public static event AlertTarget OnAlertTarget;
}
