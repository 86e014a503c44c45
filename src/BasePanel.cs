/*
 * Base for UI panels, giving four empty lifecycle hooks that subclasses override as needed.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour
{

    public virtual void OnEnter()
    {

    }


    public virtual void OnPause()
    {

    }

    public virtual void OnResume()
    {

    }

    public virtual void OnExit()
    {

    }


}
