/*
 * Holds one configuration node with its parent, children, and Attr and Values lists paired by
 * index.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ConfigAttribute : MonoBehaviour
{
    public TextMeshProUGUI Name;
    public GameObject Rotate;
    public string ParentNode;
    public ConfigAttribute ParentNodeAtts;
    public string NodeName;
    public GameObject[] Comps;     public string[] Cond;
    public GameObject RotateOBJ;
    public float RotateOBJSpeed;
    private void Update()
    {
        // Spins RotateOBJ about its Y axis by RotateOBJSpeed degrees every frame, so speed depends
        // on frame rate.
        RotateOBJ.transform.Rotate(0, RotateOBJSpeed, 0);
    }

    public List<string> Attr = new List<string>();
    public List<string> Values = new List<string>();
    public List<ConfigAttribute> Children = new List<ConfigAttribute>();
}
