/*
 * Loads an XML file into a tree of scene objects, one per XML node, and lets the user browse and
 * edit that tree in 3D. GetData and GetChildren build the objects and fill the shared Att list.
 * Update walks Att every frame to pick each node's visual and turn it toward the camera, while
 * Control handles mouse input and flies the camera toward whichever node Target names. When a
 * flight arrives, the node becomes CurrentNode and the panels are rebuilt from it. The edit
 * methods act on CurrentNode or a node passed in, and refresh its label through UpdateTag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using TMPro;
using SimpleFileBrowser;

public class ConfigBotEditor : MonoBehaviour
{
    public Camera Cam;
    public CamMovement Move;

    public GameObject Empty;

    [Header("AutoEdit")]
    public GameObject ConFF;
    public GameObject AutoFF;
    public GameObject OtherCamPos;
    public GameObject OtherEditor;

    [Header("Cont")]
    public GameObject XA;
    public GameObject YA;
    public GameObject ControllerO;

    public bool Sphere;
    public float CubeSize;
    /// <summary>
    /// Size value from the last time the scatter block ran; a mismatch with CubeSize triggers it
    /// again.
    /// </summary>
    float LastSize;

    /// <summary>
    /// Extra z distance kept between the camera and the target at the end of a flight; Update
    /// forces it to at least 1.
    /// </summary>
    public float Inc;
    /// <summary>
    /// Divisor for the camera's step along its forward axis in the last flight stage; a larger
    /// value gives smaller steps.
    /// </summary>
    public float Smoothing;
    /// <summary>
    /// Inc value from the last time the scatter block ran; a mismatch with Inc triggers it again.
    /// </summary>
    float LastInc;

    /// <summary>
    /// Root object of the loaded tree; it stays null until an XML file has loaded, which keeps
    /// Update idle.
    /// </summary>
    private GameObject Bot;

    /// <summary>
    /// Position of the last targeted node, drawn by OnDrawGizmos.
    /// </summary>
    private Vector3 CursorLoc;

    /// <summary>
    /// Node the camera is flying to; a click, Look or UpdateName sets it, and it is cleared when
    /// the flight arrives.
    /// </summary>
    [HideInInspector]
    public GameObject Target;

    /// <summary>
    /// Node components of the tree, root first in load order; UpdateAtts and Look walk it, and
    /// UpdateAtts drops entries whose first Comps object has been destroyed.
    /// </summary>
    private List<ConfigAttribute> Att = new List<ConfigAttribute>();

    public InputField CName;

    [Header("UI")]
    public GameObject NodeButton;

    public GameObject ContentPanel;
    public float spacing;

    public GameObject ContentAttPanel;
    public GameObject AttButton;
    public float AttSpacing;

    /// <summary>
    /// Node whose panels are shown; it is set only when a flight arrives, cleared on each flight
    /// frame, and required by the parameterless edit methods.
    /// </summary>
    private GameObject CurrentNode;
    /// <summary>
    /// Index used by the parameterless RemoveAttribute; a negative value removes nothing.
    /// </summary>
    public int SelectedAttribute;


    public void OnEnable()
    {
        // A child under this object means a tree is already built, so re-enabling it, for example
        // after SwapLayout turned it off, keeps the tree instead of loading again.
        if (this.transform.childCount == 0)
        {
            // The file dialog is shown only when no path has been stored yet.
            if (!PlayerPrefs.HasKey("XmlPath"))
            {
                StartCoroutine(Load());
            }
            else
            {
                GetData(PlayerPrefs.GetString("XmlPath"));
            }


        }
        // -10 differs from any Inc that has passed Update's correction, which keeps it at least 1,
        // so the scatter block runs on the next frame.
        LastInc = -10;
        LastSize = CubeSize;
    }

    /// <summary>
    /// Builds the root object from the file at Path and recurses into its children; the root gets
    /// no ParentNode or ParentNodeAtts.
    /// </summary>
    private void GetData(string Path)
    {
        // Whitespace, comments and processing instructions are skipped when reading, so they
        // produce no objects.
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.IgnoreWhitespace = true;
        settings.IgnoreComments = true;
        settings.IgnoreProcessingInstructions = true;

        using XmlReader reader = XmlReader.Create(Path, settings);

        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.Load(reader);

        XmlElement root = XmlDoc.DocumentElement;

        // Empty must carry a ConfigAttribute component, since every node object is a clone of it.
        Bot = Instantiate(Empty, this.transform);
        Bot.name = root.Name;
        Bot.GetComponent<ConfigAttribute>().Name.text = Bot.name;
        Bot.GetComponent<ConfigAttribute>().NodeName = root.Name;
        Att.Add(Bot.GetComponent<ConfigAttribute>());

        GetChildren(root, Bot);
    }

    /// <summary>
    /// Creates one object per XML child node under ParentObject and links it both ways: into the
    /// parent's Children, and through the child's ParentNode name and ParentNodeAtts. It then
    /// copies the attributes into the parallel Attr and Values lists and writes them into the
    /// label.
    /// </summary>
    private void GetChildren(XmlNode Parent, GameObject ParentObject)
    {
        for (int i = 0; i < Parent.ChildNodes.Count; i++)
        {
            GameObject Child = Instantiate(Empty, ParentObject.transform);

            Child.name = Parent.ChildNodes[i].Name;

            ParentObject.GetComponent<ConfigAttribute>().Children.Add(Child.GetComponent<ConfigAttribute>());

            Att.Add(Child.GetComponent<ConfigAttribute>());
            Child.GetComponent<ConfigAttribute>().NodeName = Child.name;
            Child.GetComponent<ConfigAttribute>().ParentNode = Parent.Name;
            Child.GetComponent<ConfigAttribute>().ParentNodeAtts = ParentObject.GetComponent<ConfigAttribute>();

            // Label format is two header lines followed by one "name = value" line per attribute;
            // UpdateTag rebuilds it the same way.
            Child.GetComponent<ConfigAttribute>().Name.text = "//Node: " + Child.name + "\n//Attributes:\n";

            // Text nodes have null Attributes, so they get an object with a bare label and are
            // never recursed into; elements recurse only when they have children.
            if (Parent.ChildNodes[i].Attributes != null)
            {
                for (int j = 0; j < Parent.ChildNodes[i].Attributes.Count; j++)
                {
                    Child.GetComponent<ConfigAttribute>().Attr.Add(Parent.ChildNodes[i].Attributes[j].Name);
                    Child.GetComponent<ConfigAttribute>().Values.Add(Parent.ChildNodes[i].Attributes[j].Value);
                    TextMeshProUGUI Label = Child.GetComponent<ConfigAttribute>().Name;
                    Label.text = Label.text + "\n" + Parent.ChildNodes[i].Attributes[j].Name + " = " + Parent.ChildNodes[i].Attributes[j].Value;
                }

                if (Parent.ChildNodes[i].HasChildNodes && Parent.ChildNodes[i].NodeType != XmlNodeType.Text)
                {
                    GetChildren(Parent.ChildNodes[i], Child);
                }
            }

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is loaded while the file dialog is open or after it was cancelled.
        if (Bot == null)
        {
            return;
        }

        // Bot follows the controller before UpdateAtts turns each node's Rotate object toward the
        // camera.
        UpdateBot();
        UpdateAtts();
        if (LastSize != CubeSize || LastInc != Inc)
        {
            CubeSize = Mathf.Abs(CubeSize);
            if (Inc < 1)
            {
                // Inc below 1 becomes its absolute value plus 1: 0.5 gives 1.5, and -3 gives 4.
                Inc = Mathf.Abs(Inc) + 1;
            }

            // Only in sphere mode are all nodes scattered to random points within CubeSize of the
            // controller; otherwise positions stay where they were.
            if (Sphere)
            {
                for (int i = 0; i < Att.Count; i++)
                {
                    Att[i].transform.position = Random.insideUnitSphere * CubeSize + ControllerO.transform.position;
                }
            }

            LastSize = CubeSize;
            LastInc = Inc;
        }
    }

    /// <summary>
    /// For each node, shows one of its Comps objects, chosen by the parent's name, and turns its
    /// Rotate object to face along the camera-to-node direction.
    /// </summary>
    private void UpdateAtts()
    {
        for (int i = 0; i < Att.Count; i++)
        {
            if (Att != null)
            {
                // A destroyed first Comps object marks a removed node, so its entry is dropped
                // from Att.
                if (Att[i].Comps[0] == null)
                {
                    Att.RemoveAt(i);
                    continue;
                }
                // The index of the first Cond entry equal to the parent's name picks the Comps
                // object, and with no match Comps[0] is shown; for example, Cond {"a","b"} with
                // parent "b" gives 1.
                int index = 0;
                for (int j = 0; j < Att[i].Cond.Length; j++)
                {
                    if (Att[i].ParentNode.Equals(Att[i].Cond[j]))
                    {
                        index = j;
                        break;
                    }
                }

                for (int j = 0; j < Att[i].Comps.Length; j++)
                {
                    Att[i].Comps[j].SetActive(false);
                }

                Att[i].Comps[index].SetActive(true);

                if (Att[i] != null && Att[i].Name != null)
                {
                    // Passing the camera's up vector keeps the turned object upright relative to
                    // the camera.
                    Att[i].Rotate.transform.rotation = Quaternion.LookRotation(Att[i].transform.position - Cam.transform.position, Cam.transform.up);
                }
            }

        }
    }

    private void UpdateBot()
    {
        Control();

        // Copying the controller's pose moves and turns the whole tree, since every node object
        // sits under Bot.
        Bot.transform.position = ControllerO.transform.position;
        Bot.transform.rotation = ControllerO.transform.rotation;
    }

    private void Control()
    {
        // While Fire3 is held, mouse movement turns XA about x and YA about y at 10 degrees per
        // raw axis unit.
        if (Input.GetButton("Fire3"))
        {
            XA.transform.Rotate(-Input.GetAxisRaw("Mouse Y") * 10, 0, 0);
            YA.transform.Rotate(0, -Input.GetAxisRaw("Mouse X") * 10, 0);

        }

        // Scrolling moves the camera along its forward axis only while Jump is held, because the
        // multiplier is 0 otherwise.
        float Amount = 3 * Input.GetAxis("Mouse ScrollWheel") * (Input.GetButton("Jump") ? 1 : 0);
        Cam.transform.position = Cam.transform.position + Cam.transform.forward * Amount;

        if (Input.GetButtonDown("Fire1"))
        {
            RaycastHit hit;
            // A click that hits a collider makes that object the new Target; a miss leaves Target
            // unchanged.
            if (Physics.Raycast(Cam.ScreenPointToRay(Input.mousePosition), out hit))
            {
                Debug.Log("I'm looking at " + hit.transform.name);
                Target = hit.transform.gameObject;
            }
            else
            {
                Debug.Log("I'm looking at nothing!");
            }
        }

        // On each frame with a Target, both panels are emptied and CurrentNode is cleared. The
        // camera is then aligned in stages: x first, then y once x is within 0.1, then z once y is
        // within 0.1.
        if (Target != null)
        {
            CurrentNode = null;

            for (int i = ContentPanel.transform.childCount - 1; i > -1; i--)
            {
                Destroy(ContentPanel.transform.GetChild(i).gameObject);
            }

            for (int i = ContentAttPanel.transform.childCount - 1; i > -1; i--)
            {
                Destroy(ContentAttPanel.transform.GetChild(i).gameObject);
            }

            CursorLoc = Target.transform.position;

            // The rotation step is the x gap itself in degrees, so it changes as the gap changes.
            YA.transform.Rotate(0, -(Target.transform.position.x - Cam.transform.position.x), 0);
            if (Mathf.Abs(Target.transform.position.x - Cam.transform.position.x) < 0.1f)
            {
                XA.transform.Rotate(Target.transform.position.y - Cam.transform.position.y, 0, 0);

                if (Mathf.Abs(Target.transform.position.y - Cam.transform.position.y) < 0.1f)
                {
                    // The step is the gap between the camera's z and the target's z plus Inc,
                    // divided by Smoothing; a gap of 10 with Smoothing 5 moves 2 units.
                    Cam.transform.position -= Cam.transform.forward * (Target.transform.position.z + Inc - Cam.transform.position.z) / Smoothing;

                    // On arrival the target becomes CurrentNode and the panels are filled. Target
                    // is then cleared, so the flight stops and the panels are no longer emptied
                    // each frame.
                    if (Mathf.Abs(Target.transform.position.z + Inc - Cam.transform.position.z) < 0.1f)
                    {
                        CurrentNode = Target;
                        // The first button stands for the parent: it shows ParentNode's name, its
                        // TargetS names the parent, and its delete button is hidden.
                        GameObject NodeProfile = Instantiate(NodeButton, ContentPanel.transform);
                        NodeProfile.GetComponent<ButtonNodtAccess>().Editorl = this;
                        NodeProfile.GetComponent<ButtonNodtAccess>().Node = CurrentNode.GetComponent<ConfigAttribute>();
                        NodeProfile.GetComponent<ButtonNodtAccess>().Status.text = "Status:|Parent|";
                        NodeProfile.GetComponent<ButtonNodtAccess>().DeleteButton.SetActive(false);
                        NodeProfile.GetComponent<ButtonNodtAccess>().Name.text = "Name:|" + CurrentNode.GetComponent<ConfigAttribute>().ParentNode + "|";
                        NodeProfile.GetComponent<ButtonNodtAccess>().TargetS = CurrentNode.GetComponent<ConfigAttribute>().ParentNode;
                        // Child buttons start at slot 1, so slot 0 stays with the parent button;
                        // Children[k] goes at (k+1) * spacing.
                        for (int i = 1; i < CurrentNode.GetComponent<ConfigAttribute>().Children.Count + 1; i++)
                        {
                            GameObject ChildProfile = Instantiate(NodeButton, ContentPanel.transform);
                            ChildProfile.transform.localPosition = new Vector2(0, i * spacing);
                            ChildProfile.GetComponent<ButtonNodtAccess>().Editorl = this;
                            ChildProfile.GetComponent<ButtonNodtAccess>().Node = CurrentNode.GetComponent<ConfigAttribute>().Children[i - 1];
                            ChildProfile.GetComponent<ButtonNodtAccess>().Status.text = "Status:|Child|";
                            ChildProfile.GetComponent<ButtonNodtAccess>().Name.text = "Name:|" + CurrentNode.GetComponent<ConfigAttribute>().Children[i - 1].NodeName + "|";
                            ChildProfile.GetComponent<ButtonNodtAccess>().TargetS = CurrentNode.GetComponent<ConfigAttribute>().Children[i - 1].NodeName;
                        }

                        // Each attribute button gets its index into the parallel Attr and Values
                        // lists, laid out from slot 0 at AttSpacing apart.
                        for (int i = 0; i < CurrentNode.GetComponent<ConfigAttribute>().Attr.Count; i++)
                        {
                            GameObject AttProfile = Instantiate(AttButton, ContentAttPanel.transform);
                            AttProfile.transform.localPosition = new Vector2(0, i * AttSpacing);
                            AttProfile.GetComponent<AttributeButton>().Editorl = this;
                            AttProfile.GetComponent<AttributeButton>().Node = CurrentNode.GetComponent<ConfigAttribute>();
                            AttProfile.GetComponent<AttributeButton>().Index = i;
                            AttProfile.GetComponent<AttributeButton>().Att.text = "Attribute: " + CurrentNode.GetComponent<ConfigAttribute>().Attr[i];
                            AttProfile.GetComponent<AttributeButton>().Val.text = "Value: " + CurrentNode.GetComponent<ConfigAttribute>().Values[i];
                        }

                        Target = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The current node keeps its slot in the parent's Children (the root has no parent), and its
    /// children take the new name as their ParentNode. Setting Target again re-runs the flight,
    /// which rebuilds the panels with the new name.
    /// </summary>
    public void UpdateName(InputField NewName)
    {
        if (CurrentNode != null)
        {
            // The parent's Children list is copied and refilled in the same order, with the
            // current node at its old slot.
            List<ConfigAttribute> old = new List<ConfigAttribute>();
            CurrentNode.GetComponent<ConfigAttribute>().NodeName = NewName.text;
            if (CurrentNode.GetComponent<ConfigAttribute>().ParentNodeAtts != null)
            {
                for (int i = 0; i < CurrentNode.GetComponent<ConfigAttribute>().ParentNodeAtts.Children.Count; i++)
                {
                    if (CurrentNode.GetComponent<ConfigAttribute>().ParentNodeAtts.Children[i] == CurrentNode.GetComponent<ConfigAttribute>())
                    {
                        old.Add(CurrentNode.GetComponent<ConfigAttribute>());
                    }
                    else
                    {
                        old.Add(CurrentNode.GetComponent<ConfigAttribute>().ParentNodeAtts.Children[i]);
                    }
                }
                CurrentNode.GetComponent<ConfigAttribute>().ParentNodeAtts.Children.Clear();
                for (int i = 0; i < old.Count; i++)
                {
                    CurrentNode.GetComponent<ConfigAttribute>().ParentNodeAtts.Children.Add(old[i]);
                }
            }
            for (int i = 0; i < CurrentNode.GetComponent<ConfigAttribute>().Children.Count; i++)
            {
                CurrentNode.GetComponent<ConfigAttribute>().Children[i].ParentNode = NewName.text;
            }

            CurrentNode.name = NewName.text;
            UpdateTag(CurrentNode.GetComponent<ConfigAttribute>());
            Target = CurrentNode;
        }
    }


    public void AddAttribute(ConfigAttribute Node)
    {
        // The count before the add is the new pair's index, so the button lands after the existing
        // ones; with 3 attributes it goes to slot 3.
        int IndexTab = Node.Attr.Count;

        GameObject AttProfile = Instantiate(AttButton, ContentAttPanel.transform);
        AttProfile.transform.localPosition = new Vector2(0, IndexTab * AttSpacing);
        AttProfile.GetComponent<AttributeButton>().Editorl = this;
        AttProfile.GetComponent<AttributeButton>().Node = Node;
        AttProfile.GetComponent<AttributeButton>().Index = IndexTab;

        // Adding to both lists keeps Attr and Values the same length, which UpdateTag and the
        // buttons rely on.
        Node.Attr.Add("Empty");
        Node.Values.Add("Empty");

        AttProfile.GetComponent<AttributeButton>().Att.text = "Attribute: " + Node.Attr[Node.Attr.Count - 1];
        AttProfile.GetComponent<AttributeButton>().Val.text = "Value: " + Node.Values[Node.Values.Count - 1];

        UpdateTag(Node);
    }


    /// <summary>
    /// Acts on CurrentNode, so a flight must have arrived first.
    /// </summary>
    public void AddAttribute()
    {
        AddAttribute(CurrentNode.GetComponent<ConfigAttribute>());
    }

    public void RemoveAttribute(ConfigAttribute Node, int index)
    {
        // A negative index removes nothing.
        if (index > -1)
        {
            // Both lists lose the same index so they stay parallel.
            Node.Values.RemoveAt(index);
            Node.Attr.RemoveAt(index);

            // The attribute panel is rebuilt from CurrentNode, so buttons after the removed one
            // shift down; removing index 1 of 3 turns the old index 2 button into index 1.
            for (int i = ContentAttPanel.transform.childCount - 1; i > -1; i--)
            {
                Destroy(ContentAttPanel.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < CurrentNode.GetComponent<ConfigAttribute>().Attr.Count; i++)
            {
                GameObject AttProfile = Instantiate(AttButton, ContentAttPanel.transform);
                AttProfile.transform.localPosition = new Vector2(0, i * AttSpacing);
                AttProfile.GetComponent<AttributeButton>().Editorl = this;
                AttProfile.GetComponent<AttributeButton>().Node = CurrentNode.GetComponent<ConfigAttribute>();
                AttProfile.GetComponent<AttributeButton>().Index = i;
                AttProfile.GetComponent<AttributeButton>().Att.text = "Attribute: " + CurrentNode.GetComponent<ConfigAttribute>().Attr[i];
                AttProfile.GetComponent<AttributeButton>().Val.text = "Value: " + CurrentNode.GetComponent<ConfigAttribute>().Values[i];
            }
            UpdateTag(Node);
        }
    }

    /// <summary>
    /// Acts on CurrentNode with SelectedAttribute, so a flight must have arrived first.
    /// </summary>
    public void RemoveAttribute()
    {
        RemoveAttribute(CurrentNode.GetComponent<ConfigAttribute>(), SelectedAttribute);
    }

    /// <summary>
    /// Rebuilds the label from NodeName and the Attr/Values pairs in the same format GetChildren
    /// writes.
    /// </summary>
    public void UpdateTag(ConfigAttribute Node)
    {
        Node.Name.text = "//Node: " + Node.NodeName + "\n//Attributes:\n";
        for (int j = 0; j < Node.Attr.Count; j++)
        {
            TextMeshProUGUI Label = Node.Name;
            Label.text = Label.text + "\n" + Node.Attr[j] + " = " + Node.Values[j];
        }
    }

    /// <summary>
    /// Takes Node out of Att and out of its parent's Children, refreshes the hierarchy panel, then
    /// destroys the node's object. Node must have ParentNodeAtts set, which the root lacks.
    /// </summary>
    public void RemoveNode(ConfigAttribute Node)
    {
        List<ConfigAttribute> Siblings = new List<ConfigAttribute>();
        List<ConfigAttribute> Remaining = new List<ConfigAttribute>();

        // Every Att entry equal to Node is dropped, and the rest keep their order.
        for (int i = 0; i < Att.Count; i++)
        {
            if (Att[i] != Node)
            {
                Remaining.Add(Att[i]);
            }
        }

        Att.Clear();
        for (int i = 0; i < Remaining.Count; i++)
        {
            Att.Add(Remaining[i]);
        }

        for (int i = 0; i < Node.ParentNodeAtts.Children.Count; i++)
        {
            if (Node.ParentNodeAtts.Children[i] != Node)
            {
                Siblings.Add(Node.ParentNodeAtts.Children[i]);
            }
        }
        Node.ParentNodeAtts.Children.Clear();
        for (int i = 0; i < Siblings.Count; i++)
        {
            Node.ParentNodeAtts.Children.Add(Siblings[i]);
        }

        UpdateHeir();

        // Destroying the object also destroys all objects parented under it.
        Destroy(Node.gameObject);
    }

    /// <summary>
    /// Creates a child named New_Node under Node at a random point within CubeSize of the
    /// controller, links it both ways, and refreshes the hierarchy panel.
    /// </summary>
    public void AddNode(ConfigAttribute Node)
    {
        GameObject Child = Instantiate(Empty, Node.transform);
        Child.transform.position = Random.insideUnitSphere * CubeSize + ControllerO.transform.position;
        Node.Children.Add(Child.GetComponent<ConfigAttribute>());

        Child.GetComponent<ConfigAttribute>().NodeName = "New_Node";
        Child.GetComponent<ConfigAttribute>().ParentNode = Node.NodeName;
        Child.GetComponent<ConfigAttribute>().ParentNodeAtts = Node;

        Child.GetComponent<ConfigAttribute>().Name.text = "//Node: " + Child.GetComponent<ConfigAttribute>().NodeName + "\n//Attributes:\n";

        // The new node is inserted just before Node in Att, so Node must already be in Att.
        Att.Insert(Att.IndexOf(Node), Child.GetComponent<ConfigAttribute>());

        UpdateHeir();

    }

    public void AddNode()
    {
        AddNode(CurrentNode.GetComponent<ConfigAttribute>());
    }

    /// <summary>
    /// Rebuilds only the hierarchy panel from CurrentNode, with the same layout Control uses on
    /// arrival; the attribute panel is left as it is.
    /// </summary>
    private void UpdateHeir()
    {
        for (int i = ContentPanel.transform.childCount - 1; i > -1; i--)
        {
            Destroy(ContentPanel.transform.GetChild(i).gameObject);
        }

        GameObject NodeProfile = Instantiate(NodeButton, ContentPanel.transform);
        NodeProfile.GetComponent<ButtonNodtAccess>().Editorl = this;
        NodeProfile.GetComponent<ButtonNodtAccess>().Node = CurrentNode.GetComponent<ConfigAttribute>();
        NodeProfile.GetComponent<ButtonNodtAccess>().Status.text = "Status:|Parent|";
        NodeProfile.GetComponent<ButtonNodtAccess>().DeleteButton.SetActive(false);
        NodeProfile.GetComponent<ButtonNodtAccess>().Name.text = "Name:|" + CurrentNode.GetComponent<ConfigAttribute>().ParentNode + "|";
        NodeProfile.GetComponent<ButtonNodtAccess>().TargetS = CurrentNode.GetComponent<ConfigAttribute>().ParentNode;
        for (int i = 1; i < CurrentNode.GetComponent<ConfigAttribute>().Children.Count + 1; i++)
        {
            GameObject ChildProfile = Instantiate(NodeButton, ContentPanel.transform);
            ChildProfile.transform.localPosition = new Vector2(0, i * spacing);
            ChildProfile.GetComponent<ButtonNodtAccess>().Editorl = this;
            ChildProfile.GetComponent<ButtonNodtAccess>().Node = CurrentNode.GetComponent<ConfigAttribute>().Children[i - 1];
            ChildProfile.GetComponent<ButtonNodtAccess>().Status.text = "Status:|Child|";
            ChildProfile.GetComponent<ButtonNodtAccess>().Name.text = "Name:|" + CurrentNode.GetComponent<ConfigAttribute>().Children[i - 1].NodeName + "|";
            ChildProfile.GetComponent<ButtonNodtAccess>().TargetS = CurrentNode.GetComponent<ConfigAttribute>().Children[i - 1].NodeName;
        }
    }


    /// <summary>
    /// Flies to the first node in Att whose NodeName equals the text in CName. With duplicate names
    /// the earliest one wins, and with no match nothing happens.
    /// </summary>
    public void Look()
    {
        string Tar = CName.text;
        for (int i = 0; i < Att.Count; i++)
        {
            if (Att[i].NodeName.Equals(Tar))
            {
                Target = Att[i].transform.gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// Runs the same search with the name passed in.
    /// </summary>
    public void Look(string Tar)
    {
        for (int i = 0; i < Att.Count; i++)
        {
            if (Att[i].NodeName.Equals(Tar))
            {
                Target = Att[i].transform.gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// Marks the last targeted position with a yellow sphere of radius 1.5 in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(CursorLoc, 1.5f);
    }

    /// <summary>
    /// Opens a single-file load dialog and waits for it to close before building the tree.
    /// </summary>
    IEnumerator Load()
    {
        yield return FileBrowser.WaitForLoadDialog(false, "", "Load XML File", "Load");

        if (FileBrowser.Success && FileBrowser.Result.Length > 0)
        {
            // The path is stored once it has loaded, so later enables load it without asking. If
            // the dialog is cancelled, nothing is saved or loaded.
            GetData(FileBrowser.Result);
            PlayerPrefs.SetString("XmlPath", FileBrowser.Result);
        }
    }

    #region Other

    /// <summary>
    /// Hands over to the other editor: it moves the camera to OtherCamPos, makes it orthographic,
    /// turns on camera movement, swaps the UI objects and disables this object, which stops its
    /// Update.
    /// </summary>
    public void SwapLayout()
    {
        Cam.gameObject.transform.position = OtherCamPos.transform.position;
        Cam.gameObject.transform.rotation = OtherCamPos.transform.rotation;
        Cam.orthographic = true;
        Move.Move = true;
        ConFF.SetActive(false);
        AutoFF.SetActive(true);
        OtherEditor.SetActive(true);
        this.gameObject.SetActive(false);


    }
    #endregion

}
