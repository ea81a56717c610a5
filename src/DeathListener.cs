/*
 * Exposes the latest instance statically and, on each death, activates an optional flare.
 */
using UnityEngine;

public class DeathListener : MonoBehaviour
{
    public static DeathListener Instance { get; private set; }

    public LazyDisabler Flare;

    public void AddDeath()
    {
        if(Flare != null)
        {
            Flare.Activate();
        }
    }

    private void Awake()
    {
        Instance = this;
    }
}
