/*
 * Lets a Rewired player step through the buttons under the Canvas found by FindObjectOfType with
 * the left stick, and press the highlighted one with the Interaction action. Awake gathers the
 * active Buttons in that hierarchy into buttonList and highlights index 0. FixedUpdate starts one
 * step coroutine per stick push; it moves the index with wraparound, re-highlights, and clears
 * singleMoveFlag half a second later, so holding the stick repeats about twice a second.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class MenuInput : MonoBehaviour
{    
    public int playerID;
    public Player player;
    /// <summary>
    /// Awake appends to this list, so entries set in the inspector come first; the rest follow
    /// hierarchy order.
    /// </summary>
    public List<Button> buttonList;
    bool singleMoveFlag;
    int buttonIndex;
    FadeManager fadeManager;
    private void Awake()
    {
        player = InputController.Instance.GetPlayer(playerID);
        Canvas c = FindObjectOfType< Canvas>();

        fadeManager = FindObjectOfType<FadeManager>();

        if (c != null)
        {
            Transform[] transforms = c.gameObject.GetComponentsInChildren< Transform>();
            if (transforms.Length > 0)
            {
                foreach (Transform t in transforms)
                {
                    if (t.gameObject.GetComponent<Button>())
                    {
                        buttonList.Add(t.gameObject.GetComponent<Button>());
                    }
                }
            }
            
        }
        SetButtonSelection(buttonIndex);
    }
    private void OnEnable()
    {
        InputController.Instance.OnButtonDown(player, "Interaction", OnInteractButtonDown);
    }
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        Vector2 leftStick = InputController.Instance.GetAxis(player);
        

        if (leftStick.y < -0.15f)
        {
            if (!singleMoveFlag)
            {
                StartCoroutine(MoveButtonSelectionDown());
                singleMoveFlag = true;
            }
        }
        if (leftStick.y > 0.15f)
        {
            if (!singleMoveFlag)
            {
                StartCoroutine(MoveButtonSelectionUp());
                singleMoveFlag = true;
            }
        }


    }
    public void OnInteractButtonDown(InputActionEventData data)
    {
        // Without a keyboard, only the highlighted button is interactable, so only it can be
        // clicked.
        if (buttonList[buttonIndex].IsInteractable() )
        {
            buttonList[buttonIndex].Select();
            buttonList[buttonIndex].onClick.Invoke();

        }
    }
    public void SetButtonSelection(int bIndex)
    {
        

        // With a keyboard assigned, every button stays interactable and the highlight styling is
        // not applied.
        if (!player.controllers.hasKeyboard)
        {
            
            for(int buttonInt = 0; buttonInt<buttonList.Count; buttonInt++)
            {
                if(bIndex != buttonInt)
                {
                    buttonList[buttonInt].interactable = false;
                    TextMeshProUGUI textToChangeColor = buttonList[buttonInt].GetComponentInChildren<TextMeshProUGUI>();
                    if (textToChangeColor != null)
                    {
                        textToChangeColor.color = Color.white;
                        textToChangeColor.fontStyle = FontStyles.SmallCaps | FontStyles.Bold;
                    }
                }
                else
                {
                    buttonList[buttonInt].interactable = true;
                    TextMeshProUGUI textToChangeColor = buttonList[buttonInt].GetComponentInChildren<TextMeshProUGUI>();
                    if (textToChangeColor != null)
                    {
                        textToChangeColor.color = Color.red;
                        textToChangeColor.fontStyle = FontStyles.SmallCaps | FontStyles.Bold | FontStyles.Underline;
                    } 
                }
            }
        }
        else
        {
            for (int buttonInt = 0; buttonInt < buttonList.Count; buttonInt++)
            {
                buttonList[buttonInt].interactable = true;                    
            }
        }
    }
    public IEnumerator MoveButtonSelectionDown()
    {        
        // Wraps around: with 3 buttons, index 2 steps to 0, and going up from 0 gives 2.
        buttonIndex++;
        if(buttonIndex > (buttonList.Count-1))
        {
            buttonIndex = 0;
        }
        SetButtonSelection(buttonIndex);


        // WaitForSeconds runs on scaled time, so if Time.timeScale is 0 the flag is not cleared.
        yield return new WaitForSeconds(.5f);
        singleMoveFlag = false;
    }
    public IEnumerator MoveButtonSelectionUp()
    {
        buttonIndex--;
        if (buttonIndex < 0)
        {
            buttonIndex = buttonList.Count-1;
        }
        SetButtonSelection(buttonIndex);



        yield return new WaitForSeconds(.5f);
        singleMoveFlag = false;
    }

    public void OnDisable()
    {
        player.RemoveInputEventDelegate(OnInteractButtonDown);
    }
}
