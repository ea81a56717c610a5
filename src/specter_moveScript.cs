using System;
using UnityEngine;

[System.Serializable]
public partial class specter_moveScript : MonoBehaviour
{
    public float speed;
    public specter_moveScript() {}
    /// <summary>
    /// Moves speed units per second along local negative X, independent of frame rate.
    /// </summary>
    public void Update() {this.transform.Translate(new Vector3(-1, 0, 0) * speed * Time.deltaTime);}
    public void Main() {}
}
