// Stand-in for 2D Toolkit (tk2d): tk2dUIItem, a clickable UI item. tk2d's UI manager is folded into the item:
// each item watches the pointer itself and a press and release that both hit its own collider first make a click.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";
    public bool manualSendClickMessage;     // the owner sends the click message itself (sendClickMessage)

    public event Action OnClick;

    private bool _pressed;

    // Runs on the real clock, so items work while the game is paused.
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            _pressed = isUnderPointer();
        if (Input.GetMouseButtonUp(0) && _pressed)
        {
            _pressed = false;
            if (isUnderPointer())
            {
                if (OnClick != null)
                    OnClick();
                if (!manualSendClickMessage)
                    sendClickMessage();
            }
        }
    }

    public void sendClickMessage()
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
    }

    private bool isUnderPointer()
    {
        Vector3 p = Input.mousePosition;
        Camera cam = Camera.main;
        Ray ray = cam != null ? cam.ScreenPointToRay(p)
            : new Ray(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, -10000f), Vector3.forward);
        RaycastHit hit;
        return Physics.Raycast(ray, out hit, cam != null ? cam.farClipPlane : 20000f)
            && hit.collider.gameObject == gameObject;
    }
}
