/*
 * Forwards button actions to ConfigBotEditor: RunAction calls Look with the stored TargetS string,
 * and RemoveAtNode asks the editor to remove Node.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ButtonNodtAccess : MonoBehaviour
{
    public ConfigBotEditor Editorl;
    public ConfigAttribute Node;
    public TextMeshProUGUI Status, Name;
    public string TargetS;
    public GameObject DeleteButton;

    public void RunAction()
    {
        Editorl.Look(TargetS);
    }

    public void RemoveAtNode()
    {
        Editorl.RemoveNode(Node);
    }
}
