/*
 * Slides the object left along its local x axis at speed units per second.
 */
using System;
using UnityEngine;

[System.Serializable]
public partial class specter_moveScript : MonoBehaviour
{
    public float speed;
    public void Update() {transform.Translate(Vector3.left * speed * Time.deltaTime);}
}
