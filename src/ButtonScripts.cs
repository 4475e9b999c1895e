/*
 * Ties one list button to its part slot in the editor, to move it up or down, select it or remove
 * it; UpdateUI sets Index.
 */
using UnityEngine;
using TMPro;

public class ButtonScripts : MonoBehaviour
{
    public AutoLayoutEditor Edit;
    
    public TextMeshProUGUI Type;
    public TextMeshProUGUI Active;
    public int Index;
    
    public void SwitchUp()
    {
        // The first button cannot move up and the last cannot move down; the list is rebuilt
        // either way.
        if (Index != 0)
        {
            Edit.Switch(Index,Index-1);
        }
        Edit.UpdateUI();
    }
    
    public void SwitchDown()
    {
        if (Index != Edit.Parts.Count-1)
        {
            Edit.Switch(Index,Index+1);
        }
        Edit.UpdateUI();
    }

    public void SetActive()
    {
        Edit.SetActivePath(Index);
        Edit.UpdateUI();
    }
    
    public void RemoveIndex()
    {
        Edit.RemovePath(Index);
    }
    

}
