/*
 * Moves the object back and forth along x between 7.7 and -6, at fixed height and depth, following
 * a sine of real time times speed.
 */
using UnityEngine;

namespace WFShaderDemo
{
    public class ProjectorMovement : MonoBehaviour
    {
        public float speed;

        void Start()
        {

        }

        void Update()
        {
            float t = Time.realtimeSinceStartup;
            Vector3 center = Vector3.Lerp(new Vector3(7.7f, 2.53f, 2f), new Vector3(-6f, 2.53f, 2f), (Mathf.Sin(t * speed) * 0.5f + 0.5f));
            transform.localPosition = center;
        }
    }
}
