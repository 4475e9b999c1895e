/*
 * Writes one attribute/value pair of a ConfigAttribute, chosen by Index, from two input fields,
 * then points the editor at the node and calls UpdateTag.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class AttributeButton : MonoBehaviour
{
    public ConfigBotEditor Editorl;
    public ConfigAttribute Node;
    public TextMeshProUGUI Att, Val;
    public InputField NewAtt, NewVal;
    public int Index;

    public void UpdateVals()
    {
        // Empty fields leave entries unchanged; Index must lie within both Attr and Values.
        if (NewAtt.text.Length > 0 && !NewAtt.text.Equals(string.Empty))
        {
            Node.Attr[Index] = NewAtt.text;
        }

        if (NewVal.text.Length > 0 && !NewVal.text.Equals(string.Empty))
        {
            Node.Values[Index] = NewVal.text;
        }

        Editorl.Target = Node.gameObject;
        Editorl.UpdateTag(Node);
    }

    public void Selected()
    {
        Editorl.SelectedAttribute = Index;
    }
}
