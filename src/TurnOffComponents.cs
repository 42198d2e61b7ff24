/*
 * Disables each listed Behaviour; with the empty default list it does nothing.
 */
using UnityEngine;

public class TurnOffComponents:MonoBehaviour
{
    public Behaviour[] shootingComponents = { };

    public void TurnOffShooting ()
    {
        foreach (Behaviour component in shootingComponents) {
            component.enabled = false;
        }
    }
}
