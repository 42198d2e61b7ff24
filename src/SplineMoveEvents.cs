using UnityEngine;

/// <summary>
/// Sits on an enemy; its path's phone-call waypoint calls CallOnPhone.
/// </summary>
public class SplineMoveEvents:MonoBehaviour
{
    public delegate void PhoneCall (MonoBehaviour obj);

    public static event PhoneCall OnPhoneCall;

    public void CallOnPhone ()
    {
        if (OnPhoneCall != null) {
            OnPhoneCall.Invoke (this);
        }
    }
}
