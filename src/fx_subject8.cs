/*
 * Component whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

public class fx_subject8 : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
